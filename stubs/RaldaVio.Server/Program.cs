// Stands in for the maker's servers, which cannot be had here: the FTP file server (ftp://127.0.0.1:2121/,
// anonymous, over data/ftp), the web API of the config's APIConfig, the OpenSea service and the
// Ethereum node (http://127.0.0.1:5080/). Start: dotnet run --project stubs/RaldaVio.Server [--data DIR]
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement.Anonymous;
using FubarDev.FtpServer.FileSystem.DotNet;
using Newtonsoft.Json;
using RaldaVio.Core.Config;
using RaldaVio.Server;

var builder = WebApplication.CreateBuilder(args);

// --data DIR overrides the data folder beside the project.
var dataDir = Path.GetFullPath(builder.Configuration["data"]
    ?? Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "data"));
var ftpRoot = Path.Combine(dataDir, "ftp");
var config = JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(Path.Combine(ftpRoot, "LauncherConfig.json")));

// The programs it serves are built beside it, in this server's own configuration (bin/<configuration>/net48).
var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
string Build(string project) => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", project, "bin", configuration, "net48"));
Generator.Run(dataDir, config, Build("001_RaldaVioLauncher"), Build("002_RaldaVio"), Build("stubs/RaldaVio.GameClient"));

builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Services.AddFtpServer(ftp => ftp.UseDotNetFileSystem().EnableAnonymousAuthentication());
builder.Services.Configure<FtpServerOptions>(o =>
{
    o.ServerAddress = "127.0.0.1";
    o.Port = 2121;
});
builder.Services.Configure<DotNetFileSystemOptions>(o => o.RootPath = ftpRoot);
// The launcher signs in as "anonymous" with the password "none", not a mail address.
builder.Services.AddSingleton<IAnonymousPasswordValidator, NoValidation>();
builder.Services.AddHostedService<FtpHost>();
builder.Services.AddSingleton(new Store(Path.Combine(dataDir, "http")));

var app = builder.Build();
Api.Map(app, config, Path.Combine(dataDir, "http", "files"));

Console.WriteLine($"Data folder: {dataDir}");
Console.WriteLine("FTP  ftp://127.0.0.1:2121/LauncherConfig.json");
Console.WriteLine("HTTP http://127.0.0.1:5080/ (API " + config.API.GetIdentityAPI() + ", Ethereum node /eth)");
app.Run();

namespace RaldaVio.Server
{
    /// <summary>Runs the FTP server for as long as the web host runs.</summary>
    public class FtpHost : IHostedService
    {
        private readonly IFtpServerHost _host;

        public FtpHost(IFtpServerHost host)
        {
            _host = host;
        }

        public Task StartAsync(CancellationToken cancellationToken) => _host.StartAsync(cancellationToken);

        public Task StopAsync(CancellationToken cancellationToken) => _host.StopAsync(cancellationToken);
    }
}
