/*
 * Preset alert view model with a fixed message, an error icon and fixed colours, set to visible.
 * The static property returns a new instance on each read.
 */
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels.PopUp;
using System.Windows;
using System.Windows.Media;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class AlertMessageDesigner : AlertMessageViewModel
    {
        public static AlertMessageDesigner InstanceDesigner
        {
            get { return new AlertMessageDesigner(); }
        }

        public AlertMessageDesigner()
        {
            Message = "Alert Message Designer";
            // Builds a WPF pack-style resource path, /AssemblyName;component/..., so the icon
            // resolves from the assembly named by App.GetAppName.
            IconURL = "/" + App.GetAppName + ";component/Images/AlertIcons/Icons_Error.png";
            BackgroundColor = Color.FromRgb(204, 232, 244);
            TimerColor = Color.FromRgb(164, 195, 211);
            TextColor = Color.FromRgb(73, 131, 169);
            BorderColor = Color.FromRgb(161, 191, 199);
            EnabledStatus = Visibility.Visible;
        }
    }
}
