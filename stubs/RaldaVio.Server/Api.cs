// Stands in for the maker's web API at the config's APIConfig (identity and sign-in, bundles, builder), the
// OpenSea service at APIConfig.OpenSeaAPI and the Ethereum node of the launcher's EthereumNodeUrl setting.
// Route prefixes are read from LauncherConfig.json. Errors are ProblemDetail JSON (Status, Title,
// Description); a route the launcher calls with its token answers 401 without a valid one.
using System.Globalization;
using System.Numerics;
using System.Text;
using Microsoft.AspNetCore.StaticFiles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RaldaVio.Backend.Bundle;
using RaldaVio.Backend.Bundle.Worlds;
using RaldaVio.Backend.ExceptionDetail;
using RaldaVio.Backend.Launcher.BugReport;
using RaldaVio.Backend.Launcher.Feedback;
using RaldaVio.Backend.Launcher.Login;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Backend.User;
using RaldaVio.Core.Config;

namespace RaldaVio.Server
{
    public static class Api
    {
        private const string BLOCKCHAIN = "BLOCKCHAIN";
        private const string BALANCE_OF = "0x70a08231";

        private static readonly FileExtensionContentTypeProvider ContentTypes = new();

        public static void Map(WebApplication app, AppConfig config, string filesDir)
        {
            var store = app.Services.GetRequiredService<Store>();
            var identity = PathOf(config.API.GetIdentityAPI());
            var bundles = PathOf(config.API.GetBundlesAPI());
            var avatars = PathOf(config.API.GetBlockchainAvatarsAPI());
            var builder = PathOf(config.API.GetBuilderAPI());
            var openSea = PathOf(config.API.OpenSeaAPI.API);

            Func<HttpContext, Task<IResult>> Signed(Func<HttpContext, Account, Task<IResult>> handler)
            {
                return async ctx =>
                {
                    var account = store.FindByToken(ctx.Request.Headers.Authorization);
                    if (account == null)
                    {
                        return Problem(401, "Unauthorized", "Sign in first: the request has no valid token.");
                    }
                    return await handler(ctx, account);
                };
            }

            app.Use(async (ctx, next) =>
            {
                try
                {
                    await next(ctx);
                }
                catch (ProblemDetailException e)
                {
                    await Problem(e.Status, e.Title, e.Description).ExecuteAsync(ctx);
                }
            });

            // --- Identity: sign-in and accounts ---

            app.MapPost(identity + "/Account/login", async (HttpContext ctx) =>
            {
                var login = await Body<LoginDTO>(ctx.Request);
                if (string.IsNullOrEmpty(login?.Login) || string.IsNullOrEmpty(login.Password))
                {
                    return Problem(400, "Field is null or empty", "Login and password are required.");
                }

                lock (store.Lock)
                {
                    var account = store.FindByLogin(login.Login);
                    if (account == null || account.Password != login.Password)
                    {
                        return Problem(401, "Wrong login or password", "No account has this login and password.");
                    }
                    store.IssueToken(account.User);
                    return Json(account.User);
                }
            });

            app.MapGet(identity + "/Account/login", () => Json(new GuestUserDTO { UserName = store.NextGuestName() }));

            // The launcher posts here both a new account (RegistrationAccountDTO) and, with an empty body,
            // a sign-in by its stored token.
            app.MapPost(identity + "/Account", async (HttpContext ctx) =>
            {
                var text = await Text(ctx.Request);
                if (string.IsNullOrWhiteSpace(text))
                {
                    var signed = store.FindByToken(ctx.Request.Headers.Authorization);
                    if (signed == null)
                    {
                        return Problem(401, "Unauthorized", "The token is missing or unknown.");
                    }
                    lock (store.Lock)
                    {
                        store.IssueToken(signed.User);
                        return Json(signed.User);
                    }
                }

                var form = JsonConvert.DeserializeObject<RegistrationAccountDTO>(text);
                if (string.IsNullOrEmpty(form?.UserName) || string.IsNullOrEmpty(form.Email) || string.IsNullOrEmpty(form.Password))
                {
                    return Problem(400, "Field is null or empty", "User name, email and password are required.");
                }

                lock (store.Lock)
                {
                    if (store.FindByLogin(form.UserName) != null || store.FindByEmail(form.Email) != null)
                    {
                        return Problem(409, "Account exists", "An account with this user name or email already exists.");
                    }

                    var id = Guid.NewGuid().ToString();
                    var account = new Account
                    {
                        Email = form.Email,
                        Password = form.Password,
                        Achievements = new(),
                        User = new DorranixUserDTO
                        {
                            Id = id,
                            LongId = store.Accounts.Select(a => a.User.LongId).DefaultIfEmpty().Max() + 1,
                            UserName = form.UserName,
                            FirstName = form.FirstName,
                            LastName = form.LastName,
                            NickName = string.IsNullOrEmpty(form.NickName) ? form.UserName : form.NickName,
                            ModelAvatarUrl = string.Empty,
                            ProfileImageUrl = $"profiles/{id}.png",
                            LastPositionInVR = Vector3DTO.Zero
                        }
                    };
                    store.Accounts.Add(account);
                    store.IssueToken(account.User);
                    Console.WriteLine($"Account created: {form.UserName} <{form.Email}>");
                    return Json(account.User);
                }
            });

            app.MapGet(identity + "/Account", Signed((ctx, account) => Task.FromResult(Json(account.User))));

            // A JSON LauncherUserDTO changes the names; a multipart form with "file" is the profile image.
            app.MapPut(identity + "/Account", Signed(async (ctx, account) =>
            {
                if (ctx.Request.HasFormContentType)
                {
                    var upload = await ctx.Request.ReadFormAsync();
                    var file = upload.Files["file"] ?? upload.Files.FirstOrDefault();
                    if (file == null)
                    {
                        return Problem(400, "No file", "The form has no image file.");
                    }

                    // Every account has its picture's path from its creation, so the path a launcher holds gets the new picture.
                    lock (store.Lock)
                    {
                        store.Uploads[account.User.ProfileImageUrl] = (Read(file), file.ContentType);
                        return Json(account.User);
                    }
                }

                var names = await Body<LauncherUserDTO>(ctx.Request);
                if (string.IsNullOrEmpty(names?.NickName) || string.IsNullOrEmpty(names.FirstName) || string.IsNullOrEmpty(names.LastName))
                {
                    return Problem(400, "Field is null or empty", "First name, last name and nick name are required.");
                }

                lock (store.Lock)
                {
                    account.User.FirstName = names.FirstName;
                    account.User.LastName = names.LastName;
                    account.User.NickName = names.NickName;
                    return Json(account.User);
                }
            }));

            app.MapPost(identity + "/Account/ForgotPassword", (HttpContext ctx) =>
            {
                string email = ctx.Request.Query["email"];
                if (string.IsNullOrEmpty(email))
                {
                    return Problem(400, "Field is null or empty", "An email is required.");
                }

                lock (store.Lock)
                {
                    if (store.FindByEmail(email) == null)
                    {
                        return Problem(404, "Account not found", "No account has this email.");
                    }
                }
                Console.WriteLine($"Password reset mail would go to {email}");
                return Results.Ok();
            });

            app.MapPost(identity + "/Account/ChangePassword", Signed(async (ctx, account) =>
            {
                var change = await Body<ChangePassDTO>(ctx.Request);
                if (string.IsNullOrEmpty(change?.NewPassword))
                {
                    return Problem(400, "Field is null or empty", "A new password is required.");
                }
                change.Validate();

                lock (store.Lock)
                {
                    if (change.OldPassword != account.Password)
                    {
                        return Problem(400, "Wrong password", "The old password is wrong.");
                    }
                    account.Password = change.NewPassword;
                }
                return Results.Ok();
            }));

            app.MapPost(identity + "/Account/SetModelAvatarUrl", Signed((ctx, account) =>
            {
                string url = ctx.Request.Query["ModelAvatarUrl"];
                if (string.IsNullOrEmpty(url))
                {
                    return Task.FromResult(Problem(400, "Field is null or empty", "ModelAvatarUrl is required."));
                }

                lock (store.Lock)
                {
                    // The value is base64; a '+' sent unescaped arrives as a space.
                    account.User.ModelAvatarUrl = url.Replace(' ', '+');
                    return Task.FromResult(Json(account.User));
                }
            }));

            app.MapGet(identity + "/Account/GetUserAchievementDTO", Signed((ctx, account) => Task.FromResult(Json(account.Achievements))));

            // Uploaded files first, then the data folder's http/files.
            app.MapGet(identity + "/Download/{**path}", (string path) =>
            {
                lock (store.Lock)
                {
                    if (store.Uploads.TryGetValue(path, out var upload))
                    {
                        return Results.File(upload.Data, upload.ContentType);
                    }
                }
                return StaticFile(filesDir, path);
            });

            app.MapGet("/files/{**path}", (string path) => StaticFile(filesDir, path));

            app.MapPost(identity + "/Feedback", async (HttpContext ctx) =>
            {
                var feedback = await Body<FeedbackModel>(ctx.Request);
                if (feedback == null)
                {
                    return Problem(400, "Field is null or empty", "The feedback is empty.");
                }
                feedback.Validate();

                lock (store.Lock)
                {
                    store.Feedback.Add(feedback);
                }
                Console.WriteLine($"Feedback {feedback.Assessment}/5 [{feedback.Category}] from {feedback.Email}: {feedback.BodyOfFeedback}");
                return Results.Ok();
            });

            // --- Bug reports: create, attach files, send ---

            app.MapPost(identity + "/BugReport/Create", async (HttpContext ctx) =>
            {
                var model = await Body<BugReportModel>(ctx.Request);
                if (model == null)
                {
                    return Problem(400, "Field is null or empty", "The bug report is empty.");
                }

                lock (store.Lock)
                {
                    var report = new BugReportData
                    {
                        Id = store.BugReports.Count + 1,
                        DateOfFeedback = DateTime.UtcNow,
                        Category = model.Category,
                        VersionOfBuild = model.VersionOfBuild,
                        Title = model.Title,
                        BodyOfReport = model.BodyOfReport,
                        Email = model.Email
                    };
                    report.PathToTheAttachment = $"bugreports/{report.Id}/";
                    store.BugReports.Add(report);
                    store.BugReportFiles[report.Id] = new List<string>();
                    return Json(report);
                }
            });

            app.MapPost(identity + "/BugReport/AddFile", async (HttpContext ctx) =>
            {
                var report = FindReport(store, ctx.Request);
                if (report == null)
                {
                    return Problem(404, "Bug report not found", "No bug report has this IdOfBugReport.");
                }
                if (!ctx.Request.HasFormContentType)
                {
                    return Problem(400, "No file", "The attachment is sent as a multipart form.");
                }

                var upload = await ctx.Request.ReadFormAsync();
                var file = upload.Files["Attachment"] ?? upload.Files.FirstOrDefault();
                if (file == null)
                {
                    return Problem(400, "No file", "The form has no Attachment.");
                }

                lock (store.Lock)
                {
                    var name = Path.GetFileName(file.FileName);
                    store.Uploads[report.PathToTheAttachment + name] = (Read(file), file.ContentType ?? "application/octet-stream");
                    store.BugReportFiles[report.Id].Add(name);
                }
                return Results.Ok();
            });

            app.MapPost(identity + "/BugReport/SendReportToAdmin", (HttpContext ctx) =>
            {
                var report = FindReport(store, ctx.Request);
                if (report == null)
                {
                    return Problem(404, "Bug report not found", "No bug report has this IdOfBugReport.");
                }

                lock (store.Lock)
                {
                    Console.WriteLine($"Bug report #{report.Id} [{report.Category}] {report.Title} ({report.VersionOfBuild}) from {report.Email}: " +
                                      $"{report.BodyOfReport}; files: {string.Join(", ", store.BugReportFiles[report.Id])}");
                }
                return Results.Ok();
            });

            // --- Bundles and blockchain avatars ---

            app.MapGet(bundles + "/Bundle/GetBundleInfoListByContentType", Signed((ctx, account) =>
            {
                if (!int.TryParse(ctx.Request.Query["type"], out var type))
                {
                    return Task.FromResult(Problem(400, "Field is null or empty", "The content type is required."));
                }
                bool.TryParse(ctx.Request.Query["isPublic"], out var isPublic);

                lock (store.Lock)
                {
                    var list = store.Bundles
                        .Where(b => (int)b.ContentType == type && !IsBlockchain(b))
                        .Where(b => isPublic ? b.IsPublic : !b.IsPublic && b.UserId == account.User.Id)
                        .ToList();
                    return Task.FromResult(Json(list));
                }
            }));

            app.MapGet(avatars + "/Avatars/getAvatarsWithSolanaAsync", Signed((ctx, account) =>
            {
                lock (store.Lock)
                {
                    return Task.FromResult(Json(store.Bundles.Where(b => IsBlockchain(b) && b.UserId == account.User.Id).ToList()));
                }
            }));

            app.MapGet(bundles + "/Bundle/getInfoForWorldById", Signed((ctx, account) =>
            {
                int.TryParse(ctx.Request.Query["id"], out var id);
                var world = store.Bundles.FirstOrDefault(b => b.Id == id && b.ContentType == BundleObjectType.DORRANIX_WORLD);
                if (world == null)
                {
                    return Task.FromResult(Problem(404, "World not found", "No world bundle has this id."));
                }

                return Task.FromResult(Json(new WorldMapDescriptionViewDTO
                {
                    Name = world.Name,
                    Description = world.Description,
                    PreviewContent = world.PreviewContent,
                    FileLink = world.FileLink,
                    Data = world.Data,
                    Version = world.Version.ToString(CultureInfo.InvariantCulture)
                }));
            }));

            app.MapGet(PathOf(config.API.BundlesBaseURL) + "/assetBundles/{id:int}.png", Signed((ctx, account) =>
            {
                var id = int.Parse((string)ctx.Request.RouteValues["id"], CultureInfo.InvariantCulture);
                var bundle = store.Bundles.FirstOrDefault(b => b.Id == id);
                if (bundle == null || string.IsNullOrEmpty(bundle.PreviewContent))
                {
                    return Task.FromResult(Problem(404, "Preview not found", "No bundle preview has this id."));
                }
                return Task.FromResult(StaticFile(filesDir, bundle.PreviewContent));
            }));

            // --- Builder: placed teleports and worlds ---

            app.MapGet(builder + "/BlockhainItems/GetListIsPlaced",
                Signed((ctx, account) => Task.FromResult(Json(store.Builder.Teleports.Where(t => t.IsPlaced).ToList()))));

            app.MapGet(builder + "/BlockhainItems/GetListWorldsIsPlaced",
                Signed((ctx, account) => Task.FromResult(Json(store.Builder.Worlds.Where(w => w.IsPlaced).ToList()))));

            // --- OpenSea: a wallet's collections and assets (API key header checked) ---

            bool HasOpenSeaKey(HttpRequest request)
            {
                return request.Headers[config.API.OpenSeaAPI.APIKeyHeader] == config.API.OpenSeaAPI.APIKey;
            }

            app.MapGet(openSea + "/collections", (HttpContext ctx) =>
            {
                if (!HasOpenSeaKey(ctx.Request))
                {
                    return Problem(401, "Unauthorized", "The OpenSea API key is missing or wrong.");
                }
                string owner = ctx.Request.Query["asset_owner"];
                if (string.IsNullOrEmpty(owner))
                {
                    return Problem(400, "Field is null or empty", "asset_owner is required.");
                }

                var owned = OwnedAssets(store, owner).GroupBy(a => (string)a["collection"]?["slug"]).ToDictionary(g => g.Key ?? string.Empty, g => g.Count());
                var collections = new JArray();
                foreach (var collection in store.OpenSea["Collections"].Cast<JObject>())
                {
                    if (owned.TryGetValue((string)collection["slug"] ?? string.Empty, out var count))
                    {
                        var item = (JObject)collection.DeepClone();
                        item["owned_asset_count"] = count;
                        collections.Add(item);
                    }
                }
                return Json(collections);
            });

            app.MapGet(openSea + "/assets", (HttpContext ctx) =>
            {
                if (!HasOpenSeaKey(ctx.Request))
                {
                    return Problem(401, "Unauthorized", "The OpenSea API key is missing or wrong.");
                }
                string owner = ctx.Request.Query["owner"];
                string slug = ctx.Request.Query["collection"];

                var limit = int.TryParse(ctx.Request.Query["limit"], out var value) && value > 0 ? value : 20;

                var assets = new JArray((string.IsNullOrEmpty(owner) ? store.OpenSea["Assets"].Cast<JObject>() : OwnedAssets(store, owner))
                    .Where(a => string.IsNullOrEmpty(slug) || (string)a["collection"]?["slug"] == slug).Take(limit));
                return Json(new JObject { ["assets"] = assets });
            });

            // --- Ethereum node: eth_call of ERC-20 balanceOf(address) on the cube token ---

            app.MapPost("/eth", async (HttpContext ctx) =>
            {
                var call = await Body<JObject>(ctx.Request);
                var id = call?["id"];
                if ((string)call?["method"] != "eth_call")
                {
                    return RpcError(id, -32601, "Method not found");
                }

                var input = call["params"]?[0];
                var to = (string)input?["to"];
                var data = (string)input?["data"] ?? (string)input?["input"] ?? string.Empty;
                if (!string.Equals(to, store.CubeTokenContract, StringComparison.OrdinalIgnoreCase))
                {
                    // No contract at that address: a call returns no data.
                    return Json(new JObject { ["jsonrpc"] = "2.0", ["id"] = id, ["result"] = "0x" });
                }
                if (!data.StartsWith(BALANCE_OF, StringComparison.OrdinalIgnoreCase) || data.Length < BALANCE_OF.Length + 64)
                {
                    return RpcError(id, -32000, "execution reverted");
                }

                var wallet = "0x" + data.Substring(BALANCE_OF.Length + 24, 40);
                BigInteger balance;
                lock (store.Lock)
                {
                    store.Balances.TryGetValue(wallet, out balance);
                }
                return Json(new JObject { ["jsonrpc"] = "2.0", ["id"] = id, ["result"] = "0x" + balance.ToString("x64", CultureInfo.InvariantCulture) });
            });

            app.MapFallback("{**path}", () => Problem(404, "Not found", "This server has no such route."));
        }

        private static string PathOf(string url)
        {
            return new Uri(url).AbsolutePath.TrimEnd('/');
        }

        private static IResult Json(object value, int status = 200)
        {
            return Results.Text(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);
        }

        private static IResult Problem(int status, string title, string description)
        {
            return Json(new ProblemDetail { Status = status, Title = title, Description = description }, status);
        }

        private static IResult RpcError(JToken id, int code, string message)
        {
            return Json(new JObject { ["jsonrpc"] = "2.0", ["id"] = id, ["error"] = new JObject { ["code"] = code, ["message"] = message } });
        }

        private static async Task<string> Text(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                return await reader.ReadToEndAsync();
            }
        }

        private static async Task<T> Body<T>(HttpRequest request) where T : class
        {
            var text = await Text(request);
            return string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<T>(text);
        }

        private static byte[] Read(IFormFile file)
        {
            using (var memory = new MemoryStream())
            {
                file.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static IResult StaticFile(string dir, string path)
        {
            var full = Path.GetFullPath(Path.Combine(dir, path ?? string.Empty));
            if (!full.StartsWith(Path.GetFullPath(dir) + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
            {
                return Problem(404, "File not found", $"No file {path}.");
            }
            return Results.File(full, ContentTypes.TryGetContentType(full, out var type) ? type : "application/octet-stream");
        }

        private static bool IsBlockchain(BundleInfoDTO bundle)
        {
            return string.Equals(bundle.AvatarTypeInfo, BLOCKCHAIN, StringComparison.OrdinalIgnoreCase);
        }

        private static BugReportData FindReport(Store store, HttpRequest request)
        {
            int.TryParse(request.Query["IdOfBugReport"], out var id);
            lock (store.Lock)
            {
                return store.BugReports.FirstOrDefault(r => r.Id == id);
            }
        }

        private static IEnumerable<JObject> OwnedAssets(Store store, string owner)
        {
            return store.OpenSea["Assets"].Cast<JObject>()
                .Where(a => string.Equals((string)a["owner"]?["address"], owner, StringComparison.OrdinalIgnoreCase));
        }
    }
}
