using RaldaVio.Launcher.Models.MainPage.Account;
using RaldaVio.Launcher.ViewModels.Events;
using RaldaVio.Launcher.ViewModels.Pages.News;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    /// <summary>
    /// DataContext of MainPageView: the account area, the run panel, the news and the events.
    /// </summary>
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel()
        {
            AccountViewModel = new AccountViewModel(this);
            RunViewModel = new RunViewModel();
            NewsViewModel = new NewsViewModel();
            EventViewModel = new EventViewModel();
        }

        public AccountViewModel AccountViewModel { get; }
        public RunViewModel RunViewModel { get; }
        public NewsViewModel NewsViewModel { get; }
        public EventViewModel EventViewModel { get; }

        /// <summary>
        /// The account Frame must have reached AccountViewModel.PageLoaded first.
        /// </summary>
        public void SwitchAccountPage(AccountPageType accountPageType)
        {
            AccountViewModel.UpdatePage(accountPageType);
        }
    }
}
