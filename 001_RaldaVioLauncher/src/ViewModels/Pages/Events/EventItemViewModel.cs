/*
 * An event banner item holding a link and a downloaded picture. The constructor stores the link
 * and, when fileUrl parses as an absolute URI, starts an asynchronous byte download and raises
 * IsEventLoading. The completion handler converts the bytes into Source and clears the loading
 * flag on each path. OpenEvent starts the link only when it is an absolute http or https URI.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;

namespace RaldaVio.Launcher.ViewModels.Pages.Events
{
    public class EventItemViewModel : ViewModelBase
    {
        private BitmapImage _source;

        public BitmapImage Source
        {
            get => _source;
            set
            {
                if (Equals(_source, value))
                    return;

                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        private string _urlEvent;

        public string UrlEvent
        {
            get => _urlEvent;
            set
            {
                // Uses an ordinal comparison. A real change also raises OpenEvent so bindings
                // fetch a fresh command.
                if (string.Equals(_urlEvent, value, StringComparison.Ordinal))
                    return;

                _urlEvent = value;
                OnPropertyChanged(nameof(OpenEvent));
                OnPropertyChanged(nameof(UrlEvent));
            }
        }

        private bool _isEventLoading;
        public bool IsEventLoading
        {
            get => _isEventLoading;
            set
            {
                if (_isEventLoading == value)
                    return;

                _isEventLoading = value;
                OnPropertyChanged(nameof(IsEventLoading));
            }
        }

        public ICommand OpenEvent
        {
            get
            {
                return new RelayCommand(res =>
                {
                    if (string.IsNullOrEmpty(UrlEvent))
                        return;

                    // A relative string fails TryCreate with UriKind.Absolute. An absolute URI
                    // with another scheme, such as file or mailto, fails the scheme check. In both
                    // cases nothing is started.
                    if (!Uri.TryCreate(UrlEvent, UriKind.Absolute, out var eventUri)
                        || (eventUri.Scheme != Uri.UriSchemeHttp && eventUri.Scheme != Uri.UriSchemeHttps))
                        return;

                    Process.Start(new ProcessStartInfo(eventUri.AbsoluteUri));
                });
            }
        }

        public EventItemViewModel(string urlEvent, string fileUrl)
        {
            // Set before the early return so the link still works when no picture can be loaded.
            UrlEvent = urlEvent;
            
            // A missing or malformed fileUrl leaves the banner without a picture.
            if (!Uri.TryCreate(fileUrl, UriKind.Absolute, out var fileUri))
                return;

            var client = new WebClient();
            client.DownloadDataCompleted += ImageDownloadComplete;
            client.Credentials = new NetworkCredential("anonymous", "none");
            // The fixed credentials are sent only if the server asks for them.
            client.DownloadDataAsync(fileUri);

            // Raised only when a download was started; a bad fileUrl leaves it false.
            IsEventLoading = true;
        }

        private void ImageDownloadComplete(object sender, DownloadDataCompletedEventArgs e)
        {
            // On an error or an empty result, Source keeps its current value (null for a new item)
            // and only the flag is cleared.
            if (e.Error != null)
            {
                IsEventLoading = false;
                return;
            }

            if (e.Result == null || e.Result.Length == 0)
            {
                IsEventLoading = false;
                return;
            }
                
            Source = new ConvertImageHelper().TryConvertImage(e.Result);

            // Cleared last, so the loading state ends only after Source has been assigned.
            IsEventLoading = false;
        }
    }
}
