using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RaldaVio.Launcher.Helpers;
using Xunit;

namespace RaldaVio.Tests.Launcher.Clients
{
	public class FtpDownloadHelperTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "raldavio-ftp-" + Guid.NewGuid().ToString("N"));
		private readonly byte[] _archive = new byte[100000];
		private readonly LoopbackFtpServer _server;

		public FtpDownloadHelperTests()
		{
			Directory.CreateDirectory(_root);
			new Random(6).NextBytes(_archive);
			_server = new LoopbackFtpServer(new Dictionary<string, byte[]> { { "1.0.0.0.dorranix", _archive } });
		}

		public void Dispose()
		{
			_server.Dispose();
			if (Directory.Exists(_root))
				Directory.Delete(_root, true);
		}

		[Fact]
		public void TryDownload_WritesArchiveWithProgressAndCompletion()
		{
			var save = Path.Combine(_root, "Client_VR.dorranix");
			var helper = new FtpDownloadHelper(new Uri($"ftp://127.0.0.1:{_server.Port}/VR/Archive/1.0.0.0.dorranix"), save);
			var finished = new ManualResetEventSlim();
			var lastPercent = -1;
			long completedBytes = 0;
			Exception error = null;
			helper.OnProgress += (speed, received, total, percent) => lastPercent = percent;
			helper.OnCompleted += (received, total) => { completedBytes = received; finished.Set(); };
			helper.OnError += e => { error = e; finished.Set(); };
			File.WriteAllBytes(save, new byte[_archive.Length * 2]);

			Assert.Equal(_archive.Length, helper.FileSize);
			helper.TryDownload();

			Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
			Assert.Null(error);
			Assert.Equal(_archive.Length, completedBytes);
			Assert.Equal(100, lastPercent);
			Assert.Equal(_archive, File.ReadAllBytes(save));
		}

		[Fact]
		public void TryDownload_ServerNeverSendsTheWholeFile_RaisesError()
		{
			var save = Path.Combine(_root, "Client_VR.dorranix");
			var helper = new FtpDownloadHelper(new Uri($"ftp://127.0.0.1:{_server.Port}/VR/Archive/1.0.0.0.dorranix"), save);
			var finished = new ManualResetEventSlim();
			var completed = false;
			Exception error = null;
			helper.OnCompleted += (received, total) => { completed = true; finished.Set(); };
			helper.OnError += e => { error = e; finished.Set(); };
			_server.TransfersEndAt = 40000;

			helper.TryDownload();

			Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
			Assert.NotNull(error);
			Assert.False(completed);
		}

		[Fact]
		public void TryDownload_MissingFile_RaisesError()
		{
			var save = Path.Combine(_root, "Client_PC.dorranix");
			var helper = new FtpDownloadHelper(new Uri($"ftp://127.0.0.1:{_server.Port}/2D/Archive/9.9.9.9.dorranix"), save);
			var finished = new ManualResetEventSlim();
			var completed = false;
			Exception error = null;
			helper.OnCompleted += (received, total) => { completed = true; finished.Set(); };
			helper.OnError += e => { error = e; finished.Set(); };

			helper.TryDownload();

			Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
			Assert.NotNull(error);
			Assert.False(completed);
		}

		/// <summary>
		/// Answers the commands FtpWebRequest sends for SIZE and RETR in passive mode; files are
		/// found by the last part of the path.
		/// </summary>
		private sealed class LoopbackFtpServer : IDisposable
		{
			private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
			private readonly Dictionary<string, byte[]> _files;

			public LoopbackFtpServer(Dictionary<string, byte[]> files)
			{
				_files = files;
				_listener.Start();
				Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
				Task.Run(AcceptLoop);
			}

			public int Port { get; }

			// When set, each RETR stops sending at this byte of the file and closes its data connection.
			public int TransfersEndAt;

			public void Dispose()
			{
				_listener.Stop();
			}

			private async Task AcceptLoop()
			{
				while (true)
				{
					TcpClient client;
					try
					{
						client = await _listener.AcceptTcpClientAsync();
					}
					catch (Exception)
					{
						return;
					}
					_ = Task.Run(() => Serve(client));
				}
			}

			private void Serve(TcpClient client)
			{
				TcpListener data = null;
				long offset = 0;
				try
				{
					using (client)
					{
						var stream = client.GetStream();
						var reader = new StreamReader(stream, Encoding.ASCII);
						var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
						writer.WriteLine("220 ready");

						string line;
						while ((line = reader.ReadLine()) != null)
						{
							var space = line.IndexOf(' ');
							var command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
							var argument = space < 0 ? string.Empty : line.Substring(space + 1);
							byte[] file;

							switch (command)
							{
								case "USER": writer.WriteLine("331 password please"); break;
								case "PASS": writer.WriteLine("230 logged in"); break;
								case "PWD": writer.WriteLine("257 \"/\""); break;
								case "CWD": writer.WriteLine("250 ok"); break;
								case "PASV":
								case "EPSV":
									data?.Stop();
									data = new TcpListener(IPAddress.Loopback, 0);
									data.Start();
									var port = ((IPEndPoint)data.LocalEndpoint).Port;
									writer.WriteLine(command == "PASV"
										? $"227 Entering Passive Mode (127,0,0,1,{port / 256},{port % 256})"
										: $"229 Entering Extended Passive Mode (|||{port}|)");
									break;
								case "SIZE":
									writer.WriteLine(TryGetFile(argument, out file) ? $"213 {file.Length}" : "550 not found");
									break;
								case "REST":
									offset = long.Parse(argument);
									writer.WriteLine("350 restarting");
									break;
								case "RETR":
									if (!TryGetFile(argument, out file))
									{
										writer.WriteLine("550 not found");
										break;
									}
									writer.WriteLine("150 opening data connection");
									var end = TransfersEndAt > 0 ? Math.Max(TransfersEndAt, (int)offset) : file.Length;
									using (var dataClient = data.AcceptTcpClient())
									{
										dataClient.GetStream().Write(file, (int)offset, end - (int)offset);
									}
									data.Stop();
									data = null;
									offset = 0;
									writer.WriteLine("226 transfer complete");
									break;
								case "QUIT":
									writer.WriteLine("221 bye");
									return;
								default:
									writer.WriteLine("200 ok");
									break;
							}
						}
					}
				}
				catch (Exception)
				{
					// The client went away.
				}
				finally
				{
					data?.Stop();
				}
			}

			private bool TryGetFile(string path, out byte[] file)
			{
				return _files.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out file);
			}
		}
	}
}
