/*
 * Hosts the account area inside a WPF Frame and chooses which sub-page it shows, from the login
 * flag or from calls by other view models. The view passes its Frame through the PageLoaded
 * command. From then on the frame is held in a private field, its Navigated event clears back
 * history, and CheckLoggedIn picks the login or profile page. Each page type maps to a freshly
 * built view whose DataContext is one of the child view models created once in the constructor, so
 * switching pages keeps their state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RaldaVio.Backend.Login;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.MainPage;
using RaldaVio.Launcher.Models.MainPage.Account;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.ViewModels.Pages.Profile;
using RaldaVio.Launcher.ViewModels.Pages.Sign;
using RaldaVio.Launcher.Views.MainPage.Sign;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    public class AccountViewModel : ViewModelBase
    {
        #region variables
        public ProfileViewModel Profile;
        public ForgotPassViewModel ForgotPassword;
        public LogInViewModel LogIn;
        public MetaMaskViewModel MetaMask;

        /// <summary>
        /// Selects which view UpdatePage builds. It starts as NONE, for which UpdatePage returns
        /// null and the frame gets no content.
        /// </summary>
        public AccountPageType PageType;

        private ViewModelBase _currentContent;
        private MainPageViewModel _mainPageViewModel;

        #region protected
        private Frame _dynamicContent;
        #endregion
        #endregion

        #region delegates
        #endregion

        #region events
        #endregion

        #region constructors
        public AccountViewModel(MainPageViewModel mainPageViewModel)
        {
            PageType = AccountPageType.NONE;
            _mainPageViewModel = mainPageViewModel;

            Profile = new ProfileViewModel();
            ForgotPassword = new ForgotPassViewModel();
            LogIn = new LogInViewModel();
            // Uses the shared static Instance rather than a new object, so every holder of
            // Instance sees the same wallet state. If Instance was never assigned, this field is
            // null.
            MetaMask = MetaMaskViewModel.Instance;
        }
        #endregion

        #region properties
        public ViewModelBase CurrentContent
        {
            get => _currentContent;
            set
            {
                if (Equals(this._currentContent, value))
                {
                    return;
                }
                _currentContent = value;
                OnPropertyChanged(nameof(CurrentContent));
            }
        }

        private Frame DynamicContentFrame
        {
            get { return _dynamicContent; }
            set
            {
                if (Equals(this._dynamicContent, value))
                {
                    return;
                }
                _dynamicContent = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(_dynamicContent));
            }
        }

        public ICommand PageLoaded
        {
            get
            {
                // A new RelayCommand is built on each read of the property. The command parameter
                // is expected to be the Frame; anything else makes the cast null and the command
                // stops after clearing the field.
                return new RelayCommand((res) =>
                {
                    if (DynamicContentFrame != null)
                    {
                        // Detach from the previous frame first, so a repeated load leaves neither
                        // an old frame subscribed nor the handler attached twice.
                        DynamicContentFrame.Navigated -= DynamicContentChanged;
                    }
                    DynamicContentFrame = res as Frame;
                    if (DynamicContentFrame == null)
                    {
                        return;
                    }

                    DynamicContentFrame.Navigated += DynamicContentChanged;

                    // Each time a frame arrives, the first page is picked again from the current
                    // login flag.
                    CheckLoggedIn(UserConfig.IsUserLoggedIn);
                });
            }
        }
        #endregion

        #region methods
        private void CheckLoggedIn(bool isUserLoggedIn)
        {
            if (isUserLoggedIn)
            {
                PageType = AccountPageType.PROFILE_INFO;
            }
            else
            {
                PageType = AccountPageType.LOG_IN;
            }

            if (DynamicContentFrame == null)
            {
                return;
            }
            DynamicContentFrame.Content = UpdatePage();
        }

        /// <summary>
        /// Lets other code switch the sub-page. A frame must already have come through PageLoaded,
        /// because this writes to the frame without a null check.
        /// </summary>
        public void UpdatePage(AccountPageType pageType)
        {
            PageType = pageType;
            DynamicContentFrame.Content = UpdatePage();
        }

        /// <summary>
        /// Builds a new view on each call, so the Frame never reuses a view instance; the
        /// long-lived view models carry the state. Any type not listed, including NONE, yields
        /// null.
        /// </summary>
        private Page UpdatePage()
        {
            switch (PageType)
            {
                case AccountPageType.LOG_IN:
                {
                    return new LogInView {DataContext = LogIn};
                }
                case AccountPageType.PROFILE_INFO:
                {
                    return new Views.MainPage.Profile.ProfileView {DataContext = Profile};
                }
                case AccountPageType.FORGOT_PASSWORD:
                {
                    return new ForgotPasswordView {DataContext = ForgotPassword};
                }
                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs after each navigation. Dropping the single back entry keeps the frame's journal
        /// empty, so earlier sub-page views are not held in history.
        /// </summary>
        private void DynamicContentChanged(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (DynamicContentFrame == null)
            {
                return;
            }

            if (DynamicContentFrame.NavigationService.CanGoBack)
            {
                DynamicContentFrame.NavigationService.RemoveBackEntry();
            }
        }
        #endregion
    }
}
