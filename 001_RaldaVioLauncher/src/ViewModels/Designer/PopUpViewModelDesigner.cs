/*
 * Preset main pop-up view model that is open, visible and set to MainPopUpType.CHANGE_PASSWORD.
 * Each read of InstanceDesigner returns a new instance with these values.
 */
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels.Pages;
using System.Windows;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class PopUpViewModelDesigner : ViewModels.PopUp.MainPopUpViewModel
    {
        public static PopUpViewModelDesigner InstanceDesigner
        {
            get { return new PopUpViewModelDesigner(); }
        }

        public PopUpViewModelDesigner()
        {
            IsOpenView = true;
            EnabledStatus = Visibility.Visible;
            PopUpType = MainPopUpType.CHANGE_PASSWORD;
        }
    }
}
