using Newtonsoft.Json;
using RaldaVio.Backend.Launcher.Login;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.User;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using RaldaVio.Launcher.ViewModels.Pages.OpenSea;
using RaldaVio.Launcher.ViewModels.Pages.Profile;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    public class ManageAccViewModel : ViewModelBase
    {
        #region Fields

        private TextFieldViewModel _nickName;
        private TextFieldViewModel _firstName;
        private TextFieldViewModel _lastName;
        private ProfileInfoViewModel _profileInfo;
        private MetaMaskViewModel _metaMask;
        private OpenSeaCollectionViewModel _openSeaCollectionControl;
        private bool _isConnectedMetaMask;
        private PasswordFieldViewModel _oldPass;
        private PasswordFieldViewModel _newPass;
        private PasswordFieldViewModel _confirmNewPass;
        private bool isChangePassRequest;
        private CustomWebRequest _changePassRequest;
        private bool isChangeAccRequest;
        private CustomWebRequest _changeAccRequest;

        #endregion

        #region Constructors

        public ManageAccViewModel()
        {
            if (ProfileInfoViewModel.Instance != null)
            {
                ProfileInfo = ProfileInfoViewModel.Instance;
            }

            if (MetaMaskViewModel.Instance != null)
            {
                MetaMask = MetaMaskViewModel.Instance;
                MetaMask.OnConnected += OnConnectedMetaMask;
                MetaMask.OnDisconnected += OnDisconnectedMetaMask;
                IsConnectedMetaMask = MetaMask.IsConnectedMetaMask;
            }

            OpenSeaCollectionControl =
                new OpenSeaCollectionViewModel();
            OldPass = new PasswordFieldViewModel();
            NewPass = new PasswordFieldViewModel();
            ConfirmNewPass = new PasswordFieldViewModel();
            NewPass.RelatedField = ConfirmNewPass;
            ConfirmNewPass.RelatedField = NewPass;

            NickName = new TextFieldViewModel();
            FirstName = new TextFieldViewModel();
            LastName = new TextFieldViewModel();
            _changeAccRequest = new CustomWebRequest();
            _changePassRequest = new CustomWebRequest();
        }

        #endregion

        #region Properties

        public TextFieldViewModel NickName
        {
            get => _nickName;
            set
            {
                if (Equals(_nickName, value)) return;
                _nickName = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(SaveAccInfo));
                OnPropertyChanged();
            }
        }

        public TextFieldViewModel FirstName
        {
            get => _firstName;
            set
            {
                if (Equals(_firstName, value)) return;
                _firstName = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(SaveAccInfo));
                OnPropertyChanged();
            }
        }

        public TextFieldViewModel LastName
        {
            get => _lastName;
            set
            {
                if (Equals(_lastName, value)) return;
                _lastName = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(SaveAccInfo));
                OnPropertyChanged();
            }
        }

        public ProfileInfoViewModel ProfileInfo
        {
            get => _profileInfo;
            set
            {
                if (Equals(_profileInfo, value)) return;
                _profileInfo = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(SaveAccInfo));
                OnPropertyChanged();
            }
        }

        public MetaMaskViewModel MetaMask
        {
            get => _metaMask;
            set
            {
                if (Equals(_metaMask, value)) return;
                _metaMask = value;
                OnPropertyChanged(nameof(DisconnectMetaMask));
                OnPropertyChanged();
            }
        }

        public OpenSeaCollectionViewModel OpenSeaCollectionControl
        {
            get => _openSeaCollectionControl;
            set
            {
                if (Equals(_openSeaCollectionControl, value)) return;
                _openSeaCollectionControl = value;
                OnPropertyChanged();
            }
        }

        public bool IsConnectedMetaMask
        {
            get => _isConnectedMetaMask;
            set
            {
                if (_isConnectedMetaMask == value) return;
                _isConnectedMetaMask = value;
                OnPropertyChanged();
            }
        }

        public PasswordFieldViewModel OldPass
        {
            get => _oldPass;
            set
            {
                if (Equals(_oldPass, value)) return;
                _oldPass = value;
                OnPropertyChanged(nameof(ChangePass));
                OnPropertyChanged();
            }
        }

        public PasswordFieldViewModel NewPass
        {
            get => _newPass;
            set
            {
                if (Equals(_newPass, value)) return;
                _newPass = value;
                OnPropertyChanged(nameof(ChangePass));
                OnPropertyChanged();
            }
        }

        public PasswordFieldViewModel ConfirmNewPass
        {
            get => _confirmNewPass;
            set
            {
                if (Equals(_confirmNewPass, value)) return;
                _confirmNewPass = value;
                OnPropertyChanged(nameof(ChangePass));
                OnPropertyChanged();
            }
        }

        public bool IsChangePassRequest
        {
            get => isChangePassRequest;
            set
            {
                if (isChangePassRequest == value) return;
                isChangePassRequest = value;
                OnPropertyChanged(nameof(ChangePass));
                OnPropertyChanged();
            }
        }

        public bool IsChangeAccRequest
        {
            get => isChangeAccRequest;
            set
            {
                if (isChangeAccRequest == value) return;
                isChangeAccRequest = value;
                OnPropertyChanged(nameof(SaveAccInfo));
                OnPropertyChanged();
            }
        }

        #endregion

        #region Requests

        public override void UnLoad()
        {
            base.UnLoad();
            _changePassRequest?.Dispatch();
            _changeAccRequest?.Dispatch();
            IsChangePassRequest = false;
            IsChangeAccRequest = false;
        }

        #endregion

        #region Commands

        public ICommand PageLoaded
        {
            get { return new RelayCommand(obj => Init()); }
        }

        public ICommand UnloadPage
        {
            get { return new RelayCommand(obj => UnLoad()); }
        }

        public ICommand SaveAccInfo
        {
            get
            {
                return new RelayCommand(ValidateAndSaveAcc);
            }
        }

        public ICommand ChangePass
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    OldPass.Validate();
                    NewPass.Validate();
                    ConfirmNewPass.Validate();
                    NewPass.ValidateRelatedField();
                    string errorMessage = "";
                    int countError = 0;
                    if (OldPass.IsValidate == false) countError++;
                    if (NewPass.IsValidate == false) countError++;
                    if (ConfirmNewPass.IsValidate == false) countError++;
                    if (NewPass.IsValidateRelatedField == false)
                    {
                        NewPass?.Validate(false);
                        ConfirmNewPass?.Validate(false);
                        errorMessage = "Input passwords don`t match";
                    }

                    if (NewPass.IsValidate && OldPass.IsValidate && ConfirmNewPass.IsValidate &&
                        OldPass.GetUnsecureString().Equals(NewPass.GetUnsecureString()))
                    {
                        if (string.IsNullOrEmpty(errorMessage))
                        {
                            errorMessage += "Can`t changed on same password";
                        }
                        else
                        {
                            errorMessage += "\nCan`t changed on same password";
                        }

                        OldPass?.Validate(false);
                    }

                    if (OldPass.IsValidate == false || NewPass.IsValidate == false ||
                        ConfirmNewPass.IsValidate == false ||
                        NewPass.IsValidateRelatedField == false
                        || NewPass.GetUnsecureString().Equals(OldPass.GetUnsecureString()))
                    {
                        if (countError == 1)
                        {
                            if (string.IsNullOrEmpty(errorMessage))
                            {
                                errorMessage += "A highlighted field is mandatory";
                            }
                            else
                            {
                                errorMessage += "\nA highlighted field is mandatory";
                            }
                        }

                        if (countError > 1)
                        {
                            if (string.IsNullOrEmpty(errorMessage))
                            {
                                errorMessage += "All highlighted fields are mandatory";
                            }
                            else
                            {
                                errorMessage += "\nAll highlighted fields are mandatory";
                            }
                        }

                        MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                            new AlertMessageArgs(errorMessage, AlertMessage.MessageLevelType.ERROR));
                        return;
                    }

                    if (IsChangePassRequest)
                    {
                        return;
                    }

                    IsChangePassRequest = true;
                    List<KeyValuePair<string, string>> header =
                        new List<KeyValuePair<string, string>>();
                    header.Add(new KeyValuePair<string, string>("authorization", UserConfig.Token));
                    var dto = JsonConvert.SerializeObject(new ChangePassDTO(OldPass.GetUnsecureString(),
                        NewPass.GetUnsecureString()));
                    _changePassRequest.CreateRequest(RequestUrlType.CHANGE_PASS, WebRequestType.POST, null,
                        header, dto, ResponseForChangePass);
                });
            }
        }
        
        public ICommand DisconnectMetaMask
        {
            get { return new RelayCommand((res) => MetaMask?.Disconnect()); }
        }

        #endregion

        #region Request Answers

        private void ResponseForChangePass(RequestState obj)
        {
            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Password was changed!",
                            AlertMessage.MessageLevelType.SUCCESS));
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs(obj.Error.GetDescription(), AlertMessage.MessageLevelType.ERROR));
                    break;
            }

            IsChangePassRequest = false;
        }

        private void ResponseForChangeAcc(RequestState obj)
        {
            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Acc info updated!",
                            AlertMessage.MessageLevelType.SUCCESS));
                    UserConfig.Instance.DorranixUserLogIn(obj.GetSuccessObj<DorranixUserDTO>(), false);
                    Init();
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs(obj.Error.GetDescription(), AlertMessage.MessageLevelType.ERROR));
                    break;
            }

            IsChangeAccRequest = false;
        }

        #endregion

        #region Support Methods

        private void Init()
        {
            NickName.TextValue = UserConfig.Instance?.GetNickName;
            FirstName.TextValue = UserConfig.Instance?.GetFirstName;
            LastName.TextValue = UserConfig.Instance?.GetLastName;
            // The page is kept between visits, and the user may have changed since.
            IsConnectedMetaMask = MetaMask != null && MetaMask.IsConnectedMetaMask;
            ProfileInfo?.Init();
        }

        private bool IsSameUser(SignedUserInfo user)
        {
            if (user == null || user.IsEmpty || user.TypeSignIn != SignInType.DORRANIX_USER)
            {
                return false;
            }

            return user.FirstName.Equals(FirstName.TextValue) &&
                   user.LastName.Equals(LastName.TextValue) && user.NickName.Equals(NickName.TextValue);
        }

        private void OnDisconnectedMetaMask()
        {
            IsConnectedMetaMask = false;
            OpenSeaCollectionControl?.DisconnectMetaMask();
        }

        private void OnConnectedMetaMask(string obj)
        {
            IsConnectedMetaMask = true;
            OpenSeaCollectionControl?.ConnectMetaMask();
        }
        
        private void ValidateAndSaveAcc(object res)
        {
            FirstName.Validate();
            LastName.Validate();
            NickName.Validate();
            int countError = 0;
            if (FirstName.IsValidate == false) countError++;
            if (LastName.IsValidate == false) countError++;
            if (NickName.IsValidate == false) countError++;
            if (NickName.IsValidate == false || FirstName.IsValidate == false ||
                LastName.IsValidate == false)
            {
                if (countError == 1)
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("A highlighted field is mandatory!", AlertMessage.MessageLevelType.ERROR));
                if (countError > 1)
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("All highlighted fields are mandatory!", AlertMessage.MessageLevelType.ERROR));
                return;
            }

            LauncherUserDTO user = new LauncherUserDTO(FirstName.TextValue, LastName.TextValue, NickName.TextValue);
            if (IsSameUser(UserConfig.Instance.SignInUserInfo))
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs("Nothing changed!", AlertMessage.MessageLevelType.EXCEPTION));
                return;
            }

            if (IsChangeAccRequest)
            {
                return;
            }

            IsChangeAccRequest = true;
            List<KeyValuePair<string, string>> header =
                new List<KeyValuePair<string, string>>();
            header.Add(new KeyValuePair<string, string>("authorization", UserConfig.Token));

            _changeAccRequest.CreateRequest(RequestUrlType.MANAGE_ACC, WebRequestType.PUT, null,
                header, user, ResponseForChangeAcc);
        }

        #endregion
    }
}
