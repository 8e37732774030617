using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using RaldaVio.Backend.Login;
using RaldaVio.Core.Client;
using RaldaVio.Core.Config;
using RaldaVio.Core.Helpers;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.Client;
using RaldaVio.Launcher.Models.ClientControls.Run;
using RaldaVio.Launcher.Models.Pages;
using RaldaVio.Launcher.Models.Patch;
using RaldaVio.Launcher.Models.Patch.Install;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.ViewModels.Pages.Settings;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    public class RunViewModel : ViewModelBase
	{
        #region private Variables

        /// <summary>
        /// Set by the last constructed instance. The static ClearCacheOfClient and RepairClient act
        /// through it and do nothing while it is null.
        /// </summary>
        private static RunViewModel _instance;

        private LauncherStatusViewModel _launcherStatus;

        private SelectPathViewModel _selectedPath;

        private InstallControl _installerControl;
        private PatchControl _patchControl;
        private RunControl _runControl;

        private bool _isNeedInstall;
        private bool _isInstalling;

        private bool _isEnableRunClientButton;
        private bool _isBusy;

        private string _installingClient;
        private string _installBtnAlias;

        /// <summary>
        /// Statuses in which the launcher counts as busy. It is tested with
        /// CHECK_IS_LAUNCHER_BUSY.HasFlag(LauncherStatus), so each listed status must stay a
        /// separate bit of the flags enum.
        /// </summary>
        private const LauncherStatusType CHECK_IS_LAUNCHER_BUSY = LauncherStatusType.INSTALLING_CLIENT 
            | LauncherStatusType.PATCHING_CLIENT
            | LauncherStatusType.RUNNING_CLIENT
            | LauncherStatusType.CLIENT_IS_RUN;
        private const LauncherStatusType CHECK_IS_CAN_CHECKING = LauncherStatusType.CLIENT_IS_RUN
            | LauncherStatusType.READY_TO_LOG_IN
            | LauncherStatusType.READY_TO_LAUNCH;

        /// <summary>
        /// Filled only by RemoteConfigLoaded; until then GetClient returns null for every type.
        /// </summary>
        private static Dictionary<ClientType, ClientInfo> _clientsInfo;

        #endregion

        #region Constructor

        public RunViewModel()
		{
			MainWindowViewModel.OnFinishLoadingAnimation += FinishLoadingAnimation;

            _instance = this;

			_launcherStatus = MainWindowViewModel.Instance.LauncherStatus;

            _selectedPath = MainWindowViewModel.Instance.SelectInstallPathPopUp;
            _selectedPath.OnPathSelected += SelectPathForInstall;

            _patchControl = new PatchControl(this);
            _patchControl.OnPatchProgress += PatchProgressChanged;

			_installerControl = new InstallControl();
            _installerControl.OnInstallProgress += InstallProgressChanged;

            _runControl = new RunControl();
            _runControl.OnRunProcessChanged += RunProcessChanged;
			
			// When no client needs installing, InstallBtnAlias stays null.
			IsNeedInstall = IsNeedInstallAnyClient;
            if (IsNeedInstallBothClients)
            {
                InstallBtnAlias = "INSTALL CLIENTS";
            }
            else
            {
                if (IsNeedInstallClient(ClientType.VR))
                {
                    InstallBtnAlias = "INSTALL VR CLIENT";
                }
                else if (IsNeedInstallClient(ClientType.PC))
                {
                    InstallBtnAlias = "INSTALL PC CLIENT";
                }
            }
        }

        #endregion

        #region public Variables

        public bool IsNeedInstall
        {
            get => _isNeedInstall;
            set
            {
                if (_isNeedInstall == value)
                    return;

                // The run commands are raised too, so bindings re-read them when the install need
                // changes.
                _isNeedInstall = value;
                OnPropertyChanged("RunPCClient");
                OnPropertyChanged("RunVRClientWithVRMode");
                OnPropertyChanged("RunVRClientWith2DMode");
                OnPropertyChanged("IsNeedInstall");
            }
        }

        public bool IsInstalling
        {
            get => _isInstalling;
            set
            {
                if (_isInstalling == value)
                    return;

                _isInstalling = value;
                OnPropertyChanged("IsInstalling");
            }
        }

		public bool IsEnableRunClientButton
        {
			get => _isEnableRunClientButton;
			set
            {
				if (_isEnableRunClientButton == value)
					return;

				_isEnableRunClientButton = value;
				OnPropertyChanged("IsEnableRunClientButton");
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public string InstallingClient
        {
            get => _installingClient;
            set
            {
                if (string.Equals(_installingClient, value, StringComparison.Ordinal))
                    return;

                _installingClient = value;
				OnPropertyChanged("InstallingClient");
            }
        }

        public string InstallBtnAlias
        {
            get => _installBtnAlias;
            set
            {
                if (string.Equals(_installBtnAlias, value, StringComparison.Ordinal))
                    return;

                _installBtnAlias = value;
                OnPropertyChanged("InstallBtnAlias");
            }
        }

        #endregion

        #region private Properties

        private bool IsNeedInstallBothClients => IsNeedInstallClient(ClientType.VR) && IsNeedInstallClient(ClientType.PC);

        private bool IsNeedInstallAnyClient
        {
            get
            {
                // The test launcher never reports a needed install, so IsNeedInstall stays false
                // there.
                if (SettingsHelper.IsTestLauncher)
                    return false;

                return IsNeedInstallClient(ClientType.VR) || IsNeedInstallClient(ClientType.PC);
            }
        }

        private LauncherStatusType LauncherStatus
        {
            // The status is derived, not stored. Priority is run control, then installer, then
            // patch, then sign-in. While the run control waits (WAIT_RUN or WAIT_PATCH) it reports
            // PATCHING_CLIENT; other run process types fall through to the checks below.
            get
            {
                if (_runControl.IsWorking)
                {
                    switch (_runControl.ProcessType)
                    {
                        case RunProcessType.WAIT_RUN:
                        case RunProcessType.WAIT_PATCH:
                            return LauncherStatusType.PATCHING_CLIENT;
                        case RunProcessType.IS_RUNNIG:
                            return LauncherStatusType.CLIENT_IS_RUN;
                    }
                }

                if (_installerControl.IsWorking)
                    return LauncherStatusType.INSTALLING_CLIENT;

                if (_patchControl.IsWorking)
                    return LauncherStatusType.PATCHING_CLIENT;

                if (!IsUserLoggedIn())
				    return LauncherStatusType.READY_TO_LOG_IN;

				return LauncherStatusType.READY_TO_LAUNCH;
			}
        }

        #endregion

        #region public ICommands

		/// <summary>
		/// Each read creates a new command object.
		/// </summary>
		public ICommand PageLoaded => new RelayCommand(res =>
        {
            IsEnableRunClientButton = IsUserLoggedIn();
        });

		public ICommand InstallClients => new RelayCommand(res =>
		{
            if (!IsUserLoggedIn(true))
                return;

            if (IsNeedInstallBothClients)
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.SELECT_PATH_FOR_INSTALL);
            }
            else
            {
                // VR is installed first; PC is tried only when VR needs no install. When both are
                // missing, the path pop-up is shown and installation continues from
                // SelectPathForInstall.
                if (StartInstallClient(ClientType.VR))
                    return;

                StartInstallClient(ClientType.PC);
            }
        });

        public ICommand RunPCClient => new RelayCommand(res =>
        {
            StartRunClient(ClientType.PC);
        });

        public ICommand RunVRClientWithVRMode => new RelayCommand(res =>
		{
            StartRunClient(ClientType.VR);
		});

		public ICommand RunVRClientWith2DMode => new RelayCommand(res =>
        {
            StartRunClient(ClientType.VR, LaunchModeType.MODE_2D);
        });

		public static void ClearCacheOfClient(ClientType clientType)
        {
            if (_instance == null)
                return;

            if (!_instance.IsCanChangeClient(clientType))
                return;

            ClientInfo client = GetClient(clientType);
            if (client == null)
                return;

            // A missing or empty cache folder is reported instead of cleared.
            if (!client.IsCacheDirExist || client.IsCacheEmpty)
            {
                _instance?.ShowAlertMessage("Cache is empty!");
                return;
            }

            GetClient(clientType)?.ClearCacheFolder();
        }

        public static void RepairClient(ClientType clientType)
        {
            if (SettingsHelper.IsTestLauncher)
            {
                _instance?.ShowAlertMessage("Can`t repair Client!\nThis is launcher for testing!", MessageLevelType.ERROR);
                return;
            }

            if (_instance == null)
                return;

            if (!_instance.IsCanChangeClient(clientType))
                return;

            // Any patch is stopped before the client folder is prepared. StartInstallClient then
            // installs only if the client reports that it needs an install.
            _instance?._patchControl?.Abort(false);

            GetClient(clientType)?.PrepareClientDir();
            _instance?.StartInstallClient(clientType);
        }

        /// <summary>
        /// Returns null before the remote config is loaded and for any type not in the map.
        /// </summary>
        public static ClientInfo GetClient(ClientType clientType)
        {
            if (_clientsInfo == null || !_clientsInfo.ContainsKey(clientType))
                return null;

            return _clientsInfo[clientType];
        }

        #endregion

        #region public voids

        public void CloseRunningClient()
        {
            _runControl?.CloseClient(false);
        }

        public bool IsClientRunning(ClientType clientType = ClientType.NONE)
        {
            if (_runControl == null) 
                return false;

            return _runControl.IsRunClient(clientType);
        }

        #endregion

        #region private voids

        private bool StartInstallClient(ClientType clientType = ClientType.VR)
        {
            // Only one install runs at a time; a second request returns false so callers can try
            // another client.
            if (LauncherStatus == LauncherStatusType.INSTALLING_CLIENT)
                return false;

            if (!IsNeedInstallClient(clientType))
                return false;

            _installerControl?.TryInstall(GetClient(clientType));
            IsInstalling = true;
            // For example, "VR client is installing…".
            InstallingClient = $"{clientType.ToString()} client is installing…";

            return true;
        }

        private void StartCheckClients(ClientType clientType = ClientType.VR, bool isAutoUpdate = false)
        {
            // The non-short-circuit '&' still gives a plain AND. Only automatic checks are skipped
            // when auto-update is off; a manual call (isAutoUpdate false) always gets past this
            // line.
            if (!StorageDataHelper.AutoUpdateClients & isAutoUpdate)
                return;

            // HasFlag is true when every bit of LauncherStatus is in the mask, so a check starts
            // only while the status is CLIENT_IS_RUN, READY_TO_LOG_IN or READY_TO_LAUNCH, never
            // during an install, patch or pending launch. This holds only while each status is a
            // single distinct bit.
            if (!CHECK_IS_CAN_CHECKING.HasFlag(LauncherStatus))
                return;

            if (IsNeedInstall)
                return;

            _patchControl?.StartPatchClient(GetClient(clientType));
        }

        private void StartRunClient(ClientType clientType = ClientType.VR, LaunchModeType launchMode = LaunchModeType.STANDART)
        {
            // Running requires sign-in as the given type, not just any signed-in user.
            if (!IsSignInAs(SignInType.DORRANIX_USER))
                return;

            if (!IsCanRunClient(clientType))
                return;

            // The check is started before the run on purpose. If a patch is now working, the run
            // control waits in WAIT_PATCH and the client is launched from the patch COMPLETE
            // handler; otherwise RunProcessChanged launches it at once.
            StartCheckClients(clientType);
            _runControl?.RunClient(GetClient(clientType), launchMode);
        }

        private bool IsCanRunClient(ClientType clientType)
        {
            // The test launcher skips the busy check; it only refuses a client that still needs
            // installing.
            if (SettingsHelper.IsTestLauncher)
            {
                if (IsNeedInstallClient(clientType))
                {
                    ShowAlertMessage("Please, install the Client first!", MessageLevelType.ERROR);
                    return false;
                }

                return true;
            }

            if (!CHECK_IS_LAUNCHER_BUSY.HasFlag(LauncherStatus))
                return true;

            // Builds the reason for the "Wait while …" alert. CLIENT_IS_RUN returns early with its
            // own message.
            string alias = string.Empty;
            switch (LauncherStatus)
            {
                case LauncherStatusType.INSTALLING_CLIENT:
                    switch (_installerControl.ProcessType)
                    {
                        case InstallProcessType.DOWNLOADING:
                            alias = $"downloading {_installerControl?.CurrentClient.ToString()}";
                            break;
                        case InstallProcessType.EXTRACTING:
                            alias = $"unpacking {_installerControl?.CurrentClient.ToString()}";
                            break;
                        default:
                            alias = $"installing {_installerControl?.CurrentClient.ToString()}";
                            break;
                    }
                    break;
                case LauncherStatusType.PATCHING_CLIENT:
                    switch (_patchControl.ProcessType)
                    {
                        case PatchProcessType.CHECKING:
                            alias = $"checking {_patchControl?.CurrentClient.ToString()}";
                            break;
                        default:
                            alias = $"patching {_patchControl?.CurrentClient.ToString()}";
                            break;
                    }
                    break;
                case LauncherStatusType.RUNNING_CLIENT:
                    alias = $"launching {_runControl.CurrentClient.ToString()}";
                    break;
                case LauncherStatusType.CLIENT_IS_RUN:
                    ShowAlertMessage($"Please, close the {_runControl.CurrentClient.ToString()} Client first!");
                    return false;
            }

            ShowAlertMessage($"Wait while {alias} Client!");
            return false;
        }

        private bool IsCanChangeClient(ClientType clientType)
        {
            if (!IsUserLoggedIn(true))
                return false;

            if (IsNeedInstallClient(clientType))
            {
                ShowAlertMessage("Please, install the Client first!", MessageLevelType.ERROR);
                return false;
            }

            return IsCanRunClient(clientType);
        }

        private bool IsSignInAs(SignInType signInType)
        {
            if (!UserConfig.Instance.UserSignInAs(signInType))
            {
                ShowAlertMessage("Please Sign In as Dorranix User!");
                return false;
            }

            return true;
        }

        private bool IsNeedInstallClient(ClientType clientType)
        {
            // Before the remote config is loaded there is no ClientInfo, so the need is judged
            // from disk. An empty client folder always needs an install. Outside the test
            // launcher, a missing "version" file in it also does.
            ClientInfo clientInfo = GetClient(clientType);
            if (clientInfo == null)
            {
                string clientDir = $"{StorageDataHelper.ClientsFolder}{Path.DirectorySeparatorChar}{ClientTypeHelper.GetClientFolderAlias(clientType)}";
                if (DirectoryHelper.IsEmptyDir(clientDir))
                    return true;

                if (!SettingsHelper.IsTestLauncher)
                {
                    string versionFile = $"{clientDir}{Path.DirectorySeparatorChar}version";
                    if (!File.Exists(versionFile))
                        return true;
                }

                return false;
            }

            return clientInfo.IsNeedInstallClient;
        }

        #endregion

        #region Events

        private void InstallProgressChanged(InstallProgressValue progress)
        {
            switch (progress.ProcessType)
            {
                case InstallProcessType.DOWNLOADING:
                case InstallProcessType.EXTRACTING:
                    _launcherStatus.SetProgressValue(progress.Progress);
                    _launcherStatus.SetTitle(progress.Title);
                    break;
                case InstallProcessType.SET_MIN_MAX:
                    _launcherStatus.SetMinMax(progress.Min, progress.Max);
                    _launcherStatus.SetTitle(progress.Title);
                    _launcherStatus.SetProgressValue(progress.Progress);
                    break;
                case InstallProcessType.COMPLETE:
                    // The Options page's rows show the installed client's size and version.
                    MainWindowViewModel.Instance?.PagesContainer?.GetViewModelOfPage<SettingsViewModel>(PageType.OPTIONS)?.PageLoaded.Execute(null);
                    // Re-read the need after each install. If nothing is left, leave installing
                    // mode. Otherwise install the next client that needs it, VR before PC.
                    IsNeedInstall = IsNeedInstallAnyClient;
                    if (!IsNeedInstall)
                    {
                        IsInstalling = false;
                        _launcherStatus?.UpdateStatus(LauncherStatus, "");

                        return;
                    }

                    if (StartInstallClient())
                        return;
                        
                    StartInstallClient(ClientType.PC);
                    break;

            }
        }

        private void PatchProgressChanged(PatchProgressValue progress)
        {
            switch (progress.ProcessType)
            {
                case PatchProcessType.DOWNLOADING_PATCH_FILES:
                    _launcherStatus?.SetProgressValue(progress.Progress);
                    _launcherStatus?.SetTitle(progress.Title);
                    break;
                case PatchProcessType.CHECKING:
                case PatchProcessType.PATCHING:
                    _launcherStatus?.SetTitle(progress.Title);
                    break;
                case PatchProcessType.NEED_TO_INSTALL:
                    StartInstallClient(progress.Client);
                    break;
                case PatchProcessType.NEED_TO_CHECK:
                    // Started directly: a run waiting for this patch keeps the status PATCHING_CLIENT,
                    // which StartCheckClients refuses.
                    _patchControl?.StartPatchClient(GetClient(progress.Client));
                    break;
                case PatchProcessType.SET_MIN_MAX:
                    _launcherStatus?.SetMinMax(progress.Min, progress.Max);
                    break;
                case PatchProcessType.UPDATE_PROGRESS:
                    _launcherStatus?.IncreaseValue(1);
                    break;
                case PatchProcessType.COMPLETE:
                    // A run waiting for this patch is launched now. Otherwise a finished VR check
                    // chains into a PC check, and only the end of the PC check resets the status,
                    // so automatic checks cover both clients, VR first.
                    if (_runControl.ProcessType == RunProcessType.WAIT_PATCH)
                    {
                        _runControl?.RunCurrentClient();
                        _launcherStatus?.UpdateStatus(LauncherStatus, _runControl?.CurrentClient.ToString());
                    }
                    else
                    {
                        if (progress.Client == ClientType.VR)
                        {
                            StartCheckClients(ClientType.PC);
                        }
                        else
                        {
                            _launcherStatus?.UpdateStatus(LauncherStatus, "");
                        }
                    }
                    break;
            }
        }

        private void RunProcessChanged(RunProcessType runProcess)
        {
            // Launch at once only if no patch is working; otherwise the patch COMPLETE handler
            // launches the waiting client.
            if (runProcess == RunProcessType.WAIT_PATCH)
            {
                if (!_patchControl.IsWorking)
                {
                    _runControl?.RunCurrentClient();
                    _launcherStatus?.UpdateStatus(LauncherStatus, _runControl?.CurrentClient.ToString());
                }
            }

            if (runProcess == RunProcessType.CLOSE)
            {
                _launcherStatus?.UpdateStatus(LauncherStatus, "");
            }
        }

        public override void CloseLauncher()
        {
            // Every control is stopped with true here, while repair, sign-out and
            // CloseRunningClient pass false.
            _installerControl?.Abort(true);
            _patchControl?.Abort(true);
            _runControl?.CloseClient(true);
        }

        public override void UserLogIn()
        {
            IsEnableRunClientButton = true;
            if (IsNeedInstall)
            {
                _launcherStatus?.UpdateStatus(LauncherStatusType.READY_TO_INSTALL, "");
            }
            else
            {
                if (!CHECK_IS_LAUNCHER_BUSY.HasFlag(LauncherStatus))
                {
                    _launcherStatus?.UpdateStatus(LauncherStatusType.READY_TO_LAUNCH, "");
                }
            }

            // Called without isAutoUpdate, so this check runs whatever the auto-update setting is.
            StartCheckClients();
        }

        public override void UserLogOut()
        {
            IsEnableRunClientButton = false;

            // On sign-out an install keeps going and the status is left as is. A pending run is
            // stopped. Only a patch in its CHECKING stage is aborted; a real patch keeps running
            // and the status is not reset. A running or launching client is closed.
            if (CHECK_IS_LAUNCHER_BUSY.HasFlag(LauncherStatus))
            {
                switch (LauncherStatus)
                {
                    case LauncherStatusType.INSTALLING_CLIENT:
                        return;
                    case LauncherStatusType.PATCHING_CLIENT:
                        if (_runControl.IsWorking)
                        {
                            _runControl.StopRunClient();
                        }
                        if (_patchControl.IsWorking && _patchControl.ProcessType == PatchProcessType.CHECKING)
                        {
                            _patchControl.Abort(false);
                            break;
                        }
                        return;
                    case LauncherStatusType.RUNNING_CLIENT:
                    case LauncherStatusType.CLIENT_IS_RUN:
                        _runControl.CloseClient(false);
                        break;
                }
            }

            _launcherStatus?.UpdateStatus(LauncherStatus, "");
        }

        private void FinishLoadingAnimation()
        {
            // With remember-me set, no check starts here; UserLogIn starts one.
            if (StorageDataHelper.IsRememberMe)
                return;

            StartCheckClients(ClientType.VR, true);
		}

		public override void RemoteConfigLoaded()
        {
            LauncherConfig launcherCfg = App.Config?.Launcher;
            if (launcherCfg == null)
                return;

            // Each load replaces the whole map with fresh ClientInfo objects for enum values 1 and
            // 2.
            _clientsInfo = new Dictionary<ClientType, ClientInfo>();
            for (int i = 1; i < 3; i++)
            {
                ClientType clientType = (ClientType)i;
                _clientsInfo.Add(clientType, new ClientInfo(clientType, launcherCfg.GetConfig(clientType), launcherCfg.FTPBase));
            }
        }

		private void SelectPathForInstall(string path)
        {
            // The chosen path is not used here. Only VR is started; PC follows from the install
            // COMPLETE handler.
            StartInstallClient();
        }

        private void ShowAlertMessage(string message, MessageLevelType messageLevel = MessageLevelType.EXCEPTION)
        {
            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs(message, messageLevel));
        }

        private bool IsUserLoggedIn(bool showAlert = false)
        {
            if (UserConfig.IsUserLoggedIn)
                return true;

            if (showAlert)
            {
                // The alert goes through the static instance, so it appears on the last
                // constructed view model.
                _instance?.ShowAlertMessage("Please Sign In as Dorranix user!");
            }

            return false;
        }

        #endregion
    }
}
