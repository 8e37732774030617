/*
 * Drives the sign-in page: a login with a typed username and password, an automatic login from a
 * remembered token, and a guest login, all sent through LogInControl. IsLogInRequest and
 * IsLogInAsGuestRequest are set before a request starts and cleared in its callback, so repeated
 * clicks while a request runs are ignored. The automatic path runs from LoadPage once the view
 * passes its PasswordBox, and again from RemoteConfigLoaded if the remote config arrives later.
 * After a successful user login, the token is saved when remember me is checked and cleared
 * otherwise. UnLoad calls Dispatch on both requests and resets the flags.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using RaldaVio.Backend.Launcher.Login;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.LogIn;
using RaldaVio.Launcher.Models.MainPage.Account;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;

namespace RaldaVio.Launcher.ViewModels.Pages.Sign
{
    public class LogInViewModel : ViewModelBase
    {
        #region - - - - - Constructor - - - - -

        /// <summary>
        /// Remember me starts from the stored setting. The request fields start as empty
        /// CustomWebRequest objects and are replaced by the ones LogInControl returns.
        /// </summary>
        public LogInViewModel()
        {
            IsRememberMeChecked = StorageDataHelper.IsRememberMe;
            IsLogInRequest = false;
            IsLogInAsGuestRequest = false;

            _logInAsUserRequest = new CustomWebRequest();
            _logInAsGuestRequest = new CustomWebRequest();
        }

        #endregion

        #region - - - - - Methods - - - - -

        /// <summary>
        /// Resets both flags so that a later visit to the page can start new requests.
        /// </summary>
        public override void UnLoad()
        {
            base.UnLoad();
            _logInAsUserRequest?.Dispatch();
            _logInAsGuestRequest?.Dispatch();
            IsLogInRequest = false;
            IsLogInAsGuestRequest = false;
        }

        /// <summary>
        /// The login page loads before the remote config, so the remembered sign-in waits for it.
        /// </summary>
        public override void RemoteConfigLoaded()
        {
            // UserPass stays null until the view has run LoadPage once, and LoadPage returns at
            // once on null.
            LoadPage.Execute(UserPass);
        }

        #endregion

        #region - - - - - Requests - - - - -

        private bool _isLogInRequest;
        private bool _isLogInAsGuestRequest;

        private CustomWebRequest _logInAsUserRequest;
        private CustomWebRequest _logInAsGuestRequest;

        public bool IsLogInRequest
        {
            get => _isLogInRequest;
            set
            {
                if (_isLogInRequest == value) return;
                _isLogInRequest = value;
                // LoadPage, LogIn and PasswordEntered are rebuilt on every read, so these
                // notifications make bindings pick up fresh command objects.
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(LogIn));
                OnPropertyChanged(nameof(PasswordEntered));
                OnPropertyChanged(nameof(IsLogInRequest));
            }
        }

        public bool IsLogInAsGuestRequest
        {
            get => _isLogInAsGuestRequest;
            set
            {
                if (_isLogInAsGuestRequest == value) return;
                _isLogInAsGuestRequest = value;
                OnPropertyChanged(nameof(LogInAsGuest));
                OnPropertyChanged(nameof(IsLogInAsGuestRequest));
            }
        }

        #endregion

        #region - - - - - Members - - - - -

        private string _userName;
        /// <summary>
        /// Holds the password control itself. Its text is read with GetUnsecurePassword only when a
        /// login starts.
        /// </summary>
        private PasswordBox _userPass;

        public string UserName
        {
            get => _userName;
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal)) return;
                _userName = value;
                OnPropertyChanged(nameof(LogIn));
                OnPropertyChanged(nameof(PasswordEntered));
                OnPropertyChanged(nameof(UserName));
            }
        }

        public PasswordBox UserPass
        {
            get => _userPass;
            set
            {
                if (Equals(_userPass, value)) return;
                _userPass = value;
                OnPropertyChanged(nameof(LogIn));
                OnPropertyChanged(nameof(PasswordEntered));
                OnPropertyChanged(nameof(UserPass));
            }
        }

        private bool _isRememberMeChecked;

        public bool IsRememberMeChecked
        {
            get => _isRememberMeChecked;
            set
            {
                if (_isRememberMeChecked == value) return;
                _isRememberMeChecked = value;
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(LogIn));
                OnPropertyChanged(nameof(PasswordEntered));
                OnPropertyChanged(nameof(IsRememberMeChecked));
            }
        }

        #endregion

        #region - - - - - Button Commands - - - - -

        public ICommand LoadPage => new RelayCommand(res =>
        {
            // The view passes its PasswordBox as the parameter; without it nothing happens.
            if (res == null) return;
            UserPass = (PasswordBox) res;
            IsRememberMeChecked = StorageDataHelper.IsRememberMe;
            // Automatic login needs remember me set in storage, the remote config loaded and no
            // user login already running. Otherwise it stops here, and RemoteConfigLoaded retries
            // after the config arrives.
            if (IsRememberMeChecked == false) return;
            if (!App.IsLoadedConfig) return;
            if (IsLogInRequest) return;
            IsLogInRequest = true;
            // Passes null credentials and a first flag of true, where LogIn passes the typed
            // credentials and false.
            _logInAsUserRequest =
                LogInControl.TryLogIn(null, result =>
                {
                    IsLogInRequest = false;
                    if (result.Status != ResponseStatus.SUCCESS) return;
                    // IsRememberMeChecked is read when the response arrives, so a change made
                    // while the request runs decides whether the token is kept.
                    if (IsRememberMeChecked) StorageDataHelper.Token = UserConfig.Token;
                    else StorageDataHelper.Token = string.Empty;
                }, true, true, true);
        });

        public ICommand UnloadPage => new RelayCommand(res => { UnLoad(); });

        /// <summary>
        /// Runs the same checks and request as the login button.
        /// </summary>
        public ICommand PasswordEntered => new RelayCommand(res => { LogIn?.Execute(null); });

        public ICommand LogIn => new RelayCommand(res =>
        {
            // The else after the inner test belongs to the inner if. If both fields are empty, the
            // combined message shows. If only the name is empty, the username message shows. If a
            // name is given but the password is empty, the password message shows.
            if (string.IsNullOrEmpty(UserName))
                if (string.IsNullOrEmpty(UserPass?.GetUnsecurePassword()))
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Username/Email is empty!\nPassword is empty!",
                            AlertMessage.MessageLevelType.EXCEPTION));
                else
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Username/Email is empty!",
                            AlertMessage.MessageLevelType.EXCEPTION));
            else if (string.IsNullOrEmpty(UserPass?.GetUnsecurePassword()))
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs("Password is empty!",
                        AlertMessage.MessageLevelType.EXCEPTION));

            // The alerts above only inform the user; this line is what stops the request when
            // either field is empty.
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserPass?.GetUnsecurePassword())) return;
            if (IsLogInRequest) return;
            IsLogInRequest = true;
            _logInAsUserRequest =
                LogInControl.TryLogIn(new LoginDTO(UserName, UserPass?.GetUnsecurePassword()),
                    result =>
                    {
                        IsLogInRequest = false;
                        if (result.Status != ResponseStatus.SUCCESS) return;
                        if (IsRememberMeChecked) StorageDataHelper.Token = UserConfig.Token;
                        else StorageDataHelper.Token = string.Empty;
                    }, false, true, true);
        });

        public ICommand ForgotPass => new RelayCommand(res =>
        {
            MainWindowViewModel.Instance?.SwitchAccountPage(AccountPageType.FORGOT_PASSWORD);
        });

        /// <summary>
        /// The flag is cleared whatever the result, and a guest login stores no token.
        /// </summary>
        public ICommand LogInAsGuest => new RelayCommand(res =>
        {
            if (IsLogInAsGuestRequest) return;
            IsLogInAsGuestRequest = true;
            _logInAsGuestRequest =
                LogInControl.TryLogInAsGuest(result => { IsLogInAsGuestRequest = false; }, true, true);
        });

        #endregion
    }
}
