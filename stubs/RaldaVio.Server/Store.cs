// Stands in for the maker's databases behind the web API: accounts and their sign-in tokens, bundles, placed
// builder items, OpenSea collections and assets, token balances, bug reports, feedback and uploaded files.
// Everything is kept in memory, seeded from the data folder's http/*.json at start.
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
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

        // Tokens are signed with a key made at start, so they last as long as the process.
        private readonly byte[] _tokenKey = RandomNumberGenerator.GetBytes(32);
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
        /// Signs a JWT (HS256) whose payload has the claims DecodedToken reads, stores it on the user and
        /// returns it.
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

            var unsigned = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." +
                           Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims)));
            user.Token = unsigned + "." + Base64Url(Sign(unsigned));
            return user.Token;
        }

        /// <summary>
        /// The account a token was issued to, or null when the token is missing, not signed here,
        /// expired or its account is gone. The launcher sends the bare token; "Bearer " is accepted too.
        /// </summary>
        public Account FindByToken(string authorization)
        {
            var token = authorization?.Trim();
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            if (token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                token = token.Substring(7).Trim();
            }

            var parts = token.Split('.');
            if (parts.Length != 3)
            {
                return null;
            }

            var expected = Base64Url(Sign(parts[0] + "." + parts[1]));
            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
            {
                return null;
            }

            var claims = new DorranixUserDTO { Token = token }.GetDecodedToken();
            if (claims == null || claims.exp < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return null;
            }

            lock (Lock)
            {
                return Accounts.FirstOrDefault(a => a.User.Id == claims.nameid);
            }
        }

        private byte[] Sign(string text)
        {
            using (var hmac = new HMACSHA256(_tokenKey))
            {
                return hmac.ComputeHash(Encoding.ASCII.GetBytes(text));
            }
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
