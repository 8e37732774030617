// Stands in for the maker's servers, which cannot be had here: the FTP file server (ftp://127.0.0.1:2121/,
// anonymous, over data/ftp), the web API of the config's APIConfig, the OpenSea service and the
// Ethereum node (http://127.0.0.1:5080/). Start: dotnet run --project stubs/RaldaVio.Server [--data DIR]
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement.Anonymous;
using FubarDev.FtpServer.FileSystem.DotNet;
using FubarDev.FtpServer.ServerCommandHandlers;
using FubarDev.FtpServer.ServerCommands;
using System.Net.Sockets;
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
// Registered after AddFtpServer, so it replaces the library's handler for data transfers (see the class).
builder.Services.AddScoped<IServerCommandHandler<DataConnectionServerCommand>, DataTransferThenReply>();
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

    /// <summary>
    /// The library's data transfer handler, except that the closing reply (226) waits until the client has closed
    /// its end of the data connection. The library queues the 150 reply and starts the transfer at once, and no
    /// option of it changes that, so for a small file the 150 and the 226 leave in one TCP segment; FtpWebRequest
    /// (async, as under the launcher's WebClient) then ends the request before it hands out the data stream, and
    /// the download comes back empty, without error.
    /// </summary>
    public class DataTransferThenReply : IServerCommandHandler<DataConnectionServerCommand>
    {
        private readonly DataConnectionServerCommandHandler _inner;

        public DataTransferThenReply(
            IFtpConnectionAccessor accessor,
            TcpSocketClientAccessor control,
            ILogger<DataConnectionServerCommandHandler> logger)
        {
            _inner = new DataConnectionServerCommandHandler(accessor, logger);

            // Without this, Nagle holds the lone 226 until the client's delayed ACK of the 150 (about 40 ms).
            if (control.TcpSocketClient != null)
            {
                control.TcpSocketClient.NoDelay = true;
            }
        }

        public Task ExecuteAsync(DataConnectionServerCommand command, CancellationToken cancellationToken)
        {
            return _inner.ExecuteAsync(new DataConnectionServerCommand(async (dataConnection, ct) =>
            {
                var response = await command.DataConnectionDelegate(dataConnection, ct);
                if (dataConnection.Stream is NetworkStream stream && response?.Code != 250)
                {
                    // End of data for the client, then wait (at most 5 s) for its close: it has read the 150 by then.
                    stream.Socket.Shutdown(SocketShutdown.Send);
                    using var wait = CancellationTokenSource.CreateLinkedTokenSource(ct);
                    wait.CancelAfter(TimeSpan.FromSeconds(5));
                    var buffer = new byte[256];
                    try
                    {
                        while (await stream.ReadAsync(buffer, wait.Token) > 0)
                        {
                        }
                    }
                    catch (Exception ex) when (ex is OperationCanceledException or IOException)
                    {
                    }
                }

                return response;
            }, command.Command), cancellationToken);
        }
    }
}
