/*
 * Drives the launcher's main window. It owns the popup view models and the pages container,
 * exposes the window commands and publishes itself through the static Instance. Init starts three
 * five-second DispatcherTimers. One retries the startup checks (internet, then remote config)
 * until they pass, then hides the loader and fires OnFinishLoadingAnimation; one refreshes the
 * clock text; one pings the config's master client IP and colours the result. The login and logout
 * overrides switch the account buttons, the avatar preview and the main page's account sub-page,
 * and popups are reached by PopUpType through GetPopUp, which ShowPopUp uses.
 */
namespace RaldaVio.Launcher.ViewModels
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows.Media.Imaging;
    using System.Windows.Input;
    using System.Threading;
    using System.Windows.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using RaldaVio.Backend.Launcher.Events;
    using RaldaVio.Backend.Avatar;
    using RaldaVio.Backend.Login;
    using RaldaVio.Launcher.Models;
    using RaldaVio.Launcher.Models.Pages;
    using RaldaVio.Launcher.Models.PopUp;
    using RaldaVio.Launcher.Models.MainPage.Account;
    using RaldaVio.Launcher.Models.UpdateApp;
    using RaldaVio.Launcher.Models.Avatar;
    using RaldaVio.Launcher.Models.User;
    using RaldaVio.Launcher.ViewModels.Pages;
    using RaldaVio.Launcher.ViewModels.PopUp;
    using Newtonsoft.Json;
    using RaldaVio.Core.Helpers;
    using RaldaVio.Core.Logger;

    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned in the constructor, so it refers to the most recently built instance.
        /// </summary>
        public static MainWindowViewModel                 Instance;
        /// <summary>
        /// Invoked when FinishLoadingAnimation has passed both the internet check and the config
        /// check.
        /// </summary>
        public static Action                              OnFinishLoadingAnimation;
        private bool                                      _isEnableManageAcc;
        private bool                                      _isEnableCreateAcc;
        private bool                                      _isLoaderEnabled;
        private RadioButton                               _selectedPageButton;
        private string                                    _timeNow;
        private string                                    _ping;
        private string                                    _launcherVersion;
        private Color                                     _pingForeground;
        /// <summary>
        /// Lets only one ping be in flight. It is cleared before sending and set again by the reply
        /// callback, or by any path in CalculatePing that sends nothing.
        /// </summary>
        private bool                                      _canGetPing;
        private bool                                      _isConfigLoaded;
        private string                                    _onlineCounter;
        private bool                                      _isLoadedAvatarPreview;
        private BitmapImage                               _avatarPreview;
        private PagesContainerViewModel                   _pagesContainer;
        private LauncherStatusViewModel                   _launcherStatus;
        private PatchNotesViewModel                       _patchNotesPopUp;
        private ImportProfileImageViewModel               _importProfileImagePopUp;
        private MainPopUpViewModel                        _mainPopUp;
        private AlertMessageViewModel                     _alertPopUp;
        private TermsAndConditionsViewModel               _termsAndConditionsPopUp;
        private SelectPathViewModel                       _selectInstallPathPopUp;

        public MainWindowViewModel()
        {
            // Refreshes the shown version whenever the app updater reports an update.
            UpdateAppControl.OnUpdatedApp                 += () =>
            {
                LauncherVersion                            = App.GetAliasOfLauncherVersion();
            };

            Instance                                       = this;
            IsEnableCreateAcc                              = true;
            IsEnableManageAcc                              = false;
            // The loader starts on. IsLoadedAvatarPreview starts true because it gates new avatar
            // loads, where false means a load is in progress.
            IsLoaderEnabled                                = true;
            IsLoadedAvatarPreview                          = true;
            _isConfigLoaded                                = false;
            // FinishLoadingAnimation uses MainPopUp, so the popups are created before Init starts
            // the startup timer.
            PatchNotesPopUp                                = new PatchNotesViewModel();
            SelectInstallPathPopUp                         = new SelectPathViewModel();
            ImportProfileImagePopUp                        = new ImportProfileImageViewModel();
            TermsAndConditionsPopUp                        = new TermsAndConditionsViewModel();
            AlertPopUp                                     = new AlertMessageViewModel();
            MainPopUp                                      = new MainPopUpViewModel();
            LauncherStatus                                 = new LauncherStatusViewModel();
            LauncherVersion                                = App.GetAliasOfLauncherVersion();
            PagesContainer                                 = new PagesContainerViewModel();
            Init();
        }

        public PageType CurrentPageType
        {
            // Falls back to MAIN while no pages container exists; otherwise the container holds
            // the page type.
            get => PagesContainer == null ? PageType.MAIN : PagesContainer.CurrentPageType;
            set
            {
                if (CurrentPageType == value) return;
                if ( PagesContainer != null )
                    PagesContainer.CurrentPageType = value;
                // Each command getter returns a new RelayCommand on every read, so raising
                // SwitchMainPage makes bindings fetch a fresh command.
                OnPropertyChanged(nameof(SwitchMainPage));
                OnPropertyChanged();
            }
        }
        public bool   IsEnableManageAcc
        {
            get { return _isEnableManageAcc; }
            set
            {
                if (_isEnableManageAcc == value) return;
                _isEnableManageAcc = value;
                OnPropertyChanged();
            }
        }  // for user panel btn on/off
        public bool   IsEnableCreateAcc
        {
            get { return _isEnableCreateAcc; }
            set
            {
                if (_isEnableCreateAcc == value) return;
                _isEnableCreateAcc = value;
                OnPropertyChanged();
            }
        }  // for user panel btn on/off
        public bool   IsLoaderEnabled
        {
            get { return _isLoaderEnabled; }
            set
            {
                if (_isLoaderEnabled == value) return;
                _isLoaderEnabled = value;
                OnPropertyChanged();
            }
        }     // for init / verify animation
        /// <summary>
        /// Remembers the last page RadioButton clicked so that ResetMenu can uncheck it.
        /// </summary>
        private RadioButton _currentPageButton
        {
            get { return _selectedPageButton; }
            set
            {
                if (object.Equals(_selectedPageButton, value)) return;
                _selectedPageButton = value;
                OnPropertyChanged(nameof(SwitchMainPage));
                OnPropertyChanged();
            }
        }    // used to toggle sides panel

        public string TimeNow
        {
            get { return _timeNow; }
            set
            {
                if (string.Equals(_timeNow, value, StringComparison.Ordinal)) return;
                _timeNow = value;
                OnPropertyChanged();
            }
        }
        public string PingValue
        {
            get { return _ping; }
            set
            {
                if (string.Equals(_ping, value, StringComparison.Ordinal)) return;
                _ping = value;
                OnPropertyChanged();
            }
        }
        public string LauncherVersion
        {
            get { return _launcherVersion; }
            set
            {
                if (string.Equals(_launcherVersion, value, StringComparison.Ordinal)) return;
                _launcherVersion = value;
                OnPropertyChanged();
            }
        }
        public Color  PingForeground
        {
            get { return _pingForeground; }
            set
            {
                if (Color.Equals(_pingForeground, value)) return;
                _pingForeground = value;
                OnPropertyChanged();
            }
        }
        public string OnlineCounter
        {
            get { return _onlineCounter; }
            set
            {
                if (string.Equals(_onlineCounter, value, StringComparison.Ordinal)) return;
                _onlineCounter = value;
                OnPropertyChanged();
            }
        }
        public bool   IsLoadedAvatarPreview
        {
            get { return _isLoadedAvatarPreview; }
            set
            {
                if (_isLoadedAvatarPreview == value) return;
                _isLoadedAvatarPreview = value;
                OnPropertyChanged();
            }
        }
        public BitmapImage AvatarPreview
        {
            get { return _avatarPreview; }
            set
            {
                if (object.Equals(_avatarPreview, value)) return;
                _avatarPreview = value;
                OnPropertyChanged();
            }
        }
        public PagesContainerViewModel PagesContainer
        {
            get { return _pagesContainer; }
            set
            {
                if (object.Equals(_pagesContainer, value)) return;
                _pagesContainer = value;
                // CurrentPageType and BackToMain read through PagesContainer, so they are raised
                // along with it.
                OnPropertyChanged(nameof(CurrentPageType));
                OnPropertyChanged(nameof(SwitchMainPage));
                OnPropertyChanged(nameof(BackToMain));
                OnPropertyChanged();
            }
        }
        public LauncherStatusViewModel LauncherStatus
        {
            get { return _launcherStatus; }
            set
            {
                if (object.Equals(_launcherStatus, value)) return;
                _launcherStatus = value;
                OnPropertyChanged();
            }
        }
        public PatchNotesViewModel PatchNotesPopUp
        {
            get { return _patchNotesPopUp; }
            set
            {
                if (object.Equals(_patchNotesPopUp, value)) return;
                _patchNotesPopUp = value;
                OnPropertyChanged();
            }
        }
        public ImportProfileImageViewModel ImportProfileImagePopUp
        {
            get { return _importProfileImagePopUp; }
            set
            {
                if (object.Equals(_importProfileImagePopUp, value)) return;
                _importProfileImagePopUp = value;
                OnPropertyChanged();
            }
        }
        public MainPopUpViewModel MainPopUp
        {
            get { return _mainPopUp; }
            set
            {
                if (object.Equals(_mainPopUp, value)) return;
                _mainPopUp = value;
                OnPropertyChanged(nameof(FailedLoadAnimation));
                OnPropertyChanged();
            }
        }
        public AlertMessageViewModel AlertPopUp
        {
            get { return _alertPopUp; }
            set
            {
                if (object.Equals(_alertPopUp, value)) return;
                _alertPopUp = value;
                OnPropertyChanged();
            }
        }
        public TermsAndConditionsViewModel TermsAndConditionsPopUp
        {
            get { return _termsAndConditionsPopUp; }
            set
            {
                if (object.Equals(_termsAndConditionsPopUp, value)) return;
                _termsAndConditionsPopUp = value;
                OnPropertyChanged();
            }
        }     
        public SelectPathViewModel SelectInstallPathPopUp
        {
            get { return _selectInstallPathPopUp; }
            set
            {
                if (object.Equals(_selectInstallPathPopUp, value)) return;
                _selectInstallPathPopUp = value;
                OnPropertyChanged();
            }
        }

        public ICommand PageLoaded
        {
            get
            {
                return new RelayCommand(res =>
                {
                    App.FocusApplication();
                });
            }
        }
        public ICommand FailedLoadAnimation
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // After the error message, startup continues as if the intro had ended,
                    // running the same checks as the startup timer.
                    MessageBox.Show("Can`t play intro video!!!", "Exception!", MessageBoxButton.OK, MessageBoxImage.Hand);
                    FinishLoadingAnimation();
                });
            }
        }
        public ICommand MinimizeWindow
        {
            get
            {
                return new RelayCommand(res =>
                {
                    App.SetWindowState(WindowState.Minimized);
                });
            }
        }  // used to minimize launcher window
        public ICommand MaximizeWindow
        {
            get
            {
                return new RelayCommand(res =>
                {
                    App.SetWindowState(WindowState.Maximized);
                });
            }
        }  // used to maximize launcher window
        public ICommand CloseWindow
        {
            get
            {
                return new RelayCommand(res =>
                {
                    App.CloseApp();
                });
            }
        }      // close launcher
        public ICommand MoveWindow
        {
            get
            {
                return new RelayCommand(b =>
                {
                    App.MoveWindow();
                });
            }
        }         // launcher window can be drag and drop;
        public ICommand SwitchMainPage
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // The button's Tag must hold a PageType, or the cast throws. Clicking the
                    // current page's button keeps the page but still records the button.
                    _currentPageButton = (RadioButton)res;
                    PageType pageType = (PageType)_currentPageButton.Tag;
                    if (pageType == CurrentPageType) return;
                    CurrentPageType = pageType;
                });
            }
        }    // used to switch side panel
        public ICommand BackToMain
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // Hands off to the container's own BackToMain command; nothing happens if the
                    // container or its command is null.
                    PagesContainer?.BackToMain?.Execute(res);
                });
            }
        }            // return to main page from sub pages

        #region Init    
        private void Init()
        {
            InitGetPingToIp();
            
            DispatcherTimer timer = new DispatcherTimer();
            // Calls FinishLoadingAnimation every five seconds and stops itself only once
            // IsLoaderEnabled is false, that is after both checks have passed. A failed check
            // leaves the timer running, so the checks are retried.
            timer.Tick += delegate (object res, EventArgs e)
                                {
                                    FinishLoadingAnimation();
                                    if (IsLoaderEnabled == false) (res as DispatcherTimer)?.Stop();
                                };
            timer.Interval = TimeSpan.FromSeconds(5);
            timer.Start();
            
            DispatcherTimer timeTimer = new DispatcherTimer();
            timeTimer.Tick += delegate (object res, EventArgs e)
            {
                // The first tick comes after five seconds, so TimeNow stays null until then; the
                // short time format follows the current culture.
                TimeNow = DateTime.Now.ToShortTimeString();
            };
            timeTimer.Interval = TimeSpan.FromSeconds(5);
            timeTimer.Start();
        }                 // init window launcher/ start staff

        private void FinishLoadingAnimation()
        {
            // Internet is checked first; the server-down popup is considered only once a
            // connection exists.
            if (App.IsConnectedToInternet() == false)
            {
                ShowPopUp(PopUpType.MAIN_POP_UP, MainPopUpType.NO_INTERNET_CONNECTION);
                return;
            }
            
            // Hiding each popup as its check passes clears one left by an earlier failed tick.
            MainPopUp.HidePopUp(MainPopUpType.NO_INTERNET_CONNECTION);

            if (App.IsLoadedConfig == false)
            {
                // Asks App to load the config again and shows the server-down popup; the next tick
                // checks IsLoadedConfig again.
                App.TryLoadConfig();
                ShowPopUp(PopUpType.MAIN_POP_UP, MainPopUpType.SERVER_IS_DOWN);
                return;
            }
            MainPopUp.HidePopUp(MainPopUpType.SERVER_IS_DOWN);
            
            // The startup timer reads IsLoaderEnabled after this call to decide whether to stop.
            IsLoaderEnabled = false;
            OnFinishLoadingAnimation?.Invoke();
        }
        private void InitGetPingToIp()                 
        {
            _canGetPing = true;

            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += delegate (object res, EventArgs e)
            {
                string ip = "203.0.113.10";
                // No ping is sent while the config is missing, because the target IP comes from
                // it.
                if (App.IsLoadedConfig == false)
                {
                    return;
                }
                else
                {
                    // A missing config or launcher section leaves ip null; CalculatePing logs that
                    // and reopens the gate.
                    ip = App.Config?.Launcher?.MasterClientIP;
                }
                
                // Skips this tick while the previous ping has not yet answered.
                if (_canGetPing == false) return;
                // Re-opened by PingCompletedCallback when the reply arrives, or by CalculatePing
                // when no ping is sent.
                _canGetPing = false;
                CalculatePing(ip);
            };
            timer.Interval = TimeSpan.FromSeconds(5);
            timer.Start();
        }               // init ping in launcher for update time

        #endregion

        #region Thread to refresh ping 
        /// <summary>
        /// Sends a ping to the server  
        /// </summary>
        private void CalculatePing(string ip)
        {
            // Nothing is sent for a null or empty IP, so the gate must be reopened here or pinging
            // would stop for good.
            if (string.IsNullOrEmpty(ip))
            {
                Debugger.Log($"Error get ping from IP [{SerialiseHelper.Serialise(ip)}]!!!");
                _canGetPing = true;
                return;
            }
            
            try
            {
                // The AutoResetEvent travels only as the SendAsync user state and is disposed in
                // the callback; nothing waits on it.
                AutoResetEvent waiter = new AutoResetEvent(false);
                Ping pingSender = new Ping();
                pingSender.PingCompleted += new PingCompletedEventHandler(PingCompletedCallback);
                // IPAddress.Parse throws a FormatException for text that is not an IP address,
                // which lands in the catch below; the reply timeout is 1000 ms.
                pingSender.SendAsync(IPAddress.Parse(ip), 1000, waiter);
            }
            catch (Exception exception)
            {
                // On failure the text shows dashes in the same colour as the lowest ping band, and
                // the gate reopens for the next tick.
                PingForeground = Color.FromArgb(255, 107, 255, 205);
                PingValue = "----";
                _canGetPing = true;
                Debugger.Log($"Error get ping from IP [{ip}]\n" + exception.Message);
            }
         }        // sends the ping, then the callback reads the reply
        private void PingCompletedCallback(object sender, PingCompletedEventArgs e)
        {
            // Reopens the gate first, then disposes the Ping and the user-state event, so every
            // completed send releases them whatever the outcome.
            _canGetPing = true;
            (sender as Ping)?.Dispose();
            (e.UserState as AutoResetEvent)?.Dispose();
            // On an error the previous ping text and colour stay shown.
            if (e.Error != null) return;
            DisplayReply(e.Reply);
        }       // callback that shows the ping time
        private void DisplayReply(PingReply reply)
        {
            if (reply == null) return;
            // Bands by round trip: up to 90 ms, 91 to 200 ms and above 200 ms each get their own
            // colour. A reply of 150 ms shows "150ms" in the middle colour.
            PingValue = reply.RoundtripTime + "ms";

            if (reply.RoundtripTime <= 90L)
            {
                PingForeground = Color.FromArgb(255, 107, 255, 205);
            }
            else if ((reply.RoundtripTime > 90L) && (reply.RoundtripTime <= 200L))
            {
                PingForeground = Color.FromArgb(255, 255, 255, 103);
            }
            else if (reply.RoundtripTime > 200L)
            {
                PingForeground = Color.FromArgb(255, 255, 37, 15);
            }
        }         // return ping in launcher as ms

        #endregion

        #region Overridables
        /// <summary>
        /// handles logout event
        /// </summary>
        public override void UserLogOut()
        {
            // Restores the logged-out button state and clears the avatar. IsLoadedAvatarPreview
            // goes back to true so the next login can start a new preview load.
            IsEnableManageAcc = false;
            IsEnableCreateAcc = true;
            IsLoadedAvatarPreview = true;
            AvatarPreview = null;
            SwitchAccountPage(AccountPageType.LOG_IN);
        }
        /// <summary>
        /// handles login event
        /// </summary>
        public override void UserLogIn()
        {
            // An account sign-in switches the account buttons; a guest leaves them as they were.
            switch ( UserConfig.GetSignInType )
            {
                case SignInType.DORRANIX_USER:
                case SignInType.STEAM_USER:
                {
                    IsEnableManageAcc = true;
                    IsEnableCreateAcc = false;
                    break;
                }
            }
            // Runs for every sign-in type, guests included, after the button switch above.
            LoadSelectedAvatarPreview();
            SwitchAccountPage(AccountPageType.PROFILE_INFO);
        }
        #endregion

        #region Tools
        public void ShowPopUp(PopUpType popUpType, object popUpArgs = null)
        {
            // Asks for PopUpBase so that any popup can be shown; an unmapped PopUpType gives null
            // and nothing is shown.
            GetPopUp<PopUpBase>(popUpType)?.ShowPopUp(popUpArgs);
        }
        public void SwitchAccountPage( AccountPageType accPageType )
        {
            // Acts only when the container holds a MainPageViewModel for the MAIN page.
            if ((PagesContainer?.GetViewModelOfPage<MainPageViewModel>(PageType.MAIN)) is MainPageViewModel viewModel)
                viewModel.SwitchAccountPage(accPageType);
        }

        public T GetPopUp<T>(PopUpType popUpType) where T : PopUpBase
        {
            // Each PopUpType maps to one popup property. The "as T" cast gives null when that
            // popup is not a T, and the default case gives null for any unmapped type.
            switch (popUpType)
            {
                case PopUpType.MAIN_POP_UP:
                {
                    return MainPopUp as T;
                }
                case PopUpType.ALERT_MESSAGE:
                {
                    return AlertPopUp as T;
                }
                case PopUpType.TERMS_AND_CONDITION:
                {
                    return TermsAndConditionsPopUp as T;
                }
                case PopUpType.IMPORT_PROFILE_IMAGE:
                {
                    return ImportProfileImagePopUp as T;
                }
                case PopUpType.PATCH_NOTES:
                {
                    return PatchNotesPopUp as T;
                }
                case PopUpType.SELECT_PATH_FOR_INSTALL:
                {
                    return SelectInstallPathPopUp as T;
                }
                default:
                {
                    return null;
                }
            }
        }
        public void LoadSelectedAvatarPreview()
        {
            // Returns when no avatar is selected or a load is already running;
            // IsLoadedAvatarPreview is false only while a load runs.
            if (!(UserConfig.Instance.GetSelectedAvatarInfo is AvatarInfo info)) return;
            if (IsLoadedAvatarPreview == false) return;

            IsLoadedAvatarPreview = false;
            AvatarPreviewLoader loader = new AvatarPreviewLoader();
            // The callback stores the image and reopens the gate; until it runs, the previous
            // preview stays shown.
            loader.LoadPreview(info.Id, info.Type, res =>
            {
                AvatarPreview = res;
                IsLoadedAvatarPreview = true;
            });
        }
        public void ResetMenu()
        {
            // Unchecks the last page button clicked; the current page type itself is not changed
            // here.
            if (_currentPageButton != null)
                _currentPageButton.IsChecked = false;
        }
        #endregion
    }
}
