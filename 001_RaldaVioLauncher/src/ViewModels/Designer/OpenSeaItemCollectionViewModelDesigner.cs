/*
 * Preset collection item that is selected but not loaded. Each read of InstanceDesigner returns a
 * new one.
 */
using RaldaVio.Launcher.ViewModels.Pages.OpenSea;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class OpenSeaItemCollectionViewModelDesigner : OpenSeaItemCollectionViewModel
    {
        public static OpenSeaItemCollectionViewModelDesigner InstanceDesigner
        {
            get { return new OpenSeaItemCollectionViewModelDesigner(); }
        }

        public OpenSeaItemCollectionViewModelDesigner()
        {
            IsSelected = true;
            IsLoaded = false;
        }
    }
}
