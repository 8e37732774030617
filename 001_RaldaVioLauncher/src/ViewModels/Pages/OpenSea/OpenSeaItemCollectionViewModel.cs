/*
 * A selectable collection tile holding a slug, an asset count and an icon downloaded from a URL.
 * The constructor starts the icon download; IsLoaded stays false until the bytes are converted
 * into ImageUrl. Select toggles IsSelected only once the item is loaded, then passes this item to
 * the owner's callback. An empty icon URL counts as loaded with no image.
 */
using System;
using System.Net;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;

namespace RaldaVio.Launcher.ViewModels.Pages.OpenSea
{
    public class OpenSeaItemCollectionViewModel : ViewModelBase
    {
        private BitmapImage _imageUrl;

        /// <summary>
        /// Holds the BitmapImage decoded from the downloaded bytes.
        /// </summary>
        public BitmapImage ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (Equals(_imageUrl, value))
                    return;

                _imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        private string _slug;

        public string Slug
        {
            get => _slug;
            set
            {
                if (string.Equals(_slug, value, StringComparison.Ordinal))
                    return;

                _slug = value;
                OnPropertyChanged(nameof(Slug));
            }
        }

        private int _assetCount;

        public int AssetCount
        {
            get => _assetCount;
            set
            {
                if (_assetCount == value)
                    return;

                _assetCount = value;
                OnPropertyChanged(nameof(AssetCount));
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                // Also raises Select so bindings re-read the command when selection changes.
                OnPropertyChanged(nameof(Select));
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        
        private bool _isLoaded;

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                if (_isLoaded == value)
                    return;

                _isLoaded = value;
                OnPropertyChanged(nameof(Select));
                OnPropertyChanged(nameof(IsLoaded));
            }
        }

        public ICommand Select
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    // While the icon is downloading, clicks are ignored. Otherwise each click
                    // flips the state, and the callback runs after the flip, so the owner reads
                    // the new IsSelected.
                    if (!IsLoaded)
                        return;
                    
                    IsSelected = !IsSelected;
                    _onSelected?.Invoke(this);
                });
            }
        }
        
        private Action<OpenSeaItemCollectionViewModel> _onSelected;

        /// <summary>
        /// Leaves IsLoaded false and no callback set, so Select does nothing for such an item.
        /// </summary>
        public OpenSeaItemCollectionViewModel() {}

        public OpenSeaItemCollectionViewModel(string iconUrl,
                                              string slug,
                                              int assetCount,
                                              Action<OpenSeaItemCollectionViewModel> onSelected)
        {
            // Starts the download first. A non-empty url that is not a valid absolute URI makes
            // new Uri throw, and the exception leaves the constructor.
            TryLoadIcon(iconUrl);
            Slug = slug;
            AssetCount = assetCount;
            _onSelected = onSelected;
        }

        private void TryLoadIcon(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                // With no icon URL, the item is selectable at once.
                IsLoaded = true;
                return;
            }

            IsLoaded = false;
            
            var client = new WebClient();
            client.DownloadDataCompleted += ImageDownloadComplete;
            client.DownloadDataAsync(new Uri(url));
        }

        private void ImageDownloadComplete(object sender, DownloadDataCompletedEventArgs e)
        {
            // On a download error, IsLoaded keeps the false set by TryLoadIcon, so the item stays
            // unselectable.
            if (e.Error != null)
                return;

            if (e.Result == null || e.Result.Length == 0)
            {
                IsLoaded = false;
                return;
            }
                
            var converter = new ConvertImageHelper();
            ImageUrl = converter.TryConvertImage(e.Result);

            // Set after the image is assigned; this enables Select.
            IsLoaded = true;
        }
    }
}
