/*
 * Drives the live map page: it holds the map image, the zoom state and the teleport and world
 * marker collections that the view binds to. LoadPage builds a LiveMapControl from the MapElements
 * it is given and routes the control's zoom events to ZoomMap. It then loads the map bitmap on a
 * worker thread and runs Refresh on the UI thread. Refresh fetches placed teleports and placed
 * worlds from the builder API for a signed-in user. ItemsZoom is derived from Scale, so markers
 * scale the opposite way to the map. Login reloads the markers and logout clears them.
 */
using System; 
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using RaldaVio.Backend.Builder.BuildingItems.Blockchain;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.LiveMap;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.ViewModels.Pages.LiveMap.World;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Properties;
using Application = System.Windows.Application;

namespace RaldaVio.Launcher.ViewModels.Pages.LiveMap
{
    public class LiveMapViewModel : ViewModelBase
    {
        /// <summary>
        /// Path segment placed between the builder API base and the endpoint name in both
        /// placed-item requests.
        /// </summary>
        private const string ITEMS_KEYWORD = "BlockhainItems";

        private ObservableCollection<LiveMapTeleportViewModel> _mapTeleportsContainer = null;
        public ObservableCollection<LiveMapTeleportViewModel> MapTeleportsContainer 
        { 
            get { return _mapTeleportsContainer; }
            set
            {
                if (Equals(MapTeleportsContainer, value)) { return; }
                _mapTeleportsContainer = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<LiveMapWorldsViewModel> _mapWorldsContainer = null;
        public ObservableCollection<LiveMapWorldsViewModel> MapWorldsContainer 
        { 
            get { return _mapWorldsContainer; }
            set
            {
                if (Equals(MapWorldsContainer, value)) { return; }
                _mapWorldsContainer = value;
                OnPropertyChanged();
            }
        }
        
        private BitmapImage _mapSource = null;
        /// <summary>
        /// Non-null once the map image has loaded. LoadPage checks it so that later visits only
        /// refresh the markers and do not rebuild the map control. The setter also raises a change
        /// notice for LoadPage.
        /// </summary>
        public BitmapImage MapSource 
        { 
            get { return _mapSource; }
            set
            {
                if (Equals(_mapSource, value)) { return; }
                _mapSource = value;
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged();
            }
        }



        private float _minZoom = 0f;
        public float MinZoom 
        {
            get { return _minZoom; }
            set
            {
                if (_minZoom == value) { return; }
                _minZoom = value;
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(ZoomOut));
                OnPropertyChanged();
            }
        }
        
        private float _maxZoom = 0f;
        public float MaxZoom 
        {
            get { return _maxZoom; }
            set 
            {
                if (_maxZoom == value) { return; }
                _maxZoom = value;
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(ZoomIn));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Derived as ((Scale - MaxZoom) * -1 + MinZoom) * 2, which is 2 * (MaxZoom - Scale +
        /// MinZoom). With the bounds 0.4 and 2, Scale 2 gives 0.8, Scale 1 gives 2.8 and Scale 0.4
        /// gives 4, so markers grow as the map zooms out.
        /// </summary>
        private float _itemsZoom = 0f;
        public float ItemsZoom 
        {
            get { return _itemsZoom; }
            set
            {
                if (_itemsZoom == value) { return; }
                _itemsZoom = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When written, it sets Scale to the given value, recomputes ItemsZoom and forwards the
        /// scale to the map control if one exists.
        /// </summary>
        public float ZoomValue 
        {
            get => Scale;
            set
            {
                if (ZoomValue == value) { return; }
                Scale = value;
                ItemsZoom = ((Scale - MaxZoom) * -1 + MinZoom) * 2;
                _mapControl?.UpdateZoom(Scale);
                OnPropertyChanged();
            }
        }

        private float _scale = 0f;
        /// <summary>
        /// The setter notifies ZoomValue and the three command properties. Each command getter
        /// builds a new RelayCommand, so these notices make bindings fetch a fresh command.
        /// </summary>
        public float Scale 
        {
            get { return _scale; }
            set 
            {
                if (_scale == value) { return; }
                _scale = value;
                OnPropertyChanged(nameof(ZoomValue));
                OnPropertyChanged(nameof(LoadPage));
                OnPropertyChanged(nameof(ZoomIn));
                OnPropertyChanged(nameof(ZoomOut));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Created by the first LoadPage call that receives non-empty MapElements and null before
        /// then, which is why every zoom path calls it with a null-conditional operator.
        /// </summary>
        private LiveMapControl _mapControl;
        
        private const string PATH_TO_MAP_SOURCE = "pack://application:,,,/Images/RaldaVioMap.jpg";

        private bool _isVisibleRefreshBtn = false;
        public bool IsVisibleRefreshBtn 
        { 
            get => _isVisibleRefreshBtn;
            set 
            { 
                if (_isVisibleRefreshBtn == value) { return; }

                _isVisibleRefreshBtn = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Expects MapElements as its parameter. On a later visit MapSource is already set, so it
        /// only refreshes. On a first visit with a missing or empty parameter it does nothing
        /// beyond updating the refresh button.
        /// </summary>
        public ICommand LoadPage
            => new RelayCommand(
                res => 
                {
                    IsVisibleRefreshBtn = UserConfig.IsUserLoggedIn;
                    if (MapSource != null)
                    {
                        Refresh?.Execute(null);
                        return;
                    }

                    if (!(res is MapElements mapElements) || mapElements.IsEmpty) { return; }

                    _mapControl = new LiveMapControl(mapElements);
                    // Zoom events from the control go through ZoomMap, and the control is synced
                    // to the current Scale straight away.
                    _mapControl.OnZoom += ZoomMap;
                    _mapControl?.UpdateZoom(Scale);

                    // Decoding runs off the UI thread. Freeze lets the UI thread, which renders
                    // MapSource, read a bitmap that was built here.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        var tempBitmap = new BitmapImage();
                        tempBitmap.BeginInit();
                        tempBitmap.UriSource = new Uri(PATH_TO_MAP_SOURCE);
                        tempBitmap.EndInit();
                        tempBitmap.Freeze();

                        MapSource = tempBitmap;

                        // Refresh is started on the dispatcher. The async loaders therefore begin
                        // on the UI thread and resume there after their awaits, which is where the
                        // bound collections are changed.
                        Application.Current.Dispatcher.Invoke(() => 
                        {
                            Refresh?.Execute(null);
                        });
                    });
                });

        public ICommand UnloadPage
            => new RelayCommand(
                res => 
                {
                    UnLoad();
                });

        /// <summary>
        /// Steps down by 0.1 and clamps after the step, so 0.45 becomes 0.35 and then 0.4.
        /// </summary>
        public ICommand ZoomOut
            => new RelayCommand(
                res => 
                {
                    Scale -= 0.1f;
                    if (Scale <= MinZoom) { Scale = MinZoom; }
                    ItemsZoom = ((Scale - MaxZoom) * -1 + MinZoom) * 2;

                    _mapControl?.UpdateZoom(Scale);
                });
        
        /// <summary>
        /// Steps up by 0.1 and clamps after the step, so 1.95 becomes 2.05 and then 2. ItemsZoom
        /// and the control then follow the clamped value.
        /// </summary>
        public ICommand ZoomIn
            => new RelayCommand(
                res => 
                {
                    Scale += 0.1f;
                    if (Scale >= MaxZoom) { Scale = MaxZoom; }
                    ItemsZoom = ((Scale - MaxZoom) * -1 + MinZoom) * 2;
                    _mapControl?.UpdateZoom(Scale);
                });

        /// <summary>
        /// Runs both loaders. Each one returns at once if the config is not loaded, no user is
        /// signed in, or its own previous load is still running.
        /// </summary>
        public ICommand Refresh
            => new RelayCommand(
                res => 
                { 
                    TryLoadPlacedTeleports();
                    TryLoadPlacedWorlds();
                });


        /// <summary>
        /// MinZoom and MaxZoom are set before Scale because the ItemsZoom formula reads them. With
        /// 0.4, 2 and 1 it yields (2 - 1 + 0.4) * 2 = 2.8.
        /// </summary>
        public LiveMapViewModel()
        {
            MinZoom = 0.4f;
            MaxZoom = 2f;
            Scale = 1f;
            ItemsZoom = ((Scale - MaxZoom) * -1 + MinZoom) * 2;
            MapTeleportsContainer = new ObservableCollection<LiveMapTeleportViewModel>();
            MapWorldsContainer = new ObservableCollection<LiveMapWorldsViewModel>();
        }

        /// <summary>
        /// Handles the control's zoom event. A positive value steps in by 0.1 and a negative one
        /// steps out by 0.1, but when Scale is already at or past the bound it is set to that bound
        /// instead. Zero only recomputes ItemsZoom and resyncs the control.
        /// </summary>
        private void ZoomMap(int value)
        {
            if (value > 0)
            {
                if (Scale >= MaxZoom) { Scale = MaxZoom; }
                else { Scale += 0.1f; }
            }
            if (value < 0)
            {
                if (Scale <= MinZoom) { Scale = MinZoom; }
                else { Scale -= 0.1f; }
            }
            ItemsZoom = ((Scale - MaxZoom) * -1 + MinZoom) * 2;
            _mapControl?.UpdateZoom(Scale);
        }

        /// <summary>
        /// Both loaders check the login state again after their response, so a pending request does
        /// not refill what is cleared here.
        /// </summary>
        public override void UserLogOut()
        {
            MapTeleportsContainer?.Clear();
            MapWorldsContainer?.Clear();
        }

        public override void UserLogIn()
        {
            Refresh?.Execute(null);
        }

        /// <summary>
        /// Fixed teleport positions given as X and Z with Y at 0. They are added before the placed
        /// ones on every teleport load once a response arrives for a signed-in user, even when
        /// that response is an error.
        /// </summary>
        private List<Vector3DTO> _staticTeleports = new List<Vector3DTO>
        {
            new Vector3DTO(323.3f, 0f, 199.2f),
            new Vector3DTO(195.9f, 0f, 82.7f),
            new Vector3DTO(200.6f, 0f, 69.4f),
            new Vector3DTO(2220.9f, 0f, 2424.8f),
            new Vector3DTO(2522.8f, 0f, 2480.3f),
        };
        
        /// <summary>
        /// True while a teleport request is in flight. Overlapping Refresh calls then return
        /// without clearing or adding, which avoids duplicate markers. Each path through the
        /// request resets it.
        /// </summary>
        private bool _isLoadTeleports = false;
        /// <summary>
        /// Clears the markers before sending, so they disappear while the request runs. If the user
        /// is still signed in when the response arrives, the static teleports are added first,
        /// followed by the placed ones from a successful response. A failed status only logs the
        /// body. An exception leaves the collection empty.
        /// </summary>
        private async void TryLoadPlacedTeleports()
        {
            if (!App.IsLoadedConfig) { return; }
            if (!UserConfig.IsUserLoggedIn) { return; }
            if (_isLoadTeleports) { return; }
            
            _isLoadTeleports = true;
            
            if (MapTeleportsContainer == null) { MapTeleportsContainer = new ObservableCollection<LiveMapTeleportViewModel>(); }
            
            else { MapTeleportsContainer?.Clear(); }

            try
            {
                using (var httpClient = new HttpClient())
                {
                    // GET request carrying the raw session token as the Authorization value. The
                    // body is read whatever the status, so it can be logged on failure.
                    using (var request = new HttpRequestMessage(new HttpMethod("GET"), App.Config.API.GetBuilderAPI() + $"{ITEMS_KEYWORD}/GetListIsPlaced"))
                    {
                        request.Headers.TryAddWithoutValidation("accept", "text/plain");
                        request.Headers.TryAddWithoutValidation("Authorization", $"{UserConfig.Token}");

                        var response = await httpClient.SendAsync(request);
                        string res = await response.Content.ReadAsStringAsync();
                        // A logout while the request was pending has already cleared the map.
                        if (!UserConfig.IsUserLoggedIn) { _isLoadTeleports = false; return; }

                        for (int i = 0; i < _staticTeleports.Count; ++i)
                        {
                            MapTeleportsContainer.Add(new LiveMapTeleportViewModel(_staticTeleports[i]));
                        }

                        if (response.IsSuccessStatusCode)
                        {
                            foreach (var item in JsonConvert.DeserializeObject<List<TeleportUniqueBlockchainItemData>>(res) ?? new List<TeleportUniqueBlockchainItemData>())
                            {
                                MapTeleportsContainer.Add(new LiveMapTeleportViewModel(item.GetVector3()));
                            }
                        }
                        else 
                        {
                            Debugger.Log(res);
                        }
                    
                        _isLoadTeleports = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log(ex);
                _isLoadTeleports = false;
            }
        }
        
        private bool _isLoadWorlds = false;
        /// <summary>
        /// Works like the teleport loader but adds no fixed entries. A successful but null or empty
        /// list leaves the collection cleared. Each DTO becomes a LiveMapWorldsViewModel, which
        /// starts loading its own description.
        /// </summary>
        private async void TryLoadPlacedWorlds()
        {
            if (!App.IsLoadedConfig) { return; }
            if (!UserConfig.IsUserLoggedIn) { return; }
            if (_isLoadWorlds) { return; }
            
            _isLoadWorlds = true;
            
            if (MapWorldsContainer == null) { MapWorldsContainer = new ObservableCollection<LiveMapWorldsViewModel>(); }
            
            else { MapWorldsContainer?.Clear(); }

            try
            {
                using (var httpClient = new HttpClient())
                {
                    using (var request = new HttpRequestMessage(new HttpMethod("GET"), App.Config.API.GetBuilderAPI() + $"{ITEMS_KEYWORD}/GetListWorldsIsPlaced"))
                    {
                        request.Headers.TryAddWithoutValidation("accept", "text/plain");
                        request.Headers.TryAddWithoutValidation("Authorization", $"{UserConfig.Token}");

                        var response = await httpClient.SendAsync(request);
                        string res = await response.Content.ReadAsStringAsync();
                        // A logout while the request was pending has already cleared the map.
                        if (!UserConfig.IsUserLoggedIn) { _isLoadWorlds = false; return; }
                    
                        if (response.IsSuccessStatusCode)
                        {
                            var content = JsonConvert.DeserializeObject<List<WorldMapViewItemDTO>>(res);

                            if (content == null || content.Count == 0)
                            {
                                _isLoadWorlds = false;
                                return;
                            }
                        
                            foreach (var item in content)
                            {
                                MapWorldsContainer.Add(new LiveMapWorldsViewModel(item));
                            }
                        }
                        else 
                        {
                            Debugger.Log(res);
                        }
                    
                        _isLoadWorlds = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log(ex);
                _isLoadWorlds = false;
            }
        }
    }
}
