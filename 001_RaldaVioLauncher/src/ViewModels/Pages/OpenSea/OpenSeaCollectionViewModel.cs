/*
 * Drives a page that lists the wallet's collections and, for the chosen collection, its assets.
 * PageLoaded captures the horizontal ScrollViewer, reads the connection flag from UserConfig and
 * asks Control for collections. Control answers through its OnGetCollection and OnGetAssets
 * callbacks, which refill the two observable containers. Clicking a collection tile calls
 * OnSelectedCollectionItem, which keeps a single selection and requests that collection's assets.
 * Connecting, disconnecting and logging out either refill or clear the containers.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.OpenSea;
using RaldaVio.Launcher.Models.User;

namespace RaldaVio.Launcher.ViewModels.Pages.OpenSea
{
    public class OpenSeaCollectionViewModel : ViewModelBase
    {
        ObservableCollection<OpenSeaItemCollectionViewModel> _openSeaCollection;
        ObservableCollection<OpenSeaAssetViewModel> _openSeaAsset;

        bool _isCollectionLoaded;
        bool _isAssetLoaded;
        bool _isConnectedMetaMask;
        bool _isSelectedCollection;

        /// <summary>
        /// The constructor subscribes to both result events on this object, so replies arrive in
        /// GetCollection and GetAsset.
        /// </summary>
        public OpenSeaControl Control;

        /// <summary>
        /// Holds the last clicked tile so that picking a different one can deselect it.
        /// </summary>
        OpenSeaItemCollectionViewModel _currentSelectedCollection;

        ScrollViewer _contentViewer;

        public OpenSeaCollectionViewModel()
        {
            Control = new OpenSeaControl();
            Control.OnGetCollection += GetCollection;
            Control.OnGetAssets += GetAsset;

            CollectionContainer = new ObservableCollection<OpenSeaItemCollectionViewModel>();
            AssetContainer = new ObservableCollection<OpenSeaAssetViewModel>();
        }

        public ObservableCollection<OpenSeaItemCollectionViewModel> CollectionContainer
        {
            get => _openSeaCollection;
            set
            {
                if (Equals(CollectionContainer, value))
                    return;
                _openSeaCollection = value;
                OnPropertyChanged(nameof(CollectionContainer));
            }
        }

        public ObservableCollection<OpenSeaAssetViewModel> AssetContainer
        {
            get => _openSeaAsset;
            set
            {
                if (Equals(AssetContainer, value))
                    return;
                _openSeaAsset = value;
                OnPropertyChanged(nameof(AssetContainer));
            }
        }

        public bool IsCollectionLoaded
        {
            get => _isCollectionLoaded;
            set
            {
                if (_isCollectionLoaded == value)
                    return;

                _isCollectionLoaded = value;
                OnPropertyChanged(nameof(IsCollectionLoaded));
            }
        }

        public bool IsAssetLoaded
        {
            get => _isAssetLoaded;
            set
            {
                if (_isAssetLoaded == value)
                    return;

                _isAssetLoaded = value;
                OnPropertyChanged(nameof(IsAssetLoaded));
            }
        }

        public bool IsConnectedMetaMask
        {
            get => _isConnectedMetaMask;
            set
            {
                if (_isConnectedMetaMask == value)
                    return;

                _isConnectedMetaMask = value;
                // PageLoaded is raised together with the connection flag so bindings take a fresh
                // command.
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(IsConnectedMetaMask));
            }
        }

        public bool IsSelectedCollection
        {
            get => _isSelectedCollection;
            set
            {
                if (_isSelectedCollection == value)
                    return;

                _isSelectedCollection = value;
                OnPropertyChanged(nameof(IsSelectedCollection));
            }
        }

        public ICommand PageLoaded
        {
            get => new RelayCommand(res =>
            {
                // The viewer is captured, and the wheel handler attached, only on the first load,
                // so repeated loads do not add duplicate handlers.
                if (_contentViewer == null)
                {
                    _contentViewer = (ScrollViewer)res;
                    _contentViewer.PreviewMouseWheel += _contentViewer_PreviewMouseWheel;
                }

                // Read again on every load, so a connection made elsewhere is picked up. When
                // there is no connection, nothing is requested.
                IsConnectedMetaMask = UserConfig.Instance.IsConnectedMetaMask;
                if (!IsConnectedMetaMask)
                    return;

                // Asks for collections and marks them as loading; GetCollection sets the flag back
                // to true when the reply arrives.
                Control.GetCollections();
                IsCollectionLoaded = false;
            });
        }

        public ICommand PageUnloaded
        {
            get => new RelayCommand(res =>
            {
                UnLoad();
            });
        }

        public ICommand MoveLeft
        {
            get => new RelayCommand(res =>
            {
                _contentViewer?.LineLeft();
            });
        }

        public ICommand MoveRight
        {
            get => new RelayCommand(res =>
            {
                _contentViewer?.LineRight();
            });
        }

        public void ConnectMetaMask()
        {
            // Acts only when the config already reports a connection; otherwise the page is left
            // as it is.
            if (!UserConfig.Instance.IsConnectedMetaMask)
                return;

            IsConnectedMetaMask = true;
            Control.GetCollections();
            IsCollectionLoaded = false;
        }

        public void DisconnectMetaMask()
        {
            // The opposite guard: the page is cleared only once the config reports no connection.
            if(UserConfig.Instance.IsConnectedMetaMask)
                return;

            IsConnectedMetaMask = false;
            
            CollectionContainer.Clear();
            AssetContainer.Clear();
        }

        void _contentViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // Turns the vertical wheel into horizontal steps. Wheel up (a positive Delta such as
            // 120) moves left, and anything else, including 0, moves right. Setting Handled stops
            // the viewer's own vertical scroll.
            if (e.Delta > 0)
                scrollViewer.LineLeft();
            else
                scrollViewer.LineRight();

            e.Handled = true;
        }

        void GetCollection(System.Collections.Generic.List<OpenSeaCollection> collections)
        {
            // The flag is set before the checks, so an empty reply still ends the loading state.
            IsCollectionLoaded = true;
            CollectionContainer?.Clear();
            // A null or empty list is treated as having no wallet connection, which switches the
            // page back to its not-connected state.
            if (collections == null || collections.Count <= 0)
            {
                IsConnectedMetaMask = false;
                return;
            }

            // Each tile gets OnSelectedCollectionItem as its selection callback.
            foreach (OpenSeaCollection collection in collections)
                CollectionContainer.Add(new OpenSeaItemCollectionViewModel(collection.image_url, collection.slug, collection.owned_asset_count, OnSelectedCollectionItem));
        }

        void GetAsset(OpenSeaAssets assets)
        {
            IsAssetLoaded = true;
            AssetContainer.Clear();

            // A null or empty reply leaves the asset list empty after the Clear above.
            if (assets == null || assets.assets.Count <= 0)
                return;

            foreach (OpenSeaAsset asset in assets.assets)
                AssetContainer.Add(new OpenSeaAssetViewModel(asset));
        }

        void OnSelectedCollectionItem(OpenSeaItemCollectionViewModel selectedCollection)
        {
            // Keeps at most one tile selected: a different previous tile is deselected, while
            // clicking the same tile leaves its state to the tile itself.
            if (_currentSelectedCollection != null && _currentSelectedCollection != selectedCollection)
                _currentSelectedCollection.IsSelected = false;

            _currentSelectedCollection = selectedCollection;

            // Copies the clicked tile's own state, so toggling a tile off reports no selection,
            // but its assets are still requested.
            IsSelectedCollection = selectedCollection.IsSelected;
            IsAssetLoaded = false;
            // The slug and asset count go into the request, and the reply comes back through
            // GetAsset.
            Control?.GetAssets(selectedCollection.Slug, selectedCollection.AssetCount);
        }

        public override void UserLogOut()
        {
            // Logging out empties both lists and leaves the connection and loading flags
            // unchanged.
            CollectionContainer?.Clear();
            AssetContainer?.Clear();
        }
    }
}
