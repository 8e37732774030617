/*
 * Supplies design-time sample data for one avatar item: a packaged female avatar preview image,
 * shown as already loaded and selected.
 */
using System;
using RaldaVio.Launcher.ViewModels.Pages.AvatarSelection;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class AvatarItemViewModelDesigner: AvatarItemViewModel
    {
        /// <summary>
        /// Returns a new instance on each read, not a shared one.
        /// </summary>
        public static AvatarItemViewModelDesigner InstanceDesigner => new AvatarItemViewModelDesigner();

        public AvatarItemViewModelDesigner()
        {
            AvatarPreview = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/RaldaVio Launcher;component/Images/AvatarsPreview/Female/Female_AAC.png"));

            IsLoaded = true;
            IsSelected = true;
        }
    }
}
