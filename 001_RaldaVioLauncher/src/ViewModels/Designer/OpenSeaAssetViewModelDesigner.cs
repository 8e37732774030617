/*
 * Preset asset view model with IsLoaded set to false. Each read of InstanceDesigner returns a new
 * one.
 */
namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class OpenSeaAssetViewModelDesigner : ViewModels.Pages.OpenSea.OpenSeaAssetViewModel
    {
        public static OpenSeaAssetViewModelDesigner InstanceDesigner
        {
            get { return new OpenSeaAssetViewModelDesigner(); }
        }

        public OpenSeaAssetViewModelDesigner()
        {
            IsLoaded = false;
        }
    }
}
