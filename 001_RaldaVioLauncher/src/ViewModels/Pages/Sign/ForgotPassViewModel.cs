using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using System.Collections.Generic;
using System.Windows.Input;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Models.MainPage.Account;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;

namespace RaldaVio.Launcher.ViewModels.Pages.Sign
{
    public class ForgotPassViewModel : ViewModelBase
    {
        #region Fields

        private TextFieldViewModel _email;
        private bool _isForgotPassRequest;
        private CustomWebRequest _forgotPassRequest;

        #endregion

        #region Constructors

        public ForgotPassViewModel()
        {
            _forgotPassRequest = new CustomWebRequest();
            Email = new TextFieldViewModel();
            IsForgotPassRequest = false;
        }

        #endregion

        #region Properties

        public TextFieldViewModel Email
        {
            get => _email;
            set
            {
                if (Equals(_email, value)) return;
                _email = value;
                OnPropertyChanged(nameof(RestorePass));
                OnPropertyChanged();
            }
        }
        
        public bool IsForgotPassRequest
        {
            get => _isForgotPassRequest;
            set
            {
                if (_isForgotPassRequest == value) return;
                _isForgotPassRequest = value;
                OnPropertyChanged(nameof(RestorePass));
                OnPropertyChanged();
            }
        }
        
        #endregion

        #region Server Request Methods

        public override void UnLoad()
        {
            base.UnLoad();
            _forgotPassRequest?.Dispatch();
            IsForgotPassRequest = false;
        }
        
        #endregion

        #region Commands

        public ICommand ClosePage
        {
            get { return new RelayCommand((res) => UnLoad()); }
        }
        
        public ICommand BackToLogin
        {
            get { return new RelayCommand(delegate(object res)
                {
                    MainWindowViewModel.Instance?.SwitchAccountPage(AccountPageType.LOG_IN);
                }); }
        }

        public ICommand RestorePass
        {
            get
            {
                return new RelayCommand(res =>
                {
                    Email.Validate();
                    if (Email.IsValidate == false)
                    {
                        MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                            new AlertMessageArgs("A highlighted field is mandatory!", AlertMessage.MessageLevelType.ERROR));
                        return;
                    }

                    if (IsForgotPassRequest)
                    {
                        return;
                    }

                    IsForgotPassRequest = true;
                    List<KeyValuePair<string, string>> header =
                        new List<KeyValuePair<string, string>>()
                        {
                            new KeyValuePair<string, string>("?email=", Email.TextValue)
                        };

                    _forgotPassRequest.CreateRequest(RequestUrlType.FORGOT_PASS, WebRequestType.POST, header, null,
                        null, EndRequest);
                });
            }
        }

        private void EndRequest(RequestState obj)
        {
            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.MAIN_POP_UP, MainPopUpType.CHANGE_PASSWORD);
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs(obj.Error.GetMessage(), AlertMessage.MessageLevelType.ERROR));
                    Debugger.Log("User can`t restore pass : " + obj.Error.GetLogMessage());
                    break;
            }

            IsForgotPassRequest = false;
        }

        #endregion
    }
}
