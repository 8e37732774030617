using System;
using System.Collections.Generic;
using System.Windows.Input;
using RaldaVio.Backend.ExceptionDetail;
using RaldaVio.Backend.Launcher.Feedback;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels.CustomInputField;

namespace RaldaVio.Launcher.ViewModels.Pages.Feedback
{
    /// <summary>
    /// Backs the feedback page: a 1-5 star rating, category, email and text, posted as a
    /// FeedbackModel.
    /// </summary>
    public class FeedbackViewModel : ViewModelBase
    {
        #region PrivateFields

        private StarCollectionViewModel _stars;
        private int _currentCategoryId;
        private List<string> _category;
        private TextFieldViewModel _email;
        private string _feedbackText;
        private bool _isSendFeedbackRequest;
        private CustomWebRequest _feedbackRequest;

        #endregion

        #region Constructions

        public FeedbackViewModel()
        {
            Stars = new StarCollectionViewModel();
            Category = new List<string>()
            {
                "RaldaVio Launcher",
                "RaldaVio 2D",
                "RaldaVio VR",
                "Other"
            };
            Email = new TextFieldViewModel();
            IsSendFeedbackRequest = false;
            _feedbackRequest = new CustomWebRequest();
        }

        #endregion

        #region Properties

        public StarCollectionViewModel Stars
        {
            get => _stars;
            set
            {
                if (Equals(_stars, value)) return;
                _stars = value;
                OnPropertyChanged();
            }
        }

        public int CurrentCategoryId
        {
            get => _currentCategoryId;
            set
            {
                if (_currentCategoryId == value) return;
                _currentCategoryId = value;
                OnPropertyChanged();
            }
        }

        public List<string> Category
        {
            get => _category;
            set
            {
                if (Equals(_category, value)) return;
                _category = value;
                OnPropertyChanged();
            }
        }

        public TextFieldViewModel Email
        {
            get => _email;
            set
            {
                if (Equals(_email, value)) return;
                _email = value;
                OnPropertyChanged();
            }
        }

        public string FeedbackText
        {
            get => _feedbackText;
            set
            {
                if (string.Equals(_feedbackText, value, StringComparison.Ordinal)) return;
                _feedbackText = value;
                OnPropertyChanged();
            }
        }

        public bool IsSendFeedbackRequest
        {
            get => _isSendFeedbackRequest;
            set
            {
                if (_isSendFeedbackRequest == value) return;
                _isSendFeedbackRequest = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region OverrideMethods

        /// <summary>
        /// Clears the form; a new star collection starts with no star chosen.
        /// </summary>
        public override void Reload()
        {
            base.Reload();
            Stars = new StarCollectionViewModel();
            CurrentCategoryId = 0;
            Email.Reload();
            FeedbackText = "";
        }

        #endregion

        #region Commands

        /// <summary>
        /// Validates the feedback as the backend does and posts it.
        /// </summary>
        public ICommand SendFeedback => new RelayCommand(res =>
        {
            if (IsSendFeedbackRequest) return;

            var feedback = new FeedbackModel();
            feedback.Assessment = Stars.GetRate();
            feedback.Category = Category[CurrentCategoryId];
            feedback.Email = Email.TextValue;
            feedback.BodyOfFeedback = FeedbackText;

            try
            {
                feedback.Validate();
            }
            catch (ProblemDetailException e)
            {
                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs(e.Description, MessageLevelType.ERROR));
                return;
            }

            IsSendFeedbackRequest = true;
            _feedbackRequest.CreateRequest(RequestUrlType.FEEDBACK, WebRequestType.POST, null, null,
                feedback, ResponseForFeedback);
        });

        #endregion

        #region PrivateMethods

        private void ResponseForFeedback(RequestState obj)
        {
            IsSendFeedbackRequest = false;

            switch (obj.Status)
            {
                case ResponseStatus.SUCCESS:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.MAIN_POP_UP, MainPopUpType.FEEDBACK);
                    Reload();
                    break;
                case ResponseStatus.ERROR:
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                        new AlertMessageArgs(obj.Error.GetDescription(), MessageLevelType.ERROR));
                    break;
            }
        }

        #endregion
    }
}
