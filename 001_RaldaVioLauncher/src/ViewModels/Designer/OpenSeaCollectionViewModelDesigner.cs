/*
 * Preset collection view model in its fully populated state: connected, with a collection selected
 * and both collections and assets loaded. It fills CollectionContainer with 25 collection item
 * view models and AssetContainer with 16 default asset view models. As with the other preset
 * types, InstanceDesigner returns a new instance on each read.
 */
namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class OpenSeaCollectionViewModelDesigner : Pages.OpenSea.OpenSeaCollectionViewModel
    {
        public static OpenSeaCollectionViewModelDesigner InstanceDesigner
        {
            get { return new OpenSeaCollectionViewModelDesigner(); }
        }

        public OpenSeaCollectionViewModelDesigner()
        {
            // These four flags are the opposite of the nested collection view model in
            // ManageAccountViewModelDesigner, which sets all of them to false.
            IsCollectionLoaded = true;
            IsAssetLoaded = true;
            IsConnectedMetaMask = true;
            IsSelectedCollection = true;
            // This assigns a new collection rather than adding to an existing one. Only the first
            // of the 25 entries has IsSelected set; the other 24 keep their type's default.
            CollectionContainer = new System.Collections.ObjectModel.ObservableCollection<Pages.OpenSea.OpenSeaItemCollectionViewModel>()
            {
               new Pages.OpenSea.OpenSeaItemCollectionViewModel{  IsSelected = true },
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel(),
               new Pages.OpenSea.OpenSeaItemCollectionViewModel()
            };
            // All 16 assets use the parameterless constructor, so each keeps that type's default
            // state, unlike OpenSeaAssetViewModelDesigner, which sets IsLoaded to false.
            AssetContainer = new System.Collections.ObjectModel.ObservableCollection<Pages.OpenSea.OpenSeaAssetViewModel>()
            {
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel(),
               new Pages.OpenSea.OpenSeaAssetViewModel()
            };
        }
    }
}
