using Newtonsoft.Json;
using RaldaVio.Backend.Launcher.News;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;

namespace RaldaVio.Launcher.ViewModels.Pages.News
{
    public class NewsViewModel : ViewModelBase
    {
        #region Fields

        private ObservableCollection<NewsItemViewModel> _container;
        private bool _isStartLoad;
        private bool _isLoadedNews;

        #endregion

        #region Constructors

        public NewsViewModel()
        {
            //Remote Config
            App.OnRemoteConfigLoaded += RemoteConfigLoaded;

            // If config was loaded earlier, the event will not fire again,
            // so the news are loaded manually
            if (App.IsLoadedConfig)
            {
                RemoteConfigLoaded();
            }

            Container = new ObservableCollection<NewsItemViewModel>();
        }

        #endregion

        #region Properties

        public ObservableCollection<NewsItemViewModel> Container
        {
            get => _container;
            set
            {
                if (Equals(Container, value))
                    return;
                _container = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoadedNews
        {
            get => _isLoadedNews;
            set
            {
                if (_isLoadedNews == value) return;
                _isLoadedNews = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Support Methods

        private void RemoteConfigLoaded()
        {
            // Load News
            LoadNews(App.Config?.GetNewsListFileUrl());
        }
        
        #endregion

        #region Download News Logic

        private void LoadNews(string newsListFileUrl)
        {
            if(_isStartLoad || string.IsNullOrEmpty(newsListFileUrl))
                return;
            
            IsLoadedNews = false;
            _isStartLoad = true;
            WebClient wClient = new WebClient();
            wClient.DownloadStringCompleted += NewsListDownloadComplete;
            wClient.Credentials = new NetworkCredential("anonymous", "none");
            wClient.DownloadStringAsync(new Uri(newsListFileUrl));
        }

        private void NewsListDownloadComplete(object sender, DownloadStringCompletedEventArgs e)
        {
            if(e.Error != null)
                return;
            
            if(e.Result == null)
                return;

            var newsList = JsonConvert.DeserializeObject<NewsList>(e.Result);
            if (newsList == null || newsList.IsEmpty)
            {
                _isStartLoad = true;
                IsLoadedNews = false;
                return;
            }
            foreach (NewsItem item in newsList.News)
            {
                Container.Add(new NewsItemViewModel(item));
            }
            _isStartLoad = false;
            IsLoadedNews = true;
        }
        
        #endregion
    }
}
