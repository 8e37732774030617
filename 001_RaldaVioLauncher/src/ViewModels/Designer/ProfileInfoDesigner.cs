/*
 * Preset profile view model with a fixed user name, balance, karma level and percent, and an
 * ONLINE connection status.
 */
using System.Windows.Media;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class ProfileInfoDesigner : ViewModels.Pages.Profile.ProfileInfoViewModel
    {
        public static ProfileInfoDesigner InstanceDesigner
        {
            get { return new ProfileInfoDesigner(); }
        }

        public ProfileInfoDesigner()
        {
            UserName = "Dorranix User";
            // The balance is a plain string, so the comma is shown exactly as given and no culture
            // formatting is applied.
            MoneyBalance = "30,64";
            KarmaLvl = 2;
            KarmaPercent = 10;
            ConnectStatus = Models.ConnectStatus.ConnectStatusType.ONLINE;
            // An opaque gray: alpha is 255 and each colour channel is 200.
            ConnectionIndicator = new SolidColorBrush(Color.FromArgb(255, 200, 200, 200));
        }
    }
}
