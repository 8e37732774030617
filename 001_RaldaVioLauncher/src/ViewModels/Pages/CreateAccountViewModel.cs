using RaldaVio.Backend.Launcher.Login;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using System;
using System.Windows.Input;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    /// <summary>
    /// The create-account page: the RegistrationAccountDTO fields, posted to CREATE_ACC.
    /// </summary>
    public class CreateAccountViewModel : ViewModelBase
    {
        #region Fields

        private DateTime? _dateOfBirth;
        private bool _isCreateAccRequest;
        private CustomWebRequest _createAccRequest;

        #endregion

        #region Constructors

        public CreateAccountViewModel()
        {
            UserName = new TextFieldViewModel();
            NickName = new TextFieldViewModel();
            FirstName = new TextFieldViewModel();
            LastName = new TextFieldViewModel();
            Email = new TextFieldViewModel();
            Country = new TextFieldViewModel();
            Password = new PasswordFieldViewModel();
            ConfirmPassword = new PasswordFieldViewModel();
            Password.RelatedField = ConfirmPassword;
            ConfirmPassword.RelatedField = Password;
            _createAccRequest = new CustomWebRequest();
        }

        #endregion

        #region Properties

        public TextFieldViewModel UserName { get; }
        public TextFieldViewModel NickName { get; }
        public TextFieldViewModel FirstName { get; }
        public TextFieldViewModel LastName { get; }
        public TextFieldViewModel Email { get; }
        public TextFieldViewModel Country { get; }
        public PasswordFieldViewModel Password { get; }
        public PasswordFieldViewModel ConfirmPassword { get; }

        public DateTime? DateOfBirth
        {
            get => _dateOfBirth;
            set
            {
                if (Equals(_dateOfBirth, value)) return;
                _dateOfBirth = value;
                OnPropertyChanged();
            }
        }

        public bool IsCreateAccRequest
        {
            get => _isCreateAccRequest;
            set
            {
                if (_isCreateAccRequest == value) return;
                _isCreateAccRequest = value;
                OnPropertyChanged(nameof(CreateAcc));
                OnPropertyChanged();
            }
        }

        #endregion

        #region Requests

        public override void UnLoad()
        {
            base.UnLoad();
            _createAccRequest?.Dispatch();
            IsCreateAccRequest = false;
        }

        #endregion

        #region Commands

        public ICommand UnloadPage
        {
            get { return new RelayCommand(obj => UnLoad()); }
        }

        public ICommand OpenTermsConditions
        {
            get { return new RelayCommand(obj => MainWindowViewModel.Instance?.ShowPopUp(PopUpType.TERMS_AND_CONDITION)); }
        }

        public ICommand CreateAcc
        {
            get { return new RelayCommand(ValidateAndCreateAcc); }
        }

        #endregion

        #region Request Answers

        private void ResponseForCreateAcc(RequestState obj)
        {
            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs("Account created! Please Sign In.",
                            AlertMessage.MessageLevelType.SUCCESS));
                    Reload();
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs(obj.Error.GetMessage(), AlertMessage.MessageLevelType.ERROR));
                    break;
            }

            IsCreateAccRequest = false;
        }

        #endregion

        #region Support Methods

        public override void Reload()
        {
            base.Reload();
            UserName.Reload();
            NickName.Reload();
            FirstName.Reload();
            LastName.Reload();
            Email.Reload();
            Country.Reload();
            Password.Reload();
            ConfirmPassword.Reload();
            DateOfBirth = null;
        }

        private void ValidateAndCreateAcc(object res)
        {
            // Country names may hold spaces, so only an empty country fails.
            if (string.IsNullOrEmpty(Country.TextValue)) Country.Validate(false);
            int countError = Country.IsValidate ? 0 : 1;
            foreach (TextFieldViewModel field in new[] { UserName, NickName, FirstName, LastName, Email })
            {
                if (!field.Validate()) countError++;
            }
            if (!Password.Validate()) countError++;
            if (!ConfirmPassword.Validate()) countError++;
            if (DateOfBirth == null) countError++;

            string errorMessage = "";
            if (!Password.ValidateRelatedField())
            {
                Password.Validate(false);
                ConfirmPassword.Validate(false);
                errorMessage = "Input passwords don`t match";
            }

            if (countError > 0 || !string.IsNullOrEmpty(errorMessage))
            {
                if (countError > 0)
                {
                    errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : "\n") +
                        (countError == 1 ? "A highlighted field is mandatory!" : "All highlighted fields are mandatory!");
                }
                if (DateOfBirth == null)
                {
                    errorMessage += "\nDate of birth is mandatory!";
                }

                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs(errorMessage, AlertMessage.MessageLevelType.ERROR));
                return;
            }

            if (IsCreateAccRequest)
            {
                return;
            }

            IsCreateAccRequest = true;
            var account = new RegistrationAccountDTO
            {
                UserName = UserName.TextValue,
                NickName = NickName.TextValue,
                FirstName = FirstName.TextValue,
                LastName = LastName.TextValue,
                Email = Email.TextValue,
                Country = Country.TextValue,
                DateOfBirth = DateOfBirth.Value,
                Password = Password.GetUnsecureString()
            };
            _createAccRequest.CreateRequest(RequestUrlType.CREATE_ACC, WebRequestType.POST, null, null,
                account, ResponseForCreateAcc);
        }

        #endregion
    }
}
