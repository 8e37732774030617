using RaldaVio.Launcher.Update.Model;
using Xunit;
using LauncherUpdateAppArgs = RaldaVio.Launcher.Models.UpdateApp.UpdateAppArgs;

namespace RaldaVio.Tests.Launcher.Update
{
	public class UpdateAppArgsTests
	{
		[Fact]
		public void ArgsFilledByTheLauncher_AreReadBackByTheUpdateApp()
		{
			// As UpdateAppControl fills them before it starts the update app.
			var sent = new LauncherUpdateAppArgs
			{
				RevisionArgs = 1,
				UninstallRegKey = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{05B8BC11-3944-45A7-8C83-33692AB8479B}_is1",
				LauncherArchiveUrl = "ftp://127.0.0.1:2121/Launcher/Update/Launcher.dorranix",
				LauncherDir = "C:\\Program Files\\RaldaVio Launcher\\",
				LauncherName = "RaldaVio Launcher",
				Version = "2.84.9.2",
				LogsDirName = "logs",
				TempDirName = "RaldaVio, Ltd.",
				PublisherName = "RaldaVio, Ltd.",
				ProductName = "RaldaVio Launcher",
				IconFileName = "DorranixIcon.ico"
			};

			var read = new UpdateAppArgs().FromString(sent.ToString());

			Assert.Equivalent(sent, read, strict: true);
			Assert.Equal("RaldaVio Launcher.exe", read.GetLauncherExeName());
			Assert.Equal("2.84.9.2", read.GetVersionObject().ToString());
		}
	}
}
