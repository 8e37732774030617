/*
 * Tracks whether the signed-in user has a linked wallet and exposes commands to show, copy, open,
 * connect and refresh it. LoadPage copies the wallet address and flags from UserConfig. A refresh
 * sends an authorized GET with the stored token, hands a successful result to UserConfig, then
 * re-reads the same flags. Connecting or disconnecting only opens the settings page in the browser
 * and sets IsRefreshMetaMask; the actual link state is fetched later through RefreshMetaMask.
 * OnConnected and OnDisconnected report the outcome of each finished refresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.User;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    public class MetaMaskViewModel : ViewModelBase
    {
        #region variables
        /// <summary>
        /// Shared instance read by AccountViewModel. This class never assigns it.
        /// </summary>
        public static MetaMaskViewModel Instance;

        /// <summary>
        /// After each load or refresh, _isConnectMetaMask is the opposite of _isConnectedMetaMask.
        /// _isRefreshMetaMask marks that the browser was opened and a refresh is awaited.
        /// _isRefreshRequest blocks a second request while one is in flight.
        /// </summary>
        private bool _isConnectMetaMask;
        private bool _isConnectedMetaMask;
        private bool _isRefreshMetaMask;
        private bool _isRefreshRequest;

        private string _metaMaskValue;
        #endregion

        #region delegates
        #endregion

        #region events
        /// <summary>
        /// Raised at the end of every refresh response: OnConnected with the wallet address when
        /// linked, otherwise OnDisconnected.
        /// </summary>
        public Action<string> OnConnected;
        public Action OnDisconnected;

        public const string CONNECT_METAMASK_URL = "https://virtualworld.example/auction/settings";
        #endregion

        #region constructors
        #endregion

        #region properties
        public bool IsConnectMetaMask
        {
            get => _isConnectMetaMask;
            set
            {
                if (_isConnectMetaMask == value)
                {
                    return;
                }

                _isConnectMetaMask = value;
                OnPropertyChanged(nameof(IsConnectMetaMask));
            }
        }

        public bool IsConnectedMetaMask
        {
            get => _isConnectedMetaMask;
            set
            {
                if (_isConnectedMetaMask == value)
                {
                    return;
                }

                _isConnectedMetaMask = value;
                // Raising change for LoadPage and RefreshMetaMask makes bindings read those
                // properties again, and each read builds a new command object.
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(RefreshMetaMask));
                OnPropertyChanged(nameof(IsConnectedMetaMask));
            }
        }

        public bool IsRefreshMetaMask
        {
            get => _isRefreshMetaMask;
            set
            {
                if (_isRefreshMetaMask == value)
                {
                    return;
                }

                _isRefreshMetaMask = value;
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(IsRefreshMetaMask));
            }
        }

        public string MetaMaskValue
        {
            get => _metaMaskValue;
            set
            {
                if (string.Equals(this._metaMaskValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _metaMaskValue = value;
                OnPropertyChanged(nameof(CopyMetaMaskToBuffer));
                OnPropertyChanged(nameof(RefreshMetaMask));
                OnPropertyChanged(nameof(MetaMaskValue));
            }
        }
        #endregion

        #region protected
        #endregion

        public ICommand LoadPage
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // The address is always re-read. While a browser round trip is pending, the
                    // flags are left untouched, so the refresh state set by ConnectMetaMask
                    // survives a page reload.
                    MetaMaskValue = UserConfig.Instance.GetOpenSeaWallet;
                    if (IsRefreshMetaMask)
                    {
                        return;
                    }

                    IsConnectedMetaMask = UserConfig.Instance.IsConnectedMetaMask;
                    // The connect action is offered only when no wallet is linked.
                    IsConnectMetaMask = !IsConnectedMetaMask;
                });
            }
        }

        public ICommand CopyMetaMaskToBuffer
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    if (!string.IsNullOrEmpty(MetaMaskValue))
                    {
                        Clipboard.SetText(MetaMaskValue);
                    }

                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("Copies to clipboard!", Models.AlertMessage.MessageLevelType.LOG));
                });
            }
        }

        public ICommand OpenMetaMaskInBrowser
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // Appends the stored wallet address to an Etherscan address page and asks the
                    // system to open it. There is no check for an empty address.
                    Process.Start(new ProcessStartInfo("https://etherscan.io/address/" + UserConfig.Instance.GetOpenSeaWallet));
                });
            }
        }

        public ICommand ConnectMetaMask
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // Only a DORRANIX_USER sign-in can link a wallet. Other users get a warning and no
                    // browser opens.
                    if (!UserConfig.Instance.UserSignInAs(SignInType.DORRANIX_USER))
                    {
                        MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("Please Sign In as Dorranix user!", Models.AlertMessage.MessageLevelType.EXCEPTION));
                        return;
                    }

                    // After the browser opens, the view moves from the connect state to the
                    // refresh state. Nothing is read back until RefreshMetaMask runs.
                    Process.Start(new ProcessStartInfo(CONNECT_METAMASK_URL));
                    IsRefreshMetaMask = true;
                    IsConnectMetaMask = false;
                });
            }
        }

        public ICommand RefreshMetaMask
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // Same sign-in check as ConnectMetaMask, so only that sign-in type can start a
                    // refresh request.
                    if (!UserConfig.Instance.UserSignInAs(SignInType.DORRANIX_USER))
                    {
                        MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("Please Sign In as Dorranix user!", Models.AlertMessage.MessageLevelType.EXCEPTION));
                        return;
                    }

                    UpdateUserInfo();
                });
            }
        }

        #region methods
        /// <summary>
        /// Same browser step as ConnectMetaMask, but it also clears the linked flag at once.
        /// UserConfig is not touched here, so a later refresh restores whatever the server reports.
        /// </summary>
        public void Disconnect()
        {
            Process.Start(new ProcessStartInfo(CONNECT_METAMASK_URL));
            IsRefreshMetaMask = true;
            IsConnectMetaMask = false;
            IsConnectedMetaMask = false;
        }

        private void UpdateUserInfo()
        {
            // Ignores repeated clicks while a request is outstanding. The flag is cleared only in
            // JWTLogInResponse.
            if (_isRefreshRequest)
            {
                return;
            }

            string userToken = UserConfig.Token;
            if (string.IsNullOrEmpty(userToken))
            {
                // Without a token there is no session to refresh; the flag stays false and the
                // view state is unchanged.
                return;
            }

            _isRefreshRequest = true;

            var headers = new List<KeyValuePair<string, string>>();
            // The token is used as-is for the Authorization header value; no scheme prefix is
            // added here.
            headers.Add(new KeyValuePair<string, string>("Authorization", userToken));

            var requestCustom = new CustomWebRequest();
            // JWTLogInResponse is passed as the completion callback for this request.
            requestCustom.CreateRequest(RequestUrlType.JWT_LOG_IN, WebRequestType.GET, null, headers, null, JWTLogInResponse, null);
        }

        private void JWTLogInResponse(RequestState requestStatus)
        {
            switch (requestStatus.Status)
            {
                case ResponseStatus.SUCCESS:
                {
                    // On success, the returned user data is passed to UserConfig before the flags
                    // below are re-read from it.
                    UserConfig.Instance.DorranixUserLogIn(requestStatus.GetSuccessObj<DorranixUserDTO>(), false);
                    break;
                }
                case ResponseStatus.ERROR:
                {
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs(requestStatus.Error.GetDescription(), Models.AlertMessage.MessageLevelType.ERROR));
                    break;
                }
            }

            // Runs for every status, including ones the switch doesn't list. It clears the
            // in-flight guard and the pending-refresh state, then rebuilds the view state from
            // UserConfig.
            _isRefreshRequest = false;
            IsRefreshMetaMask = false;
            IsConnectedMetaMask = UserConfig.Instance.IsConnectedMetaMask;
            IsConnectMetaMask = !IsConnectedMetaMask;
            MetaMaskValue = UserConfig.Instance.GetOpenSeaWallet;

            if (IsConnectedMetaMask)
            {
                OnConnected?.Invoke(MetaMaskValue);
            }
            else
            {
                OnDisconnected?.Invoke();
            }
        }
        #endregion
    }
}
