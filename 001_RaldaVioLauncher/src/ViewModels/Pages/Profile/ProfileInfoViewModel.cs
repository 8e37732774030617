/*
 * Holds the signed-in user's profile header: name, balance, karma, last position in VR, picture
 * and an online-status indicator. PageLoaded wires the status menu elements to a
 * ChangeConnectStatus context and then runs Init, which pulls the name, position and picture path
 * from UserConfig. The picture is fetched asynchronously and converted in ImageDownloadComplete.
 * Status changes come back from the context through OnChangeConnectStatus, and
 * ChangeConnectStatusImage maps each new status to a colored brush for the indicator.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.ConnectStatus;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;

namespace RaldaVio.Launcher.ViewModels.Pages.Profile
{
    public class ProfileInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// A shared instance; ProfileViewModel copies whatever this holds when it is constructed.
        /// </summary>
        public static ProfileInfoViewModel Instance;

        string _userName;
        string _moneyBalance;

        int _karmaLvl;
        int _karmaPercent;

        string _locationX;
        string _locationY;
        string _locationZ;

        BitmapImage _profileImage;
        ChangeConnectStatus _connectStatusContext;

        /// <summary>
        /// Tracks whether the status menu is open, because the context is told the open or closed
        /// state explicitly rather than toggling itself.
        /// </summary>
        bool _isOpenConnectStatusMenu;
        SolidColorBrush _connectionIndicator;
        /// <summary>
        /// The last status applied. GetImageByConnectStatus reads it, so it has to be set before
        /// the brush is taken, which is the order ChangeConnectStatusImage follows.
        /// </summary>
        public ConnectStatusType ConnectStatus;

        public ProfileInfoViewModel()
        {
            // The numeric fields start as the text "0", so bound fields show a value before Init
            // runs.
            MoneyBalance = "0";
            LocationX = "0";
            LocationY = "0";
            LocationZ = "0";
            _isOpenConnectStatusMenu = false;

            // The handler is subscribed so that later status changes update the indicator. The
            // explicit ONLINE call sets the starting brush.
            ConnectStatusContext = new ChangeConnectStatus();
            ConnectStatusContext.OnChangeConnectStatus += ChangeConnectStatusImage;
            ChangeConnectStatusImage(ConnectStatusType.ONLINE);
        }

        public string UserName
        {
            get => _userName;
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal))
                    return;
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public string MoneyBalance
        {
            get => _moneyBalance;
            set
            {
                if (string.Equals(_moneyBalance, value, StringComparison.Ordinal))
                    return;
                _moneyBalance = value;
                OnPropertyChanged(nameof(MoneyBalance));
            }
        }

        public int KarmaLvl
        {
            get => _karmaLvl;
            set
            {
                if (_karmaLvl == value)
                    return;
                _karmaLvl = value;
                OnPropertyChanged(nameof(KarmaLvl));
            }
        }

        public int KarmaPercent
        {
            get => _karmaPercent;
            set
            {
                if (_karmaPercent == value)
                    return;
                _karmaPercent = value;
                OnPropertyChanged(nameof(KarmaPercent));
            }
        }

        public string LocationX
        {
            get => _locationX;
            set
            {
                if (string.Equals(_locationX, value, StringComparison.Ordinal))
                    return;
                _locationX = value;
                OnPropertyChanged(nameof(LocationX));
            }
        }
        public string LocationY
        {
            get => _locationY;
            set
            {
                if (string.Equals(_locationY, value, StringComparison.Ordinal))
                    return;
                _locationY = value;
                OnPropertyChanged(nameof(LocationY));
            }
        }
        public string LocationZ
        {
            get => _locationZ;
            set
            {
                if (string.Equals(_locationZ, value, StringComparison.Ordinal))
                    return;
                _locationZ = value;
                OnPropertyChanged(nameof(LocationZ));
            }
        }

        public BitmapImage ProfileImage
        {
            get => _profileImage;
            set
            {
                if (Equals(_profileImage, value))
                    return;
                _profileImage = value;
                OnPropertyChanged(nameof(ProfileImage));
            }
        }

        public ChangeConnectStatus ConnectStatusContext
        {
            get => _connectStatusContext;
            set
            {
                if (Equals(_connectStatusContext, value))
                    return;

                _connectStatusContext = value;
                // The commands that use the context are raised again so bindings fetch them anew.
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(ChangeOnlineStatus));
                OnPropertyChanged(nameof(ConnectStatusContext));
            }
        }

        public SolidColorBrush ConnectionIndicator
        {
            get => _connectionIndicator;
            set
            {
                if (Equals(_connectionIndicator, value))
                    return;
                _connectionIndicator = value;
                OnPropertyChanged(nameof(ConnectionIndicator));
            }
        }

        /// <summary>
        /// Builds a new brush on each read from ConnectStatus; for example, ONLINE gives opaque
        /// green (0, 233, 0). Any status not listed returns null, which clears the indicator.
        /// </summary>
        public SolidColorBrush GetImageByConnectStatus
        {
            get
            {
                switch (ConnectStatus)
                {
                    case ConnectStatusType.ONLINE:
                        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 233, 0));
                    case ConnectStatusType.OFFLINE:
                        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 176, 176, 176));
                    case ConnectStatusType.DO_NOT_DISTURB:
                        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 0, 0));
                    case ConnectStatusType.AWAY:
                        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 236, 225, 0));
                    default:
                        return null;
                }
            }
        }

        public ICommand PageLoaded
        {
            get => new RelayCommand(res =>
            {
                // The parameter must be a ConnectStatusElements, since other types throw on the
                // cast. Null or empty elements skip the menu wiring, but Init still runs.
                var element = (ConnectStatusElements)res;
                if (element != null && !element.IsEmpty)
                {
                    ConnectStatusContext.Elements = element;
                    // MenuClosed lets the menu reset the local open flag when it closes by itself.
                    element.MenuClosed = Menu_Closed;
                    element.DataContext = ConnectStatusContext;
                }

                Init();
            });
        }

        public ICommand OpenProfileImageView
        {
            get => new RelayCommand(res =>
            {
                // Only Dorranix sign-ins may change the profile image; other sign-in types get an
                // alert instead.
                if (!UserConfig.Instance.UserSignInAs(Backend.Login.SignInType.DORRANIX_USER))
                {
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Please Sign In as Dorranix user!", AlertMessage.MessageLevelType.EXCEPTION));
                    return;
                }
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.IMPORT_PROFILE_IMAGE);
            });
        }

        public ICommand ChangeOnlineStatus
        {
            get => new RelayCommand(res =>
            {
                // The same sign-in check as OpenProfileImageView.
                if (!UserConfig.Instance.UserSignInAs(Backend.Login.SignInType.DORRANIX_USER))
                {
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Please Sign In as Dorranix user!", AlertMessage.MessageLevelType.EXCEPTION));
                    return;
                }
                // Flips the flag and passes it on, so successive clicks alternate between opening
                // and closing the menu.
                _isOpenConnectStatusMenu = !_isOpenConnectStatusMenu;
                ConnectStatusContext.IsOpen(_isOpenConnectStatusMenu);
            });
        }

        public void ChangePreviewImage(BitmapImage img)
        {
            // A null image is ignored and the current picture is kept.
            if (img == null)
                return;
            ProfileImage = img;
        }

        public void ChangeConnectStatusImage(ConnectStatusType connectStatus)
        {
            ConnectStatus = connectStatus;
            ConnectionIndicator = GetImageByConnectStatus;
        }

        /// <summary>
        /// Resets the flag so the next click opens the menu instead of trying to close it.
        /// </summary>
        void Menu_Closed(bool value)
        {
            _isOpenConnectStatusMenu = false;
        }

        /// <summary>
        /// Reads everything from UserConfig.Instance. If that is null, the name becomes null, the
        /// position shows zeros and no picture is loaded.
        /// </summary>
        public void Init()
        {
            UserName = UserConfig.Instance?.GetUserName;
            UpdateUserPosInVR();
            TryLoadProfileImage();
        }

        public void UpdateUserPosInVR()
        {
            // A user with no position shows zeros, not the previous user's position.
            Vector3DTO lastPositionInVr = UserConfig.Instance?.LastPositionInVR ?? new Vector3DTO();

            LocationX = lastPositionInVr.GetX().ToString();
            LocationY = lastPositionInVr.GetY().ToString();
            LocationZ = lastPositionInVr.GetZ().ToString();
        }

        void TryLoadProfileImage()
        {
            // Cleared first, so a user with no picture does not keep the previous user's.
            ProfileImage = null;
            string profileUrl = UserConfig.Instance?.GetProfileImageUrl;
            if (string.IsNullOrEmpty(profileUrl))
                return;

            System.Net.WebClient webClient = new System.Net.WebClient();
            webClient.DownloadDataCompleted += ImageDownloadComplete;
            // The stored value is a path appended to the download base; for example, base B and
            // path avatars/p.png give B/avatars/p.png.
            string url = RequestUrlHelper.Instance.GetUrlByRequestType(RequestUrlType.DOWNLOAD_FILE) + "/" + profileUrl;
            // The bytes arrive later in ImageDownloadComplete, so Init returns before the picture
            // is set.
            webClient.DownloadDataAsync(new Uri(url));
        }

        /// <summary>
        /// Disposes the client before any check, so every outcome releases it. An error is logged,
        /// and empty data leaves the picture cleared.
        /// </summary>
        void ImageDownloadComplete(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            ((System.Net.WebClient)sender).Dispose();
            if (e.Error != null)
            {
                Debugger.Log("Result Doenload Profile Image : \n[" + e.Error + "\n]");
                return;
            }
            if (e.Result == null || e.Result.Length == 0)
                return;

            ConvertImageHelper converter = new ConvertImageHelper();
            ProfileImage = converter.TryConvertImage(e.Result);
        }
    }
}
