/*
 * Preset account-management view model. It has default profile and wallet view models and a
 * collection view model in its empty, unconnected state.
 */
using RaldaVio.Launcher.ViewModels.Pages;
using RaldaVio.Launcher.ViewModels.Pages.OpenSea;
using System.Collections.ObjectModel;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class ManageAccountViewModelDesigner : ManageAccViewModel
    {
        public static ManageAccountViewModelDesigner InstanceDesigner
        {
            get { return new ManageAccountViewModelDesigner(); }
        }

        public ManageAccountViewModelDesigner()
        {
            ProfileInfo = new Pages.Profile.ProfileInfoViewModel();
            MetaMask = new MetaMaskViewModel();
            // All four state flags are false. The container holds six collection items, and only
            // the first has IsSelected set.
            OpenSeaCollectionControl = new OpenSeaCollectionViewModel
            {
                IsCollectionLoaded = false,
                IsSelectedCollection = false,
                IsAssetLoaded = false,
                IsConnectedMetaMask = false,
                CollectionContainer = new ObservableCollection<OpenSeaItemCollectionViewModel>()
                {
                   new OpenSeaItemCollectionViewModel{  IsSelected = true },
                   new OpenSeaItemCollectionViewModel(),
                   new OpenSeaItemCollectionViewModel(),
                   new OpenSeaItemCollectionViewModel(),
                   new OpenSeaItemCollectionViewModel(),
                   new OpenSeaItemCollectionViewModel()
                }
            };

            // This sets the view model's own connection flag, which is separate from the flag on
            // the nested collection view model.
            IsConnectedMetaMask = false;
        }
    }
}
