/*
 * Backs one asset tile in a grid: it downloads the asset's image, tracks when the tile is ready,
 * and opens a details view for it. The constructor starts an asynchronous image download, and the
 * completion handler converts the bytes and sets IsLoaded, which gates OpenInfo. The view passes
 * its details element through PageLoaded, which builds an OpenSeaAssetInfo and binds it to that
 * element. Opening the details marks the tile selected, and the info's OnClosed event deselects it
 * again.
 */
using System;
using System.Net;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.OpenSea;

namespace RaldaVio.Launcher.ViewModels.Pages.OpenSea
{
    public class OpenSeaAssetViewModel : ViewModelBase
    {
        /// <summary>
        /// _isLoaded drives the UI, while _isLoadedImage records that the image step has finished,
        /// so the string-download handler sets IsLoaded only after that step.
        /// </summary>
        bool _isLoaded;
        bool _isLoadedImage;
        bool _isSelected;
        BitmapImage _imageUrl;

        OpenSeaAssetInfo _assetInfo;

        OpenSeaAsset _openSeaAsset;
        OpenSeaAssetInfoElements _openSeaElements;

        /// <summary>
        /// Leaves every field null and runs no download, so IsLoaded stays false and OpenInfo
        /// ignores clicks.
        /// </summary>
        public OpenSeaAssetViewModel()
        {
        }

        public OpenSeaAssetViewModel(OpenSeaAsset asset)
        {
            _openSeaAsset = asset;
            TryLoadIcon(_openSeaAsset.image_url);
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                if (_isLoaded == value)
                    return;

                _isLoaded = value;
                // OpenInfo is raised again so bindings fetch a fresh command whenever the loading
                // state changes.
                OnPropertyChanged(nameof(OpenInfo));
                OnPropertyChanged(nameof(IsLoaded));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public BitmapImage ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (Equals(_imageUrl, value))
                    return;

                _imageUrl = value;
                OnPropertyChanged(nameof(OpenInfo));
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        public OpenSeaAssetInfo AssetInfo
        {
            get => _assetInfo;
            set
            {
                if (Equals(_assetInfo, value))
                    return;

                _assetInfo = value;
                OnPropertyChanged(nameof(PageLoaded));
                OnPropertyChanged(nameof(OpenInfo));
                OnPropertyChanged(nameof(AssetInfo));
            }
        }

        public ICommand PageLoaded
        {
            get => new RelayCommand(res =>
            {
                // The command parameter must be an OpenSeaAssetInfoElements, since any other type
                // throws on the cast. A null parameter skips building the info.
                _openSeaElements = (OpenSeaAssetInfoElements)res;
                if (_openSeaElements != null)
                {
                    AssetInfo = new OpenSeaAssetInfo(_openSeaAsset, _openSeaElements);
                    AssetInfo.OnClosed += ClosedContextMenu;
                    _openSeaElements.DataContext = AssetInfo;
                }
            });
        }

        /// <summary>
        /// Relies on _openSeaElements having been set by PageLoaded. The tile is marked loaded only
        /// when the image step has also finished.
        /// </summary>
        void T_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
                return;

            if (string.IsNullOrEmpty(e.Result))
                return;
            
            AssetInfo = new OpenSeaAssetInfo(JsonConvert.DeserializeObject<OpenSeaAsset>(e.Result) ,_openSeaElements);
            AssetInfo.OnClosed += ClosedContextMenu;
            _openSeaElements.DataContext = AssetInfo;
            if (_isLoadedImage)
                IsLoaded = true;
        }

        public ICommand PageUnloaded
        {
            get => new RelayCommand(res =>
            {

            });
        }

        public ICommand OpenInfo
        {
            get => new RelayCommand(res =>
            {
                // Clicks are ignored until IsLoaded is true. After a failed image download it
                // stays false, so the tile does not open.
                if (!IsLoaded)
                    return;

                IsSelected = true;
                AssetInfo?.OpenInfo(ImageUrl);
            });
        }

        void TryLoadIcon(string url)
        {
            // An empty URL leaves nothing to wait for, so the tile is ready at once.
            if (string.IsNullOrEmpty(url))
            {
                _isLoadedImage = true;
                IsLoaded = true;
                return;
            }

            IsLoaded = false;
            _isLoadedImage = false;
            WebClient webClient = new WebClient();
            webClient.DownloadDataCompleted += ImageDownloadComplete;
            webClient.DownloadDataAsync(new Uri(url));
        }

        void ImageDownloadComplete(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
                return;
            if (e.Result == null || e.Result.Length == 0)
            {
                IsLoaded = false;
                return;
            }

            // Both the image step and the tile are marked done only after the bitmap is stored, so
            // OpenInfo always passes the downloaded image along.
            ConvertImageHelper converter = new ConvertImageHelper();
            ImageUrl = converter.TryConvertImage(e.Result);
            _isLoadedImage = true;
            IsLoaded = true;
        }

        void ClosedContextMenu()
        {
            IsSelected = false;
        }
    }
}
