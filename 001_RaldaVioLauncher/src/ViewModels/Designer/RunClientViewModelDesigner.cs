/*
 * Preset run view model that needs installing, is not installing yet and has its install button
 * text set. Unlike the other preset types it has no access modifier, so it is internal to its
 * assembly.
 */
using RaldaVio.Launcher.ViewModels.Pages;
using System.Windows;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    class RunClientViewModelDesigner : RunViewModel
    {
        public static RunClientViewModelDesigner InstanceDesigner
        {
            get { return new RunClientViewModelDesigner(); }
        }

        public RunClientViewModelDesigner()
        {
            IsNeedInstall = true;
            IsInstalling = false;
            InstallBtnAlias = "INSTALL CLIENTS";
        }
    }
}
