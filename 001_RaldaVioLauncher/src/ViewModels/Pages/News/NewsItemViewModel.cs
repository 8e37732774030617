using RaldaVio.Backend.Launcher.News;
using RaldaVio.Launcher.Models;
using System.Diagnostics;
using System.Windows.Input;

namespace RaldaVio.Launcher.ViewModels.Pages.News
{
    public class NewsItemViewModel : ViewModelBase
    {
        #region Fields

        private string _title;
        private string _date;
        private string _newsPageUrl;

        #endregion

        #region Constructors

        public NewsItemViewModel() { } // THIS LINE SHOULD REMAIN TO BE ABLE TO CREATE THIS VIEW MODEL INSTANCE DIRECTLY in xml file

        public NewsItemViewModel(NewsItem item) : this(item.Title, item.Date, item.Url)
        {
        }

        public NewsItemViewModel(string title, string date, string url)
        {
            Title = title;
            Date = date;
            NewsPageUrl = url;
        }

        #endregion

        #region Properties

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, System.StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged();
            }
        }

        public string Date
        {
            get => _date;
            set
            {
                if (string.Equals(_date, value, System.StringComparison.Ordinal))
                    return;

                _date = value;
                OnPropertyChanged();
            }
        }

        public string NewsPageUrl
        {
            get => _newsPageUrl;
            set
            {
                if (string.Equals(_newsPageUrl, value, System.StringComparison.Ordinal))
                    return;

                _newsPageUrl = value;
                OnPropertyChanged(nameof(OpenNewsPage));
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand OpenNewsPage
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    if (string.IsNullOrEmpty(NewsPageUrl))
                        return;

                    if (!System.Uri.TryCreate(NewsPageUrl, System.UriKind.Absolute, out System.Uri pageUri) ||
                        (pageUri.Scheme != System.Uri.UriSchemeHttp && pageUri.Scheme != System.Uri.UriSchemeHttps))
                        return;

                    Process.Start(new ProcessStartInfo(NewsPageUrl));
                });
            }
        }

        #endregion
    }
}
