/*
 * Preset launcher status view model with a fixed title and build version. Each read of
 * InstanceDesigner gives a new instance.
 */
namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class LauncherStatusViewDesigner : ViewModels.LauncherStatusViewModel
    {
        public static LauncherStatusViewDesigner InstanceDesigner
        {
            get { return new LauncherStatusViewDesigner(); }
        }

        public LauncherStatusViewDesigner()
        {
            // A value of 50 sits at the midpoint of the Minimum 0 to Maximum 100 range set below.
            ProgressValue = 50;
            Minimum = 0;
            Maximum = 100;
            ProgressTitle = "READY TO LOGIN";
            BuildVersion = "0.0.0.0";
        }
    }
}
