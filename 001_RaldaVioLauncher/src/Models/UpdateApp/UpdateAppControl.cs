/*
 * Keeps the launcher and its separate update app current through a chain of asynchronous steps.
 * CheckUpdate downloads the update app's version number. If the update app is missing, its local
 * version is unreadable, or it differs from the served one, UpdateModel downloads and unpacks a
 * new copy, after which OnUpdatedApp is raised and the registry entry is refreshed. Then the
 * launcher's version number is fetched, and if it is known and differs from App.CURRENT_VERSION,
 * the update app is started with encoded arguments and the launcher closes. Both remote versions
 * live in fields, where -1 means not known.
 */
using RaldaVio.Core.Config;
using RaldaVio.Core.Logger;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace RaldaVio.Launcher.Models.UpdateApp
{
    public class UpdateAppControl
    {
        public static Action OnUpdatedApp;

        /// <summary>
        /// Uninstall entry in the 32-bit registry view. It is rewritten after an update app update
        /// and is also passed to the update app.
        /// </summary>
        private const string UNINSTALL_REG_KEY = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{05B8BC11-3944-45A7-8C83-33692AB8479B}_is1";

        private LauncherConfig _launcherConfig;
        private UpdateModel _updateApp;

        private int _remoteVersionOfLauncher;
        private static string PathToExeForUpdateApp { get => Path.Combine(App.GetPathApp, "Update", "DorranixLauncher_Update.exe"); }
        private static string PathToConfigForUpdateApp { get => PathToExeForUpdateApp + ".config"; }

        private bool IsExistUpdateApp => File.Exists(PathToExeForUpdateApp);
        /// <summary>
        /// Reads the update app's .config XML: the setting under
        /// RaldaVio.Launcher.Update.Properties.Settings whose first attribute is "Version", taking
        /// its text content. A missing file, a missing section or an XML error gives 0, and text
        /// that is not an integer gives -1.
        /// </summary>
        public static int LocalVersionOfUpdateApp
        {
            get
            {
                if (!File.Exists(PathToConfigForUpdateApp))
                {
                    return 0;
                }

                try
                {
                    var elements = XDocument.Load(PathToConfigForUpdateApp)?.Element("configuration")?.Element("applicationSettings")?.Element("RaldaVio.Launcher.Update.Properties.Settings")?.Elements();

                    if (elements == null)
                    {
                        return 0;
                    }

                    foreach (var xElement in elements)
                    {
                        if (xElement?.FirstAttribute?.Value == "Version")
                        {
                            return TryParseVersion(xElement?.Value);
                        }
                    }
                }
                catch(Exception)
                {

                }

                return 0;
            }
        }

        /// <summary>
        /// A failed remote version fetch leaves -1, which never matches a local version that got
        /// past the check above, so that case also asks for a fresh download.
        /// </summary>
        private bool IsNeedUpdateUpdateApp
        {
            get
            {
                if (!IsExistUpdateApp)
                {
                    return true;
                }

                if (LocalVersionOfUpdateApp <= 0)
                {
                    return true;
                }

                if (_remoteVersionOfUpdateApp != LocalVersionOfUpdateApp)
                {
                    return true;
                }

                return false;
            }
        }
        private int _remoteVersionOfUpdateApp;
        public UpdateAppControl(LauncherConfig launcherConfig)
        {
            _launcherConfig = launcherConfig;
            _updateApp = new UpdateModel();
            // -1 marks both versions as not yet known; TryParseVersion also returns -1 for text it
            // cannot parse.
            _remoteVersionOfLauncher = -1;
            _remoteVersionOfUpdateApp = -1;
        }

        public void CheckUpdate()
        {
            GetVersionForUpdateApp(_launcherConfig?.GetVersionUpdateAppFilePath());
        }

        private void CheckUpdateLauncher()
        {
            GetVersionForLauncher(_launcherConfig?.GetVersionLauncherFilePath());
        }

        private void GetVersionForLauncher(string versionFileURL)
        {
            if (string.IsNullOrEmpty(versionFileURL))
            {
                Debugger.Log("Error get version file for launcher from url [" + versionFileURL + "]");
                return;
            }

            // A new client is made for each request. Its completion handler continues the chain,
            // so nothing further happens until the download finishes.
            WebClient client = new WebClient()
            {
                Credentials = new NetworkCredential("anonymous", "none")
            };
            client.DownloadStringCompleted += OnGetVersionForLauncher;
            client.DownloadStringAsync(new Uri(versionFileURL));
        }

        private void OnGetVersionForLauncher(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e?.Error != null)
            {
                // Errors still fall through to TryUpdateLauncher with the remote version left as
                // it was, which is -1 if it was never read.
                ReadError((WebException)e?.Error);
            }
            else
            {
                _remoteVersionOfLauncher = TryParseVersion(e?.Result);
            }

            TryUpdateLauncher();
        }

        private void TryUpdateLauncher()
        {
            // Guards the launcher step: if the update app still needs replacing, the whole check
            // restarts from the update app's version.
            if (IsNeedUpdateUpdateApp)
            {
                CheckUpdate();
                return;
            }

            // -1: the served version is unknown, so the launcher is not replaced.
            if (_remoteVersionOfLauncher == App.CURRENT_VERSION || _remoteVersionOfLauncher < 0)
            {
                return;
            }

            if (IsExistUpdateApp)
            {
                try
                {
                    Debugger.Log($"Launch Dorranix Launcher update!!");
                    var arguments = new UpdateAppArgs()
                    {
                        RevisionArgs = 1,
                        UninstallRegKey = UNINSTALL_REG_KEY,
                        LauncherArchiveUrl = _launcherConfig?.GetUpdateLauncherFilePath(),
                        LauncherDir = App.GetPathApp,
                        LauncherName = App.GetAppName,
                        Version = $"2.{_remoteVersionOfLauncher}.{_remoteVersionOfUpdateApp}.{2}",
                        LogsDirName = "logs",
                        TempDirName = "RaldaVio, Ltd.",
                        PublisherName = "RaldaVio, Ltd.",
                        ProductName = "RaldaVio Launcher",
                        IconFileName = "DorranixIcon.ico"
                    };
                    // The encoded arguments go in as a single command-line string. On success and
                    // on failure alike, the launcher then closes.
                    System.Diagnostics.Process.Start(PathToExeForUpdateApp, arguments.ToString());
                    App.CloseApp();
                }
                catch (Exception e)
                {
                    Debugger.Log("Somethig went wrong while trying to update Launcher.\n" +
                        e?.Message);
                    System.Windows.MessageBox.Show("Can`t find Update launcher app", "Update Launcher", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    App.CloseApp();
                }
            }
            else
            {
                CheckUpdate();
            }
        }

        private void GetVersionForUpdateApp(string fileVersionURL)
        {
            if (string.IsNullOrEmpty(fileVersionURL))
            {
                Debugger.Log("Error get version file for update app from url [" + fileVersionURL + "]");
                return;
            }

            WebClient client = new WebClient()
            {
                Credentials = new NetworkCredential("anonymous", "none")
            };
            client.DownloadStringCompleted += OnGetVersionForUpdateApp;
            client.DownloadStringAsync(new Uri(fileVersionURL));
        }

        private void OnGetVersionForUpdateApp(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e?.Error != null)
            {
                ReadError((WebException)e?.Error);
            }
            else
            {
                _remoteVersionOfUpdateApp = TryParseVersion(e?.Result);
            }

            TryUpdateUpdateApp();
        }

        private void TryUpdateUpdateApp()
        {
            // On the download path, OnUpdatedUpdateApp continues the chain. The handler is removed
            // there, so repeated runs don't stack it.
            if (IsNeedUpdateUpdateApp)
            {
                _updateApp.OnUpdated += OnUpdatedUpdateApp;
                _updateApp.StartUpdate(_launcherConfig?.GetUpdateAppLauncherFilePath());
            }
            else
            {
                CheckUpdateLauncher();
            }

        }

        private void OnUpdatedUpdateApp()
        {
            _updateApp.OnUpdated -= OnUpdatedUpdateApp;
            // The update app just unpacked is the served one, whatever its version file said.
            _remoteVersionOfUpdateApp = LocalVersionOfUpdateApp;
            OnUpdatedApp?.Invoke();
            // Writes display data into the uninstall entry. A failure, such as lacking write
            // access to HKEY_LOCAL_MACHINE, is shown in a message box, and the chain still goes
            // on.
            UpdateVersionInRegistry();
            CheckUpdateLauncher();
        }

        /// <summary>
        /// Only plain integer text counts: "12" gives 12, while "", null or "1.2" give -1.
        /// </summary>
        private static int TryParseVersion(string stringVersion)
        {
            if (!string.IsNullOrEmpty(stringVersion))
            {
                if (Int32.TryParse(stringVersion, out int res))
                {
                    return res;
                }
            }

            return -1;
        }

        private void ReadError(WebException error)
        {
            if (error == null)
            {
                return;
            }

            try
            {
                // Logs the server's response body. When there is no response, such as on a refused
                // connection, the resulting exception is caught and logged instead.
                using (var reader = new StreamReader(error.Response.GetResponseStream()))
                    Debugger.Log(reader.ReadToEnd());
            }
            catch (Exception e)
            {
                Debugger.Log("Error read stream " + e.Message);
            }
        }

        private void UpdateVersionInRegistry()
        {
            try
            {
                var uninstallKey = UNINSTALL_REG_KEY;

                if (string.IsNullOrEmpty(uninstallKey))
                {
                    return;
                }
                // Opened for read-write on the local-machine hive; a missing key returns null, and
                // then nothing is written.
                var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallKey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (key != null)
                {
                    key.SetValue("DisplayName", "RaldaVio Launcher");
                    // Any "v." is removed from the alias before it is stored as the displayed
                    // version.
                    key.SetValue("DisplayVersion", App.GetAliasOfLauncherVersion().Replace("v.", ""));
                    key.SetValue("DisplayIcon", Path.Combine(App.GetPathApp, "DorranixIcon.ico"));
                    key.SetValue("Publisher", "RaldaVio, Ltd.");
                }

                key?.Close();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("Can`t update registry.\n" +
                    e?.Message, "Error Update.");
            }
        }
    }
}
