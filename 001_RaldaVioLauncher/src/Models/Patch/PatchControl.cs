/*
 * Runs the MHLab.PATCH install, repair and patch steps for one client at a time on a dedicated
 * thread, and turns the library's callbacks into PatchProgressValue events for the UI. Most
 * callbacks marshal onto the WPF dispatcher with BeginInvoke, update the shared _patchProgress and
 * ProcessType, and raise OnPatchProgress. ProcessType acts as the run lock: StartPatchClient
 * refuses to start while it is not NONE. Only completion, need-to-check, need-to-install, a fatal
 * error or Abort set it back to NONE. For the VR client, a file watcher on the managed directory
 * closes a running VR client when files change under it. If the watcher recorded changes, the end
 * of a run becomes a request for another check.
 */
using RaldaVio.Core.Client;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.Client;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels;
using RaldaVio.Launcher.ViewModels.Pages;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;

namespace RaldaVio.Launcher.Models.Patch
{
    /// <summary>
    /// Snapshot sent to listeners. The constructor starts Progress at 100 and Max at 0, while the
    /// default value used by Abort has Progress 0 and a null Title.
    /// </summary>
    public struct PatchProgressValue
    {
        public ClientType Client;
        public PatchProcessType ProcessType;
        public string Title;
        public int Progress;
        public int Min;
        public int Max;

        public PatchProgressValue(ClientType clientType)
        {
            Client = clientType;
            ProcessType = PatchProcessType.NONE;
            Title = "";
            Progress = 100;
            Min = 0;
            Max = 0;
        }
    }

    public class PatchControl
    {
        public Action<PatchProgressValue> OnPatchProgress;

        private PatchProgressValue _patchProgress;
        private RunViewModel _runView;
        private MHLab.PATCH.LauncherManager m_launcher;
        private MHLab.PATCH.Install.InstallManager m_installer;
        private Thread _checkUpdates;

        private ClientInfo _currentClientInfo;

        private FileWatcherHelper _fileWatcherHelper;

        private long _lastSize;
        private DateTime _lastTime = DateTime.UtcNow;
        private int _downloadSpeed;

        /// <summary>
        /// Only stores the view model; the patch managers are created for each run by InitEvents.
        /// </summary>
        public PatchControl(RunViewModel runViewModel)
        {
            // Each instance adds its own handler for unhandled exceptions in the app domain, and
            // nothing here removes it.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => FatalExceptionObject(e.ExceptionObject);
            ProcessType = PatchProcessType.NONE;
            _runView = runViewModel;
        }

        public bool IsWorking
        {
            get
            {
                return ProcessType != PatchProcessType.NONE;
            }
        }

        /// <summary>
        /// Falls back to the enum's default value before the first run.
        /// </summary>
        public ClientType CurrentClient
        {
            get
            {
                if (_currentClientInfo == null)
                {
                    return default(ClientType);
                }
                return _currentClientInfo.Type;
            }
        }

        public PatchProcessType ProcessType { get; private set; }

        public void StartPatchClient(ClientInfo clientInfo)
        {
            // Returns silently, raising no event, when patching is turned off or the argument is
            // null.
            if (!SettingsHelper.IsNeedPatchClients)
            {
                return;
            }

            if (ProcessType != PatchProcessType.NONE)
            {
                Debugger.Log("It is not possible to start the checking process until the current checking process is completed!");
                return;
            }

            if (clientInfo == null)
            {
                return;
            }

            // Builds fresh launcher and installer managers and wires their callbacks for every
            // run.
            InitEvents();
            // Must be set before CurrentClient is read below, since CurrentClient reads this
            // field.
            _currentClientInfo = clientInfo;

            if (CurrentClient == ClientType.VR)
            {
                _fileWatcherHelper = new FileWatcherHelper(_currentClientInfo.ManagedDir,
                       NotifyFilters.FileName |
                       NotifyFilters.LastWrite |
                       NotifyFilters.Size |
                       NotifyFilters.CreationTime);
                _fileWatcherHelper.OnFileChanged += ClientFileChanged;
            }



            // _patchProgress.Client is fixed here for the rest of the run; later updates change
            // only the other fields.
            _patchProgress = new PatchProgressValue(CurrentClient);
            _patchProgress.ProcessType = PatchProcessType.CHECKING;
            // Set directly, without raising OnPatchProgress, so listeners first hear of the run
            // from a library callback.
            ProcessType = _patchProgress.ProcessType;
            _fileWatcherHelper?.Reset();

            _currentClientInfo?.RegenerateSettings(true);

            _checkUpdates = new Thread(CheckForUpdates);
            // A foreground thread keeps the process alive until the check finishes or is aborted.
            _checkUpdates.IsBackground = false;
            // For the VR client this gives "Dorranix Launcher Patch VR Client".
            _checkUpdates.Name = "Dorranix Launcher Patch " + CurrentClient.ToString() + " Client";
            _checkUpdates.Start();
        }

        /// <summary>
        /// Called by the watcher; acts only while the VR client is running.
        /// </summary>
        private void ClientFileChanged(string fileName, WatcherChangeTypes changeType)
        {
            if (_runView == null)
            {
                return;
            }
            if (!_runView.IsClientRunning(ClientType.VR))
            {
                return;
            }

            Debugger.Log("Close VR client. Because file " + fileName + " was " + changeType.ToString() + " by another process!!!");

            // Invoke blocks the calling thread until the popup has been requested on the UI
            // thread, so the close below follows it.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                RaldaVio.Launcher.ViewModels.MainWindowViewModel.Instance?.ShowPopUp(RaldaVio.Launcher.Models.PopUp.PopUpType.ALERT_MESSAGE, new RaldaVio.Launcher.Models.PopUp.AlertMessageArgs("VR Client was closed, because dll file was " + changeType.ToString().ToLower() + " by another process.\nPlease, restart the Client again.", AlertMessage.MessageLevelType.EXCEPTION));
            }));
            _runView.CloseRunningClient();
        }

        /// <summary>
        /// Runs on the patch thread, and needToInstall is read only once. With the installer
        /// enabled, a needed install runs, repair is skipped and patching follows. With the
        /// installer disabled, a needed install ends the run with NEED_TO_INSTALL. Otherwise
        /// repair, if enabled, runs and then patching, if enabled.
        /// </summary>
        private void CheckForUpdates()
        {
            var needToInstall = m_installer.IsToInstall();

            if (MHLab.PATCH.Settings.SettingsManager.ENABLE_INSTALLER)
            {
                if (needToInstall)
                {
                    m_installer.Install();
                }
            }
            else
            {
                if (needToInstall)
                {
                    // Called directly on the patch thread rather than through the dispatcher, so
                    // OnPatchProgress listeners get this event off the UI thread.
                    PatchProgressValue(PatchProcessType.NEED_TO_INSTALL, 0, "", 0, 100);
                    return;
                }
            }
            
            if (MHLab.PATCH.Settings.SettingsManager.ENABLE_REPAIRER && !needToInstall)
            {
                m_installer.Repair();
            }
            
            if (MHLab.PATCH.Settings.SettingsManager.ENABLE_PATCHER)
            {
                m_launcher.CheckForUpdates();
            }
        }

        /// <summary>
        /// Stops the run and frees the control; pass false to keep OnPatchProgress listeners for a
        /// later run.
        /// </summary>
        public void Abort(bool disposing = true)
        {
            _checkUpdates?.Abort();
            _patchProgress = new PatchProgressValue();
            ProcessType = PatchProcessType.NONE;
            _fileWatcherHelper = null;

            if (disposing)
            {
                OnPatchProgress = null;
            }
        }

        private void InitEvents()
        {
            m_launcher = new MHLab.PATCH.LauncherManager();
            m_launcher.LoadSettings();
            m_launcher.SetOnSetMainProgressBarAction(OnSetMainProgressBar);
            m_launcher.SetOnSetDetailProgressBarAction(OnSetDetailProgressBar);
            m_launcher.SetOnIncreaseMainProgressBarAction(OnIncreaseMainProgressBar);
            m_launcher.SetOnIncreaseDetailProgressBarAction(OnIncreaseDetailProgressBar);
            m_launcher.SetOnLogAction(OnLog);
            m_launcher.SetOnErrorAction(OnError);
            m_launcher.SetOnFatalErrorAction(OnFatalError);
            m_launcher.SetOnTaskStartedAction(OnTaskStarted);
            m_launcher.SetOnTaskCompletedAction(OnTaskCompleted);
            m_launcher.SetOnDownloadProgressAction(OnDownloadProgress);
            m_launcher.SetOnDownloadCompletedAction(OnDownloadCompleted);

            m_installer = new MHLab.PATCH.Install.InstallManager();
            m_installer.LoadSettings();
            m_installer.SetOnSetMainProgressBarAction(OnSetMainProgressBar);
            m_installer.SetOnSetDetailProgressBarAction(OnSetDetailProgressBar);
            m_installer.SetOnIncreaseMainProgressBarAction(OnIncreaseMainProgressBar);
            m_installer.SetOnIncreaseDetailProgressBarAction(OnIncreaseDetailProgressBar);
            m_installer.SetOnLogAction(OnLog);
            m_installer.SetOnErrorAction(OnError);
            m_installer.SetOnFatalErrorAction(OnFatalError);
            m_installer.SetOnTaskStartedAction(OnTaskStarted);
            // The installer's task completion only logs, so the end of a run is detected from
            // messages the launcher manager reports to OnTaskCompleted.
            m_installer.SetOnTaskCompletedAction(OnInstallerTaskCompleted);
            m_installer.SetOnDownloadProgressAction(OnDownloadProgress);
            m_installer.SetOnDownloadCompletedAction(OnDownloadCompleted);
        }


        private void PatchProgressValue(PatchProcessType patchProcess, int progress = 0, string title = "", int min = 0, int max = 100)
        {
            // COMPLETE, NEED_TO_CHECK and NEED_TO_INSTALL end a run and free the control
            // (IsWorking becomes false), so the check or install they ask for can start. Listeners
            // still receive them in the event payload.
            if (patchProcess == PatchProcessType.COMPLETE
                || patchProcess == PatchProcessType.NEED_TO_CHECK
                || patchProcess == PatchProcessType.NEED_TO_INSTALL)
            {
                ProcessType = PatchProcessType.NONE;
            }
            else
            {
                ProcessType = patchProcess;
            }
            _patchProgress.ProcessType = patchProcess;
            _patchProgress.Progress = progress;
            _patchProgress.Title = title;
            _patchProgress.Min = min;
            _patchProgress.Max = max;
            // _patchProgress is a struct, so listeners receive a copy that later updates do not
            // change.
            OnPatchProgress?.Invoke(_patchProgress);
        }

        /// <summary>
        /// The main bar callbacks do nothing; the detail bar and download callbacks drive all
        /// progress shown.
        /// </summary>
        private void OnSetMainProgressBar(int min, int max)
        {

        }

        private void OnSetDetailProgressBar(int min, int max)
        {
            // BeginInvoke queues the update without waiting; if Application.Current or its
            // dispatcher is null, the update is dropped.
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() => PatchProgressValue(PatchProcessType.SET_MIN_MAX, 0, "", min, max)));
        }

        private void OnIncreaseMainProgressBar()
        {

        }

        private void OnIncreaseDetailProgressBar()
        {
            // Carries no count: progress is always 0, so a listener must count UPDATE_PROGRESS
            // events itself to advance a bar.
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() => PatchProgressValue(PatchProcessType.UPDATE_PROGRESS, 0, "", 0, 100)));
        }

        private void OnLog(string main, string detail)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                var detailText = detail;
                // When main contains Remote:, detail is logged as Base64 of its UTF-8 bytes
                // instead of as plain text.
                if (main.Contains("Remote:"))
                {
                    detailText = Convert.ToBase64String(Encoding.UTF8.GetBytes(detail));
                }
                Debugger.Log("P.A.T.C.H. [" + DateTime.UtcNow.ToString() + "] LOG [" + main + "|" + detailText + "]");

                if (main.Contains("Checking..."))
                {
                    // Strips the fixed wording to leave a path and shows only its file name: "Hash
                    // checking for C:\Game\a.dll..." gives a.dll and the title "a.dll | CHECKING
                    // VR CLIENT". An empty remainder makes FileInfo throw.
                    FileInfo file = new FileInfo(detail.Replace("Hash checking for ", "").Replace("...", ""));
                    PatchProgressValue(PatchProcessType.CHECKING, 0, file.Name + " | CHECKING " + CurrentClient.ToString() + " CLIENT", 0, 100);
                }

                if (main.Contains("File processing - Patching"))
                {
                    FileInfo file = new FileInfo(detail.Replace("Patching ", String.Empty).Replace(" file", String.Empty));
                    PatchProgressValue(PatchProcessType.PATCHING, 0, file.Name + " | PATCHING " + CurrentClient.ToString() + " CLIENT", 0, 100);
                }

                if (main.Contains("Downloaded file!"))
                {
                    // Uses detailText, which equals detail unless main also contains Remote:;
                    // "Downloaded file a.dll from remote server!" leaves a.dll.
                    string FileDownloaded = detailText.Replace("Downloaded file ", string.Empty).Replace(" from remote server!", string.Empty);
                    if (CurrentClient == ClientType.VR)
                    {
                        // Only VR runs pass downloaded or patched files to the watcher.
                        _fileWatcherHelper?.PatchFile(FileDownloaded);
                    }
                }

                if (main.Contains("File processed - Patched"))
                {
                    string FilePatched = detailText.Replace("Patched ", string.Empty).Replace(" file", string.Empty);
                    if (CurrentClient == ClientType.VR)
                    {
                        _fileWatcherHelper?.PatchFile(FilePatched);
                    }
                }
            }));
        }

        private void OnError(string main, string detail, Exception e)
        {
            // Shows the error but leaves ProcessType as it is, so the run keeps going.
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                if (e != null)
                {
                    ExceptionHelper.GetLog(e, "P.A.T.C.H. ERROR [" + main + "|" + detail + "]");
                }
                RaldaVio.Launcher.ViewModels.MainWindowViewModel.Instance?.ShowPopUp(RaldaVio.Launcher.Models.PopUp.PopUpType.ALERT_MESSAGE, new RaldaVio.Launcher.Models.PopUp.AlertMessageArgs(main + "\n" + detail, AlertMessage.MessageLevelType.ERROR));
            }));
        }

        private void OnFatalError(string main, string detail, Exception e)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                if (e != null)
                {
                    ExceptionHelper.GetLog(e, "P.A.T.C.H. FATAL ERROR [" + main + "|" + detail + "]");
                }
                RaldaVio.Launcher.ViewModels.MainWindowViewModel.Instance?.ShowPopUp(RaldaVio.Launcher.Models.PopUp.PopUpType.ALERT_MESSAGE, new RaldaVio.Launcher.Models.PopUp.AlertMessageArgs(main + "\n" + detail, AlertMessage.MessageLevelType.ERROR));
                // Unlike OnError, this stops the patch thread and frees the control, but it sets
                // ProcessType directly, so listeners receive no event for it.
                _checkUpdates?.Abort();
                ProcessType = PatchProcessType.NONE;
            }));
        }

        private void OnTaskStarted(string message)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                Debugger.Log("P.A.T.C.H. [" + DateTime.UtcNow.ToString() + "] TASK STARTED [" + message + "]");
            }));
        }

        private void OnTaskCompleted(string message)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                Debugger.Log("P.A.T.C.H. [" + DateTime.UtcNow.ToString() + "] TASK COMPLETED [" + message + "]");
                // Any one of these three messages ends the run; the outcome then depends on the
                // watcher.
                if (message.Contains("Patching process is now completed! Press LAUNCH button!")
                    || message.Contains("No remote patches available!")
                    || message.Contains("Installation completed!"))
                {
                    Debugger.Log("P.A.T.C.H. [" + DateTime.UtcNow.ToString() + "] END PATCHES [" + CurrentClient.ToString() + "] CLIENT]   ---------------------");
                    // For VR, a true IsAnyChanged gives NEED_TO_CHECK instead of COMPLETE; both
                    // free the control.
                    if (CurrentClient == ClientType.VR
                        && _fileWatcherHelper.IsAnyChanged)
                    {
                        PatchProgressValue(PatchProcessType.NEED_TO_CHECK, 0, "", 0, 100);
                    }
                    else
                    {
                        PatchProgressValue(PatchProcessType.COMPLETE, 0, "", 0, 100);
                    }
                }
            }));
        }

        private void OnInstallerTaskCompleted(string message)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                Debugger.Log("P.A.T.C.H. [" + DateTime.UtcNow.ToString() + "] INSTALLER TASK COMPLETED [" + message + "]");
            }));
        }

        private void OnDownloadProgress(long currentFileSize, long totalFileSize, int percentageCompleted)
        {
            // Runs on the caller's thread before marshalling. Speed is sampled at most once a
            // second as bytes gained over elapsed time: 1,000,000 bytes and then 3,500,000 bytes
            // 1.25 s later gives 2,000,000 bytes per second. Between samples the previous speed is
            // reused.
            if (_lastTime.AddSeconds(1) <= DateTime.UtcNow)
            {
                _downloadSpeed = (int)((currentFileSize - _lastSize) / (DateTime.UtcNow - _lastTime).TotalSeconds);
                _lastSize = currentFileSize;
                _lastTime = DateTime.UtcNow;
            }

            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                var percentageCompletedText = "0";
                // Pads single digits so the width stays the same: 7 gives " 7 %" and 42 gives "42
                // %".
                if (percentageCompleted < 10)
                {
                    percentageCompletedText = " " + percentageCompleted.ToString() + " %";
                }
                else
                {
                    percentageCompletedText = percentageCompleted.ToString() + " %";
                }
                // The title reads done size/total size, then speed/s, the percent, and DOWNLOADING
                // with the client name and PATCH FILE, joined by " | ".
                var title = ChangeFormat(currentFileSize, 2) + "/" + ChangeFormat(totalFileSize, 2) + " | " + ChangeFormat(_downloadSpeed, 2) + "/s | " + percentageCompletedText + " | DOWNLOADING " + CurrentClient.ToString() + " PATCH FILE";
                PatchProgressValue(PatchProcessType.DOWNLOADING_PATCH_FILES, percentageCompleted, title, 0, 100);
            }));
        }

        private string ChangeFormat(long value, int dec)
        {
            var valueStr = MHLab.PATCH.Utilities.Utility.FormatSizeBinary(value, dec);
            // Only the three unit names listed are rewritten, each gaining a leading space; any
            // other text from FormatSizeBinary passes through.
            valueStr = valueStr.Replace("MiB", " Mb").Replace("KiB", " Kb").Replace("GiB", " Gb");
            return valueStr;
        }

        private void OnDownloadCompleted()
        {

        }

        private void FatalExceptionObject(object exceptionObject)
        {
            Exception e = exceptionObject as Exception;
            if (e == null)
            {
                // Thrown objects that are not Exceptions are wrapped in a NotSupportedException
                // carrying their ToString text.
                e = new NotSupportedException("Unhandled exception doesn't derive from System.Exception: " + exceptionObject.ToString());
            }
            HandleException(e);
        }

        private void HandleException(Exception e)
        {
            // Routes into OnFatalError, so an unhandled exception anywhere in the app domain also
            // shows the alert and aborts any running patch thread.
            OnFatalError("An unhandled error occurred!", $"Please, restart your Launcher!", e);
        }
    }
}
