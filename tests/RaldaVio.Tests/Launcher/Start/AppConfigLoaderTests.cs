using System;
using System.IO;
using System.Threading;
using RaldaVio.Core.Config;
using RaldaVio.Core.Helpers;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Config;
using RaldaVio.Launcher.Properties;
using Xunit;

namespace RaldaVio.Tests.Launcher.Start
{
	public class AppConfigLoaderTests
	{
		private static readonly string LocalConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppConfigLoader.LOCAL_CONFIG_FILE_NAME);

		/// <summary>
		/// Runs the loader with the "-l_c" launch configuration and waits for its result. The config
		/// URL points at the loopback, so no run of the download branch leaves this machine.
		/// </summary>
		private static AppConfig LoadWithLocalConfiguration()
		{
			Settings.Default["Config"] = SerialiseHelper.Serialise("ftp://127.0.0.1:1/LauncherConfig.json");
			Settings.Default["LaunchConfiguration"] = "-l_c";

			var loader = new AppConfigLoader();
			var done = new ManualResetEventSlim();
			AppConfig result = null;
			var loadingWhenRaised = true;
			loader.LoadResult += config =>
			{
				result = config;
				loadingWhenRaised = loader.IsLoading;
				done.Set();
			};

			loader.TryLoadConfig();

			Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
			Assert.False(loadingWhenRaised);
			return result;
		}

		[Fact]
		public void TryLoadConfig_WithLocalConfiguration_ReadsTheFileBesideTheProgram()
		{
			File.WriteAllText(LocalConfigPath, "{\"Launcher\":{\"FTPBase\":\"ftp://127.0.0.1:2121/\",\"MasterClientIP\":\"127.0.0.1\"},\"API\":{}}");
			try
			{
				var config = LoadWithLocalConfiguration();

				Assert.NotNull(config);
				Assert.Equal("127.0.0.1", config.Launcher.MasterClientIP);
				Assert.Equal("ftp://127.0.0.1:2121/", config.Launcher.FTPBase);
			}
			finally
			{
				File.Delete(LocalConfigPath);
			}
		}

		[Fact]
		public void TryLoadConfig_WithLocalConfigurationAndNoFile_GivesNull()
		{
			File.Delete(LocalConfigPath);

			Assert.Null(LoadWithLocalConfiguration());
		}

		[Fact]
		public void SettingsHelper_ReadsEveryListedOptionAndTheLogMode()
		{
			Settings.Default["LaunchConfiguration"] = "-l_c -u";
			Settings.Default["LogMode"] = "INFO";

			Assert.True(SettingsHelper.IsUseLocalConfig);
			Assert.False(SettingsHelper.IsNeedUpdateLauncher);
			Assert.True(SettingsHelper.IsNeedPatchClients);
			Assert.Equal(LogModeType.INFO, SettingsHelper.GetLogMode);
		}
	}
}
