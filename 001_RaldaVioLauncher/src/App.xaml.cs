/*
 * Starts the launcher and offers static entry points that other code uses to close, move, focus,
 * resize or tray the main window. Startup runs in a fixed order: it handles a duplicate instance,
 * sets up logging and the registry check, prepares folders and files, builds the tray icon, logs
 * connectivity, creates the shared singletons and then asks for the remote config. The config
 * comes back through the AppConfigLoader LoadResult callback. A non-null result is stored in
 * Config, OnRemoteConfigLoaded is raised and an update check may start. Unhandled dispatcher
 * exceptions are logged and swallowed so the app keeps running.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

using WinForms = System.Windows.Forms;

using RaldaVio.Core;
using RaldaVio.Core.Config;
using RaldaVio.Core.Logger;
using RaldaVio.Core.Helpers;

using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.Config;

using Exceptions = RaldaVio.Core.Helpers.ExceptionHelper;
using RaldaVio.Launcher.ViewModels.Pages;
using RaldaVio.Launcher.ViewModels.Pages.Profile;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.UpdateApp;
using Debugger = RaldaVio.Core.Logger.Debugger;



namespace RaldaVio.Launcher
{
    public partial class App : Application
    {
        /// <summary>
        /// The GUID is embedded in braces in UNINSTALL_REG_KEY, so the key path ends with
        /// "{05B8BC11-3944-45A7-8C83-33692AB8479B}_is1" under the WOW6432Node uninstall branch.
        /// </summary>
        public const string APP_GUID = "05B8BC11-3944-45A7-8C83-33692AB8479B";
        public const string UNINSTALL_REG_KEY = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{"+ APP_GUID + @"}_is1";

        /// <summary>
        /// Both numbers feed GetAliasOfLauncherVersion.
        /// </summary>
        public const int    CURRENT_VERSION          = 83;
        public const int    CURRENT_CONFIG_REVISION  = 2;

        public const string UPDATE_FOLDER_NAME       = "Update";
        public const string LOGS_FOLDER_NAME         = "logs";
        public const string LOG_FILE_NAME            = "launcher_output_log.log";
        public const string UPDATE_APP_NAME          = "DorranixLauncher_Update.exe";
        public const string UPDATE_APP_ARCHIVE_NAME  = "UpdateApp.gz";
        public const string CONFIG_FILE_EXTENSION    = ".config";

        public const string TEMP_FOLDER_NAME = "RaldaVio, Ltd.";
        public const string PUBLISHER_NAME   = "RaldaVio, Ltd.";
        public const string PRODUCT_NAME     = "RaldaVio Launcher";
        public const string ICON_FILE_NAME   = "DorranixIcon.ico";

        /// <summary>
        /// Static hooks: CloseApp raises OnCloseLauncher, OnGetRemoteConfigFromServer raises
        /// OnRemoteConfigLoaded, and SetWindowState raises OnWindowStateChanged. Each is
        /// null-checked before use.
        /// </summary>
        public static Action OnCloseLauncher;
        public static Action OnRemoteConfigLoaded;
        public static Action OnPatchNotesLoaded;
        public static Action<WindowState> OnWindowStateChanged;

        /// <summary>
        /// Shared static state. _appIcon is set by CreateTrayIcon and then used by the tray
        /// methods. _appConfigLoader is created lazily and reused for retries. _resizeHelper is set
        /// once by GenerateResizerForWindow.
        /// </summary>
        private static WinForms.NotifyIcon _appIcon = null;
        private static AppConfigLoader      _appConfigLoader = null;
        private static WindowResizeHelper   _resizeHelper    = null;

        /// <summary>
        /// Reads Application.Current.MainWindow on every access, so the window helpers act on
        /// whatever the main window is at call time.
        /// </summary>
        public static Window MainWindowRef => Application.Current.MainWindow;
        /// <summary>
        /// The temp folder created here is "RaldaVio, Ltd." with a comma. The one deleted below is
        /// "RaldaVio Ltd" without it, so keep the names distinct or the fresh folder gets removed.
        /// </summary>
        private readonly List<string> _createdFolders = new List<string>() { LOGS_FOLDER_NAME, UPDATE_FOLDER_NAME, GetTempFolder };
        /// <summary>
        /// Mixes plain names with absolute paths under the user's temp folder. Each entry is passed
        /// to DirectoryHelper.DeleteDir with recursive set to true.
        /// </summary>
        private readonly List<string> _deletedFolders = new List<string>() { "RaldaVio VR_Data", "Client", "Dorranix Launcher Update", Path.Combine(System.IO.Path.GetTempPath(), "DorranixLauncher"), Path.Combine(System.IO.Path.GetTempPath(), "RaldaVio Ltd") };
        /// <summary>
        /// Each entry is appended directly to GetPathApp. For example,
        /// "logs/launcher_output_log.txt" becomes "&lt;base
        /// directory&gt;logs/launcher_output_log.txt", which relies on BaseDirectory ending in a
        /// separator.
        /// </summary>
        private readonly List<string> _deletedFiles = new List<string>() { "DorranixLauncherUpdate.exe", "DorranixLauncherUpdate.exe.config", "DorranixLauncher_Update.exe", "DorranixLauncher_Update.exe.config", "logs/launcher_output_log.txt", "logs/update_launcher_output_log.txt", "DorranixLauncher_Server.dll", "DorranixLauncher_Server.pdb", "DorranixLauncher.pdb", "System.Windows.Interactivity.xml", "SSIcon.ico", "Videos/SS_Loading Animation_TL.mp4" };

        /// <summary>
        /// The entry assembly name is used by CheckProcess as the process name to look for.
        /// </summary>
        public static string GetAppName => Assembly.GetEntryAssembly().GetName().Name;
        public static string GetPathApp => AppDomain.CurrentDomain.BaseDirectory;
        public static string GetTempFolder => Path.Combine(Path.GetTempPath(), TEMP_FOLDER_NAME);
        public static string GlobalVersion = null;

        public static AppConfig Config { get; private set; }
        /// <summary>
        /// Stays false until a non-null config arrives from the loader.
        /// </summary>
        public static bool IsLoadedConfig => Config != null;

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Wraps the wininet check. The connection flags in the out parameter are discarded, and
        /// only the boolean is returned.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            int con;
            return InternetGetConnectedState(out con, 0);
        }

        public static string GetAliasOfLauncherVersion()
        {
            // Example: if the update app's local version is 5, the result is "v.2.83.5.2".
            return $"v.2.{CURRENT_VERSION}.{UpdateAppControl.LocalVersionOfUpdateApp}.{CURRENT_CONFIG_REVISION}";
        }

        /// <summary>
        /// CheckProcess runs first so a duplicate launch can be resolved before logging or file
        /// work starts. The singletons are created before the config load begins.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            CheckProcess();

            Debugger.Initialise($"{LOGS_FOLDER_NAME}/{LOG_FILE_NAME}", true);
            StorageDataHelper.CheckRegistry();

            PrepareFoldersAndFiles();
            CreateTrayIcon();

            Debugger.Log($"Internet connection status : {IsConnectedToInternet()}");

            GenerateInstances();
            TryLoadConfig();
        }
        private void CheckProcess()
        {
            // GetProcessesByName also returns this process, so a count above 1 means another
            // instance with the same name is running.
            Process[] processes = Process.GetProcessesByName(GetAppName);
            Process   current   = Process.GetCurrentProcess();

            if (processes.Count() > 1)
            {
                MessageBoxResult result = MessageBox.Show($"RaldaVio Launcher is already running.\nPlease, press \"OK\" to close existing client and restart it.", PRODUCT_NAME, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                // OK kills every other instance and keeps this one. Cancel or closing the box
                // kills the current process at once, which skips the Exit handler.
                if (result == MessageBoxResult.OK)
                {
                    foreach (Process process in processes)
                    {
                        // The Id comparison keeps the loop from killing the process that is
                        // running it.
                        if(process.Id != current.Id) process?.Kill();
                    }
                    return;
                }
                current?.Kill();
            }
        }

        /// <summary>
        /// Runs in order: create the folders, then delete the leftover files, then delete the
        /// leftover folders.
        /// </summary>
        private void PrepareFoldersAndFiles()
        {
            for(int i = 0; i != _createdFolders.Count; i++)
            {
                CreateFolder(_createdFolders[i]);
            }
            for(int i = 0; i != _deletedFiles.Count; i++)
            {
                DeleteFile(_deletedFiles[i]);
            }
            for (int i = 0; i != _deletedFolders.Count; i++)
            {
                DeleteFolder(_deletedFolders[i]);
            }
        }
        private void CreateFolder(string dir)
        {
            DirectoryHelper.CreateDir(dir);
        }
        private void DeleteFolder(string dir, bool recursive = true)
        {
            DirectoryHelper.DeleteDir(dir, true, recursive);
        }
        private void DeleteFile(string file)
        {
            if(File.Exists(GetPathApp+file))
            {
                File.Delete(GetPathApp + file);
            }
        }

        private void GenerateInstances()
        {
            // StorageDataHelper is initialised before the view models and helpers below are
            // constructed.
            StorageDataHelper.Initialisation();

            MetaMaskViewModel.Instance = new MetaMaskViewModel();
            ProfileInfoViewModel.Instance = new ProfileInfoViewModel();

            RequestUrlHelper.Instance = new RequestUrlHelper();

            UserConfig.Instance = new UserConfig();
        }

        /// <summary>
        /// Only the first call creates the helper, and later calls with another window are ignored.
        /// SetWindowState depends on this having run, since it dereferences _resizeHelper without a
        /// check.
        /// </summary>
        public static void GenerateResizerForWindow(MainWindow mainWindow)
        {
            if (_resizeHelper == null)
            {
                _resizeHelper = new WindowResizeHelper(mainWindow);
            }
        }

        /// <summary>
        /// Subscribers run before the main window closes, so they can still reach it.
        /// </summary>
        public static void CloseApp()
        {
            OnCloseLauncher?.Invoke();
            MainWindowRef.Close();
        }
        public static void SetWindowState(WindowState windowState)
        {
            _resizeHelper.SetWindowState(windowState);
            OnWindowStateChanged?.Invoke(windowState);
        }
        public static void MoveWindow()
        {
            MainWindowRef.DragMove();
        }
        public static void FocusApplication()
        {
            MainWindowRef.Focus();
        }

        /// <summary>
        /// NotifyIcon starts hidden and becomes visible only in SetToTray. The icon file name is a
        /// relative path, so it is resolved against the current working directory.
        /// </summary>
        private void CreateTrayIcon()
        {
            _appIcon = new WinForms.NotifyIcon();
            _appIcon.MouseClick += OpenWindowFromTray;
            _appIcon.Icon = new Icon(ICON_FILE_NAME);
        }
        public static void SetToTray()
        {
            MainWindowRef.Hide();
            _appIcon.Visible = true;
            _appIcon.ShowBalloonTip(5, "Dorranix Launcher", "RaldaVio Launcher is still running in the background.", WinForms.ToolTipIcon.Info);
        }
        /// <summary>
        /// Sets Normal before Show so that a minimized window comes back on screen, then hides the
        /// tray icon again.
        /// </summary>
        public static void GetFromTray()
        {
            MainWindowRef.WindowState = WindowState.Normal;
            MainWindowRef.Show();
            MainWindowRef.Focus();
            _appIcon.Visible = false;
        }
        /// <summary>
        /// A click with any mouse button on the tray icon restores the window.
        /// </summary>
        private void OpenWindowFromTray(object sender, WinForms.MouseEventArgs e)
        {
            GetFromTray();
        }

        /// <summary>
        /// A call made while a load is running is ignored. The first call creates the loader and
        /// subscribes the callback exactly once, so retries reuse it and do not add duplicate
        /// handlers.
        /// </summary>
        public static void TryLoadConfig()
        {
            if (_appConfigLoader != null && _appConfigLoader.IsLoading) return;

            if (_appConfigLoader == null)
            {
                _appConfigLoader = new AppConfigLoader();
                _appConfigLoader.LoadResult += OnGetRemoteConfigFromServer;
            }
            else Debugger.Log("Config not loaded yet!! Retry download it again!!");

            _appConfigLoader.TryLoadConfig();
        }
        /// <summary>
        /// A null result is only logged. Config keeps its previous value (null on first failure),
        /// and another TryLoadConfig call is needed to retry.
        /// </summary>
        private static void OnGetRemoteConfigFromServer(AppConfig appConfig)
        {
            if (appConfig == null)
            {
                Debugger.Log("Network config not loading yet!");
                return;
            }

            // Config is assigned before the event fires, so subscribers can read App.Config and
            // see IsLoadedConfig as true.
            Config = appConfig;
            OnRemoteConfigLoaded?.Invoke();

            // The update check runs only when SettingsHelper reports that an update is needed, and
            // it uses the launcher section of the new config.
            if(SettingsHelper.IsNeedUpdateLauncher)
            {
                UpdateAppControl updateManager = new UpdateAppControl(Config.Launcher);
                updateManager?.CheckUpdate();
            }
        }

        /// <summary>
        /// Every dispatcher exception is marked handled so the app does not terminate. It is logged
        /// only when the exception object is present.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e != null && e.Exception != null)
            {
                Exceptions.GetLog(e.Exception, "Dispatcher Unhandled Exception!");
            }

            e.Handled = true;
        }

        /// <summary>
        /// Hides the tray icon on a normal exit so it does not remain in the notification area.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (_appIcon != null)
            {
                _appIcon.Visible = false;
            }
        }
    }
}
