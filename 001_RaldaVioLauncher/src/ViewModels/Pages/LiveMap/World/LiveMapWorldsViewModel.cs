/*
 * Builds the world markers on the live map from placed-world DTOs. LiveMapWorldsViewModel turns a
 * DTO's position into a margin and raises its z-order on hover. It passes the DTO to
 * WorldIconViewModel and the bundle id to WorldDescriptionViewModel, and both share one icon view
 * model. WorldIconViewModel derives the size letter, user count and icon image from the DTO alone,
 * decoding the image on a worker thread. WorldDescriptionViewModel starts loading in its
 * constructor: it requests the world's name and description from the bundles API, then downloads
 * the preview image for the same bundle id.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json;
using RaldaVio.Backend.Builder.BuildingItems.Blockchain;
using RaldaVio.Backend.Bundle.Worlds;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Core.Logger;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace RaldaVio.Launcher.ViewModels.Pages.LiveMap.World
{
    public class LiveMapWorldsViewModel : ViewModelBase
    {
        /// <summary>
        /// Null after the parameterless constructor or when given a null DTO; in that case no
        /// position, icon or description is built.
        /// </summary>
        private WorldMapViewItemDTO _data = null;

        private Thickness _position = default(Thickness);
        /// <summary>
        /// Margin that places the marker on the map, set once in the constructor.
        /// </summary>
        public Thickness Pos 
        { 
            get => _position; 
            set
            {
                if (_position == value) { return; }
                
                _position = value;
                OnPropertyChanged();
            }
        }

        private int _zIndex = 0;
        /// <summary>
        /// 1 while the pointer is over the marker and 0 otherwise, so a hovered marker can be
        /// raised above overlapping ones.
        /// </summary>
        public int ZIndex
        {
            get => _zIndex;
            set
            {
                if (_zIndex == value) { return; }
                
                _zIndex = value;
                OnPropertyChanged();
            }
        }

        private WorldDescriptionViewModel _description = null;
        public WorldDescriptionViewModel Description
        {
            get => _description;
            set
            {
                if (Equals(_description, value)) { return; }
                _description = value;
                OnPropertyChanged();
            }
        }

        private WorldIconViewModel _worldIcon = null;
        public WorldIconViewModel WorldIcon
        {
            get => _worldIcon;
            set
            {
                if (Equals(_worldIcon, value)) { return; }
                _worldIcon = value;
                OnPropertyChanged();
            }
        }

        public ICommand WorldMouseEnter
            => new RelayCommand(
                res => 
                {
                    ZIndex = 1;
                });

        public ICommand WorldMouseLeave
            => new RelayCommand(
                res => 
                {
                    ZIndex = 0;
                });
        
        public LiveMapWorldsViewModel() { }

        public LiveMapWorldsViewModel(WorldMapViewItemDTO data)
        {
            _data = data;
            
            if (_data == null) { return; }
            
            // Left is X minus 8 and top is negated Z minus 8, so a larger Z moves the marker up.
            // For example, a world at X 100, Z 50 gets left 92 and top -58.
            Pos = new Thickness(_data.GetVector3().X - 8, -_data.GetVector3().Z - 8, 0, 0);
            WorldIcon = new WorldIconViewModel(_data);
            // The description receives the same WorldIconViewModel instance, so both views bind to
            // one icon object.
            Description = new WorldDescriptionViewModel(_data.AssetBundleId, WorldIcon);
        }
    }
    
    /// <summary>
    /// Loads a world's name, description and preview image for one bundle id. Nothing is requested
    /// when the config is not loaded or no user is signed in.
    /// </summary>
    public class WorldDescriptionViewModel : ViewModelBase
    {
        private const string ITEMS_BUNDLE_KEYWORD = "Bundle";
        /// <summary>
        /// Appended to BundlesBaseURL and formatted with the bundle id; id 42 gives the base
        /// followed by assetBundles/42.png.
        /// </summary>
        private const string BUNDLE_URL_KEYWORD = "assetBundles/{0}.png";

        private int _bundleId;
        /// <summary>
        /// Guards against overlapping loads; it is cleared after a finished request and again after
        /// the preview conversion.
        /// </summary>
        private bool _isLoadDescription = false;
        /// <summary>
        /// Cached response; once it is set, a later load goes straight to the preview image instead
        /// of requesting the description again.
        /// </summary>
        private WorldMapDescriptionViewDTO _description = null;
        
        private string _nameAlias = string.Empty;
        public string NameAlias
        {
            get => _nameAlias;
            set 
            {
                if (string.Equals(_nameAlias, value, StringComparison.Ordinal)) { return; }
                _nameAlias = value;
                OnPropertyChanged();
            }
        }
        
        private string _descriptionAlias = string.Empty;
        public string DescriptionAlias
        {
            get => _descriptionAlias;
            set 
            {
                if (string.Equals(_descriptionAlias, value, StringComparison.Ordinal)) { return; }
                _descriptionAlias = value;
                OnPropertyChanged();
            }
        }

        private BitmapImage _previewImage = null;
        public BitmapImage PreviewImage 
        { 
            get => _previewImage; 
            set
            {
                if (Equals(_previewImage, value)) { return; }
                _previewImage = value;
                OnPropertyChanged();
            } 
        }

        private WorldIconViewModel _worldIcon = null;
        public WorldIconViewModel WorldIcon
        {
            get => _worldIcon;
            set
            {
                if (Equals(_worldIcon, value)) { return; }
                _worldIcon = value;
                OnPropertyChanged();
            }
        }
        
        public WorldDescriptionViewModel() { }

        /// <summary>
        /// The constructor starts the async load and returns before any response arrives.
        /// </summary>
        public WorldDescriptionViewModel(int bundleId, WorldIconViewModel worldIcon) 
        {
            _bundleId = bundleId;
            WorldIcon = worldIcon;
            TryLoadWorldDescription();
        }

        /// <summary>
        /// An async void method, so callers cannot await it, and exceptions inside the try are
        /// logged. A successful response fills NameAlias and DescriptionAlias and then moves on to
        /// the preview image. A failed status only logs the body.
        /// </summary>
        private async void TryLoadWorldDescription()
        {
            if (!App.IsLoadedConfig) { return; }
            if (!UserConfig.IsUserLoggedIn) { return; }
            if (_isLoadDescription) { return; }

            _isLoadDescription = true;
            
            if (_description != null) 
            { 
                TryLoadPreviewImage();
                return; 
            }
            
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // GET request with the bundle id as the query value and the raw token as
                    // Authorization.
                    using (var request = new HttpRequestMessage(new HttpMethod("GET"), App.Config.API.GetBundlesAPI() + "Bundle/getInfoForWorldById?id=" + _bundleId))
                    {
                        request.Headers.TryAddWithoutValidation("accept", "text/plain");
                        request.Headers.TryAddWithoutValidation("Authorization", $"{UserConfig.Token}");

                        var response = await httpClient.SendAsync(request);
                        string res = await response.Content.ReadAsStringAsync();

                        if (response.IsSuccessStatusCode)
                        {
                            _description = JsonConvert.DeserializeObject<WorldMapDescriptionViewDTO>(res);

                            if (_description == null) { return; }
                            DescriptionAlias = _description.Description;

                            NameAlias = _description.Name;
                        
                            TryLoadPreviewImage();
                        }
                        else 
                        {
                            Debugger.Log(res);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log(ex);
            }

            _isLoadDescription = false;
        }

        /// <summary>
        /// Does nothing once a preview exists. Otherwise it downloads the image with a WebClient
        /// that carries the token, and the bytes arrive in LoadPreviewClient_DownloadDataCompleted.
        /// </summary>
        private void TryLoadPreviewImage()
        {
            if (PreviewImage != null) { return; }
            
            var previewUrl = string.Format(App.Config.API.BundlesBaseURL + BUNDLE_URL_KEYWORD, _bundleId);

            var loadPreviewClient = new WebClient
            {
                Headers =
                {
                    {"Authorization", UserConfig.Token}
                }
            };
            
            loadPreviewClient.DownloadDataCompleted += LoadPreviewClient_DownloadDataCompleted;
            loadPreviewClient.DownloadDataAsync(new Uri(previewUrl));
        }

        /// <summary>
        /// Logs a download error, ignores an empty result and otherwise turns the bytes into
        /// PreviewImage through ConvertImageHelper, logging any exception it throws.
        /// </summary>
        private void LoadPreviewClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null) 
                {
                    Debugger.Log(e.Error);
                    return;
                }
                
                if (e.Result == null || e.Result.Length == 0) { return; }

                PreviewImage = new ConvertImageHelper().TryConvertImage(e.Result);
            }
            catch (Exception ex)
            {
                Debugger.Log(ex);
            }

            _isLoadDescription = false;
        }
    }

    /// <summary>
    /// Marker display data derived only from the DTO; a null DTO leaves empty strings, false and no
    /// image.
    /// </summary>
    public class WorldIconViewModel : ViewModelBase
    {
        private BitmapImage _worldIcon = null;
        public BitmapImage WorldIcon 
        { 
            get => _worldIcon;
            set 
            { 
                if (Equals(_worldIcon, value)) { return; }
                _worldIcon = value;
                OnPropertyChanged();
            }
        }

        private string _worldSize = string.Empty;
        public string WorldSizeAlias 
        { 
            get => _worldSize;
            set
            {
                if (string.Equals(_worldSize, value, StringComparison.Ordinal)) { return; }
                _worldSize = value;
                OnPropertyChanged();
            }
        }

        private string _countOfUsersInWorld = string.Empty;
        public string CountOfUsersInWorld
        {
            get => _countOfUsersInWorld;
            set 
            {
                if (string.Equals(_countOfUsersInWorld, value, StringComparison.Ordinal)) { return; }
                _countOfUsersInWorld = value;
                OnPropertyChanged();
            }
        }
        
        private bool _isHaveUsersInWorld = false;
        public bool IsHaveUsersInWorld
        {
            get => _isHaveUsersInWorld;
            set
            {
                if (_isHaveUsersInWorld == value) { return; }
                _isHaveUsersInWorld = value;
                OnPropertyChanged();
            }
        }

        public WorldIconViewModel(WorldMapViewItemDTO data) 
        {
            if (data == null) { return; }

            // True only for a positive count, while the count text is shown as is; for example, 0
            // gives false and "0".
            IsHaveUsersInWorld = data.CountUsersInWorld > 0;

            CountOfUsersInWorld = data.CountUsersInWorld.ToString();

            WorldSizeAlias = GetWorldSizeAlias(data.GetBaseWorldType());
            
            SetWorldIcon(GetWorldIconName(data.GetBaseWorldType()));
        }

        /// <summary>
        /// Collapses each size and its _FE variant to one letter, S, M or XL; any other value falls
        /// back to S.
        /// </summary>
        private string GetWorldSizeAlias(BaseWorldType worldType)
        {
            switch (worldType)
            {
                case BaseWorldType.S:
                case BaseWorldType.S_FE:
                    return "S";
                case BaseWorldType.M:
                case BaseWorldType.M_FE:
                    return "M";
                case BaseWorldType.XL:
                case BaseWorldType.XL_FE:
                    return "XL";
                default:
                    return "S";
            }
        }
        
        private string GetWorldIconName(BaseWorldType worldType)
        {
            // The icon file name follows the size letter, so M_FE maps to WorldIcon_M.png. Only
            // the S, M and XL images are needed.
            return $"pack://application:,,,/Images/Map/WorldIcon_{GetWorldSizeAlias(worldType)}.png";
        }

        /// <summary>
        /// Decodes the icon on a worker thread and freezes it so the UI thread may read it.
        /// WorldIcon is assigned from that worker thread after the constructor has returned.
        /// </summary>
        private void SetWorldIcon(string pathToIcon)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                var tempBitmap = new BitmapImage();
                tempBitmap.BeginInit();
                tempBitmap.UriSource = new Uri(pathToIcon);
                tempBitmap.EndInit();
                tempBitmap.Freeze();

                WorldIcon = tempBitmap;
            });
        }
    }
}
