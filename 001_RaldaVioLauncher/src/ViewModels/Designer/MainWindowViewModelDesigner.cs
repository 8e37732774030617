/*
 * Preset main window view model on the MAIN page, with account management enabled and both account
 * creation and the loader disabled.
 */
using RaldaVio.Launcher.Models.Pages;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels.Pages;
using RaldaVio.Launcher.ViewModels.PopUp;
using System.Windows;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class MainWindowViewModelDesigner : ViewModels.MainWindowViewModel
    {
        public static MainWindowViewModelDesigner Instance
        {
            get { return new MainWindowViewModelDesigner(); }
        }

        public MainWindowViewModelDesigner()
        {
            IsEnableCreateAcc = false;
            IsEnableManageAcc = true;
            IsLoaderEnabled = false;
            // Both pop-up view models are new instances in their own default state.
            PatchNotesPopUp = new PatchNotesViewModel();
            MainPopUp = new MainPopUpViewModel();
            CurrentPageType = PageType.MAIN;
        }
    }
}
