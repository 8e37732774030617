/*
 * Drives one client launch at a time through a small state machine on ProcessType, where every
 * assignment raises OnRunProcessChanged. RunClient records the client and launch mode and prepares
 * the signal file. The PC client then moves straight to WAIT_PATCH; the VR client first refreshes
 * login and achievements and reaches WAIT_PATCH once both requests finish. RunCurrentClient starts
 * the executable and hides the launcher to the tray. On exit, either the VR client is started
 * because the PC client wrote its signal file, or the user is logged in again to refresh the
 * profile.
 */
using MHLab.PATCH.Settings;
using MHLab.PATCH.Utilities;
using RaldaVio.Backend.Achievements;
using RaldaVio.Core.Client;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Models.ClientControls.Run;
using RaldaVio.Launcher.Models.LogIn;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels;
using RaldaVio.Launcher.ViewModels.Pages;
using RaldaVio.Launcher.ViewModels.Pages.Profile;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Debugger = RaldaVio.Core.Logger.Debugger;

namespace RaldaVio.Launcher.Models.Client
{
    public class RunControl
    {
        /// <summary>
        /// Raised synchronously on each ProcessType assignment, even when the value is unchanged.
        /// It can fire on background threads, such as from the process exit handler.
        /// </summary>
        public Action<RunProcessType> OnRunProcessChanged;
        #region Fields

        private Process _gameProcess;
        private ClientInfo _currentClientInfo;
        private FileSystemWatcher _fileWatcher;
        /// <summary>
        /// Set when the PC signal file changed and the PC client was closed for that reason. The
        /// exit handler then starts the VR client instead of the normal re-login, and clears this
        /// flag.
        /// </summary>
        private bool _runFromPCClient;
        private RunProcessType _processType;

        /// <summary>
        /// Achievements fetched before a VR launch and passed into the game arguments. This is null
        /// after a failed fetch.
        /// </summary>
        private AchievementsDTO _userAchievementsDTO;

        private CustomWebRequest _logInAsUserRequest;
        private CustomWebRequest _getUserAchievementsRequest;


        #endregion

        #region Properties 

        public LaunchModeType CurrentLaunchMode
        {
            get;
            private set;
        }

        /// <summary>
        /// The constructor writes the backing field directly, so no event fires for the initial
        /// NONE.
        /// </summary>
        public RunProcessType ProcessType
        {
            get
            {
                return _processType;
            }
            set
            {
                _processType = value;
                OnRunProcessChanged?.Invoke(_processType);
            }
        }

        public ClientType CurrentClient
        {
            get
            {
                if(_currentClientInfo == null)
                {
                    return ClientType.NONE;
                }

                return _currentClientInfo.Type;
            }
        }

        public bool IsWorking => ProcessType != RunProcessType.NONE;

        #endregion

        #region Constructor

        public RunControl()
        {
            _runFromPCClient = false;
            CurrentLaunchMode = LaunchModeType.STANDART;
            _processType = RunProcessType.NONE;
            _logInAsUserRequest = new CustomWebRequest();
            _getUserAchievementsRequest = new CustomWebRequest();
        }

        #endregion

        #region Check

        public bool IsRunClient(ClientType clientType)
        {
            return CurrentClient.Equals(clientType);
        }

        #endregion
        #region Run

        /// <summary>
        /// For VR, SetFileWatcher only deletes a leftover PC signal file, and the state stays
        /// UPDATE_USER_INFO until both user requests answer. Types other than VR and PC leave
        /// ProcessType unchanged.
        /// </summary>
        public void RunClient(ClientInfo clientInfo, LaunchModeType launchMode = LaunchModeType.STANDART)
        {
            _currentClientInfo = clientInfo;
            CurrentLaunchMode = launchMode;

            SetFileWatcher();

            switch (clientInfo.Type)
            {
                case ClientType.VR:
                    {
                        StartUpdateUserInfo();
                        break;
                    }
                case ClientType.PC:
                    {
                        ProcessType = RunProcessType.WAIT_PATCH;
                        break;
                    }
            }
        }

        /// <summary>
        /// EnableRaisingEvents must be set for Exited to fire. The previous Process object is
        /// disposed before it is replaced. Arguments are built at start time, so they include the
        /// achievements fetched beforehand.
        /// </summary>
        public void RunCurrentClient()
        {
            if (_currentClientInfo == null)
            {
                Debugger.Log("Can`t run client! Current client info is empty.");
                return;
            }

            ProcessType = RunProcessType.IS_RUNNIG;
           
            _gameProcess?.Dispose();
            _gameProcess = new Process();
            _gameProcess.EnableRaisingEvents = true;
            _gameProcess.Exited += GameProcess_Exited;
            
            _gameProcess.StartInfo = new ProcessStartInfo(_currentClientInfo.ExeFile, GetArguments());
            _gameProcess?.Start();
            App.SetToTray();

            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("Game was launch!", AlertMessage.MessageLevelType.SUCCESS));
        }

        /// <summary>
        /// Resets the state and calls Dispatch on both user requests. A running game process is
        /// left alone.
        /// </summary>
        public void StopRunClient()
        {
            ProcessType = RunProcessType.NONE;

            _getUserAchievementsRequest?.Dispatch();
            _logInAsUserRequest?.Dispatch();
        }

        /// <summary>
        /// clearEvents unsubscribes the exit handler before the kill, so the relaunch or re-login
        /// in GameProcess_Exited is skipped. Without it, the kill leads into that handler just as a
        /// normal exit does.
        /// </summary>
        public void CloseClient(bool clearEvents = false)
        {
            ProcessType = RunProcessType.NONE;
            if (_gameProcess == null)
            {
                return;
            }

            if (clearEvents)
            {
                _gameProcess.Exited -= GameProcess_Exited;
            }

            _gameProcess?.Kill();
        }

        #endregion

        /// <summary>
        /// Disposes any earlier watcher first, so at most one is active. For VR, a leftover PC
        /// signal file is deleted and no watcher is set. For other types the signal file is created
        /// empty. If that write throws, for example on the empty path returned for an unknown type,
        /// no watcher is set.
        /// </summary>
        private void SetFileWatcher()
        {
            if (_fileWatcher != null)
            {
                _fileWatcher.Dispose();
                _fileWatcher = null;
            }

            if (CurrentClient == ClientType.VR)
            {
                if (File.Exists(_currentClientInfo.GetFSWFilePath(ClientType.PC)))
                {
                    File.Delete(_currentClientInfo.GetFSWFilePath(ClientType.PC));
                }
                return;
            }

            var filePath = _currentClientInfo.GetFSWFilePath();
            try
            {
                File.WriteAllText(filePath, string.Empty);
            }
            catch (Exception)
            {
                return;
            }
            _fileWatcher = new FileSystemWatcher();
            _fileWatcher.Path = _currentClientInfo.GameDir;
            _fileWatcher.NotifyFilter = NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
            _fileWatcher.Filter = ClientInfo.PC_FSW_FILE_NAME;
            _fileWatcher.EnableRaisingEvents = true;

            // Runs on a background thread. CloseClient kills the PC process, and its exit handler
            // then reads the file.
            _fileWatcher.Changed += new FileSystemEventHandler((object sender, FileSystemEventArgs e) =>
            {
                // One write raises several events: only the first one closes the client.
                if (!e.Name.Equals(ClientInfo.PC_FSW_FILE_NAME) || _runFromPCClient)
                {
                    return;
                }

                _runFromPCClient = true;
                CloseClient();
            });
        }

        #region Update User Info

        /// <summary>
        /// Re-entry while an update is already running is ignored. The login and achievements
        /// requests run side by side. Each completion advances to WAIT_PATCH only if the other
        /// request is no longer sending, so whichever finishes last moves the state on.
        /// </summary>
        private void StartUpdateUserInfo()
        {
            if (ProcessType == RunProcessType.UPDATE_USER_INFO)
            {
                return;
            }
            ProcessType = RunProcessType.UPDATE_USER_INFO;

            _logInAsUserRequest = LogInControl.TryLogIn(null, (res) =>
            {
                if (!_getUserAchievementsRequest.IsSending)
                {
                    ProcessType = RunProcessType.WAIT_PATCH;
                }
            }, false, false, false);

            List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
            headers.Add(new KeyValuePair<string, string>("Authorization", UserConfig.Token));

            _getUserAchievementsRequest.CreateRequest(RequestUrlType.GET_USER_ACHIEVEMENTS, WebRequestType.GET,
                null, headers, null, UpdateUserAchievementsResponse);
        }

        /// <summary>
        /// An error clears the achievements so the game gets none. Any other status keeps the
        /// previous value.
        /// </summary>
        private void UpdateUserAchievementsResponse(RequestState requestStatus)
        {
            switch (requestStatus.Status)
            {
                case ResponseStatus.SUCCESS:
                    _userAchievementsDTO = requestStatus.GetSuccessObj<AchievementsDTO>();
                    break;
                case ResponseStatus.ERROR:
                    _userAchievementsDTO = null;
                    Debugger.Log($"Can`t get User Achievements : {requestStatus.Error.GetLogMessage()}");
                    break;
            }

            if (!_logInAsUserRequest.IsSending)
            {
                ProcessType = RunProcessType.WAIT_PATCH;
            }
        }
        #endregion

        private string GetArguments()
        {
            // The VR config goes into the arguments only when the current client is VR.
            var vrClientConfig = CurrentClient == ClientType.VR ? App.Config.VRConfig : null;
            var arguments = ArgumentsHelper.GetArguments(App.Config.GetArgumentsPass,
            App.Config.GetArgumentsSeed, UserConfig.GetSignInType, CurrentLaunchMode, _userAchievementsDTO, UserConfig.Instance.GetUserInfo,
            App.Config.API, vrClientConfig);

            Debugger.Log($"UDC : [{arguments}]");
            return arguments;
        }

        /// <summary>
        /// Sets CLOSE and then NONE, so listeners see both transitions. Process.Exited arrives on a
        /// thread-pool thread, which is why the tray and UI work goes through Dispatcher.Invoke.
        /// </summary>
        private void GameProcess_Exited(object sender, EventArgs e)
        {
            ProcessType = RunProcessType.CLOSE;
            ProcessType = RunProcessType.NONE;
            
            Application.Current.Dispatcher.Invoke(() =>
            {
                App.GetFromTray();
                Debugger.Log($"[{CurrentClient.ToString()}] client was closed!!");
            });

            if (_runFromPCClient)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // A "1" anywhere in the PC signal file selects public-test mode for the VR
                    // client; any other content selects the standard mode.
                    if (File.ReadAllText(_currentClientInfo.GetFSWFilePath(ClientType.PC)).Contains("1"))
                    {
                        RunClient(RunViewModel.GetClient(ClientType.VR), LaunchModeType.PUBLIC_TEST);
                    }
                    else
                    {
                        RunClient(RunViewModel.GetClient(ClientType.VR), LaunchModeType.STANDART);
                    }
                });

                // Returns before the Process object is disposed. RunCurrentClient disposes it when
                // the next launch starts.
                _runFromPCClient = false;
                return;
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    LogInControl.TryLogIn(null, (res) =>
                    {
                        ProfileInfoViewModel.Instance.UpdateUserPosInVR();
                    }, false, false, false);
                });
            }

            _gameProcess?.Dispose();
            _gameProcess = null;
        }
    }
}
