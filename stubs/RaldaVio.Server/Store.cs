// Stands in for the maker's databases behind the web API: accounts and their sign-in tokens, bundles, placed
// builder items, OpenSea collections and assets, token balances, bug reports, feedback and uploaded files.
// Everything is kept in memory, seeded from the data folder's http/*.json at start.
using System.Globalization;
using System.Numerics;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RaldaVio.Backend.Achievements;
using RaldaVio.Backend.Builder.BuildingItems.Blockchain;
using RaldaVio.Backend.Bundle;
using RaldaVio.Backend.Launcher.BugReport;
using RaldaVio.Backend.Launcher.Feedback;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Backend.User;

namespace RaldaVio.Server
{
    public class Account
    {
        public string Email;
        public string Password;
        public DorranixUserDTO User;
        public AchievementsDTO Achievements;
    }

    public class BuilderItems
    {
        public List<TeleportUniqueBlockchainItemData> Teleports = new();
        public List<WorldMapViewItemDTO> Worlds = new();
    }

    public class Chain
    {
        public string CubeTokenContract;
        public Dictionary<string, string> Balances = new();
    }

    public class Store
    {
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromDays(7);

        // Each token issued, with its user's Id; a token stays valid while the store runs.
        private readonly Dictionary<string, string> _tokens = new();
        private int _guests;

        public readonly object Lock = new();
        public readonly List<Account> Accounts;
        public readonly List<BlockchainBundleInfoDTO> Bundles;
        public readonly BuilderItems Builder;
        public readonly JObject OpenSea;
        public readonly string CubeTokenContract;
        public readonly Dictionary<string, BigInteger> Balances = new(StringComparer.OrdinalIgnoreCase);
        public readonly List<BugReportData> BugReports = new();
        public readonly Dictionary<int, List<string>> BugReportFiles = new();
        public readonly List<FeedbackModel> Feedback = new();
        public readonly Dictionary<string, (byte[] Data, string ContentType)> Uploads = new(StringComparer.OrdinalIgnoreCase);

        public Store(string dir)
        {
            Accounts = Read<List<Account>>(dir, "users.json");
            Bundles = Read<List<BlockchainBundleInfoDTO>>(dir, "bundles.json");
            Builder = Read<BuilderItems>(dir, "builder.json");
            OpenSea = Read<JObject>(dir, "opensea.json");
            var chain = Read<Chain>(dir, "ethereum.json");
            CubeTokenContract = chain.CubeTokenContract;
            foreach (var balance in chain.Balances)
            {
                Balances[balance.Key] = BigInteger.Parse(balance.Value, CultureInfo.InvariantCulture);
            }

            foreach (var account in Accounts)
            {
                account.User.LastPositionInVR ??= Vector3DTO.Zero;
                account.Achievements ??= new AchievementsDTO();
            }
        }

        private static T Read<T>(string dir, string file)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(dir, file)));
        }

        public string NextGuestName()
        {
            return "Guest" + Interlocked.Increment(ref _guests).ToString("D4", CultureInfo.InvariantCulture);
        }

        public Account FindByLogin(string login)
        {
            return Accounts.FirstOrDefault(a =>
                string.Equals(a.User.UserName, login, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(a.Email, login, StringComparison.OrdinalIgnoreCase));
        }

        public Account FindByEmail(string email)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Makes an unsigned JWT whose payload has the claims DecodedToken reads (the launcher reads only
        /// the payload), keeps it, stores it on the user and returns it.
        /// </summary>
        public string IssueToken(DorranixUserDTO user)
        {
            var now = DateTimeOffset.UtcNow;
            var claims = new DecodedToken
            {
                nameid = user.Id,
                unique_name = user.UserName,
                solanaWallet = user.SolanaWallet ?? string.Empty,
                openseaWallet = user.OpenSeaWallet ?? string.Empty,
                nbf = (int)now.ToUnixTimeSeconds(),
                iat = (int)now.ToUnixTimeSeconds(),
                exp = (int)now.Add(TokenLifetime).ToUnixTimeSeconds()
            };

            user.Token = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"none\",\"typ\":\"JWT\"}")) + "." +
                         Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims))) + ".";
            _tokens[user.Token] = user.Id;
            return user.Token;
        }

        /// <summary>
        /// The account a token was issued to (the launcher sends the bare token), or null when the store
        /// did not issue it.
        /// </summary>
        public Account FindByToken(string authorization)
        {
            lock (Lock)
            {
                return authorization != null && _tokens.TryGetValue(authorization, out var id)
                    ? Accounts.FirstOrDefault(a => a.User.Id == id)
                    : null;
            }
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
