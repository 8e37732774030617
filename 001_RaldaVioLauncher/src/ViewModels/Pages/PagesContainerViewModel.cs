/*
 * Manages the launcher's top-level pages shown in one Frame. Each page is created lazily on first
 * use and cached by PageType, so later switches reuse the same instance and its state. Setting
 * CurrentPageType stores the type, then SwitchPage builds or fetches the page and sets CurrentPage
 * for the view to bind. The starting page depends on whether the agreements were accepted.
 * GetViewModelOfPage lets other code reach a cached page's view model without building the page.
 */
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;
using System.Collections.Generic;
using System.Windows.Controls;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.Pages;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    public class PagesContainerViewModel : ViewModelBase
    {
        #region variables
        private PageType _currentPageType;
        
        /// <summary>
        /// Cache of built pages. An entry, once added, is never removed or rebuilt here.
        /// </summary>
        private Dictionary<PageType, Page> _pageContainer = new Dictionary<PageType, Page>();
        
        private Page _currentPage;
        private Frame _pagesViewer;
        #endregion

        #region constructors
        /// <summary>
        /// Setting the property rather than the field runs SwitchPage, so the first page is built
        /// and CurrentPage is set during construction.
        /// </summary>
        public PagesContainerViewModel() : base()
        {
            if (StorageDataHelper.AcceptedAgreements)
            {
                CurrentPageType = PageType.MAIN;
            }
            else
            {
                CurrentPageType = PageType.AGREEMENTS;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Backing accessor that only stores the value and raises notices. CurrentPageType wraps it
        /// and also switches the page.
        /// </summary>
        private PageType StoredPageType
        {
            get { return _currentPageType; }
            set
            {
                if (_currentPageType == value)
                {
                    return;
                }
                _currentPageType = value;
                OnPropertyChanged(nameof(CurrentPageType));
                OnPropertyChanged(nameof(BackToMain));
                OnPropertyChanged(nameof(_currentPageType));
            }
        }
        public PageType CurrentPageType
        {
            get => StoredPageType;
            set
            {
                if (CurrentPageType == value)
                {
                    return;
                }
                // Store first: SwitchPage reads _currentPageType, so it must already hold the new
                // type.
                StoredPageType = value;
                SwitchPage();
                OnPropertyChanged(nameof(BackToMain));
                OnPropertyChanged(nameof(CurrentPageType));
            }
        }

        public Page CurrentPage
        {
            get => _currentPage;
            set
            {
                if (Equals(this._currentPage, value))
                {
                    return;
                }
                _currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
            }
        }

        #region protected
        private Frame PagesViewerFrame
        {
            get { return _pagesViewer; }
            set
            {
                if (Equals(this._pagesViewer, value))
                {
                    return;
                }
                this._pagesViewer = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(_pagesViewer));
            }
        }
        #endregion

        public System.Windows.Input.ICommand PageLoaded
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // The Frame arrives as the command parameter. A non-Frame parameter leaves the
                    // field null and attaches no handler.
                    PagesViewerFrame = res as Frame;
                    if (PagesViewerFrame != null)
                    {
                        PagesViewerFrame.Navigated += PageChanged;
                    }
                });
            }
        }

        public System.Windows.Input.ICommand BackToMain
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // Does nothing while the agreements page is showing, so the user cannot leave
                    // it this way. From any other page the menu is reset and MAIN is shown.
                    if (CurrentPageType == PageType.AGREEMENTS && CurrentPageType != PageType.MAIN)
                    {
                        return;
                    }
                    MainWindowViewModel.Instance.ResetMenu();
                    CurrentPageType = PageType.MAIN;
                });
            }
        }
        #endregion

        #region methods
        private void PageChanged(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (PagesViewerFrame == null)
            {
                return;
            }

            // Removing the back entry after each navigation keeps the Frame's journal empty, so
            // cached pages are not also held by history.
            if (PagesViewerFrame.NavigationService.CanGoBack)
            {
                PagesViewerFrame.NavigationService.RemoveBackEntry();
            }
        }

        private void SwitchPage()
        {
            // A page is built only on its first visit; later visits take the cached instance.
            if (!IsHavePage(_currentPageType))
            {
                GeneratePage(_currentPageType);
            }

            CurrentPage = _pageContainer[_currentPageType];
        }

        private bool IsHavePage(PageType typeOfPage)
        {
            if (_pageContainer == null)
            {
                return false;
            }

            return _pageContainer.ContainsKey(typeOfPage);
        }

        /// <summary>
        /// Builds the view for a type and stores it. The null check and ContainsKey test make
        /// repeat calls harmless. A type with no case stores null, and SwitchPage then sets
        /// CurrentPage to null.
        /// </summary>
        private void GeneratePage(PageType typeOfPage)
        {
            if (_pageContainer == null)
            {
                _pageContainer = new Dictionary<PageType, Page>();
            }

            if (_pageContainer.ContainsKey(typeOfPage))
            {
                return;
            }

            Page tmpPage = null;

            switch (typeOfPage)
            {
                case PageType.MAIN:
                    {
                        tmpPage = new Views.MainPageView();
                    }
                    break;

                case PageType.AGREEMENTS:
                    {
                        tmpPage = new Views.Pages.AgreementsView();
                    }
                    break;
                case PageType.FEEDBACK:
                    {
                        tmpPage = new Views.Pages.Feedback.FeedbackView();
                        break;
                    }
                case PageType.BUG_REPORT:
                    {
                        tmpPage = new Views.Pages.BugReport.BugReportView();
                        break;
                    }
                case PageType.CREATE_ACCOUNT:
                    {
                        tmpPage = new Views.Pages.CreateAccountView();
                        break;
                    }
                case PageType.MANAGE_ACCOUNT:
                    {
                        tmpPage = new Views.Pages.ManageAccountView();
                        break;
                    }
                case PageType.ABOUT_DORRANIX:
                    {
                        tmpPage = new Views.Pages.AboutDorranix();
                        break;
                    }
                case PageType.LIVE_WORLD_MAP:
                    {
                        tmpPage = new Views.Pages.LiveMap.LiveMapView();
                        break;
                    }
                case PageType.OPTIONS:
                    {
                        tmpPage = new Views.Pages.SettingsView();
                        break;
                    }
                case PageType.AVATAR_SELECTION:
                {
                    tmpPage = new Views.Pages.AvatarSelection.AvatarSelectionView();
                    break;
                }
            }

            _pageContainer.Add(typeOfPage, tmpPage);
        }

        /// <summary>
        /// Returns null instead of building a page, so callers only see pages that have already
        /// been shown.
        /// </summary>
        private Page GetPage(PageType typeOfPage)
        {
            return IsHavePage(typeOfPage) ? _pageContainer[typeOfPage] : null;
        }

        /// <summary>
        /// Returns null when the page isn't cached yet or its DataContext isn't a T. For example,
        /// asking for FEEDBACK before it was ever opened gives null.
        /// </summary>
        public T GetViewModelOfPage<T>(PageType typeOfPage) where T : ViewModelBase
        {
            return GetPage(typeOfPage)?.DataContext as T;
        }
        #endregion
    }
}
