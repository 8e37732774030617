/*
 * Produces a BitmapImage avatar preview and hands it to a callback. Built-in avatars resolve at
 * once to an image packed in the application's resources. Custom and blockchain avatars are
 * downloaded as PNG bytes with the user's token and converted when the download completes. The
 * callback and the loaded flag are instance state shared between the request and its completion
 * handler.
 */
using RaldaVio.Launcher.Models.User;
using RaldaVio.Backend.Avatar;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Windows.Media.Imaging;
using RaldaVio.Launcher.Helpers;

namespace RaldaVio.Launcher.Models.Avatar
{
    public class AvatarPreviewLoader
    {
        /// <summary>
        /// Set to false when a download starts and to true when it finishes, even when it fails;
        /// the built-in path never changes it.
        /// </summary>
        public bool IsLoadedAvatarPreview { get; private set; }
        /// <summary>
        /// Holds only the latest callback, so a download that finishes after a later LoadPreview
        /// call reports to the newer callback.
        /// </summary>
        private Action<BitmapImage> _onComplete;
        private WebClient _loadAvatarPreviewClient;

        public void LoadPreview(int id, AvatarType avatarType, Action<BitmapImage> onComplete)
        {
            _onComplete = onComplete;
            // Any other avatar type matches no case, so the callback is never invoked.
            switch (avatarType)
            {
                case AvatarType.DORRANIX:
                    {
                        var bitmapImage = new BitmapImage(GetUrlToDorranixAvatarPreview(id));
                        onComplete?.Invoke(bitmapImage);
                    }
                    break;
                case AvatarType.CUSTOM:
                case AvatarType.BLOCKCHAIN:
                    {
                        LoadPreview(id);
                    }
                    break;
            }
        }

        private void LoadPreview(int id)
        {
            IsLoadedAvatarPreview = false;
            _loadAvatarPreviewClient = new WebClient();
            _loadAvatarPreviewClient.Headers.Add("Authorization", UserConfig.Token);
            _loadAvatarPreviewClient.Headers.Add("Content-Type", "application/json-patch+json");
            _loadAvatarPreviewClient.DownloadDataCompleted += _loadAvatarPreviewClient_DownloadDataCompleted;
            // For id 42 the address is the bundles base URL followed by assetBundles/42.png; if
            // the config or its API section is null, only the relative part remains and new Uri
            // throws.
            var uri = App.Config?.API?.BundlesBaseURL + "assetBundles/" + id.ToString() + ".png";
            _loadAvatarPreviewClient.DownloadDataAsync(new Uri(uri));
        }

        private void _loadAvatarPreviewClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            IsLoadedAvatarPreview = true;
            // On an error or an empty body the callback is not invoked, so a caller waiting on it
            // gets no result.
            if (e.Error != null)
            {
                return;
            }
            if (e.Result == null || e.Result.Length == 0)
            {
                return;
            }
            var converter = new ConvertImageHelper();
            var bitmapImage = converter.TryConvertImage(e.Result);
            _onComplete?.Invoke(bitmapImage);
        }

        private Uri GetUrlToDorranixAvatarPreview(int id)
        {
            var baseUrlAvatarsPreview = new Dictionary<int, string>();
            baseUrlAvatarsPreview.Add(0, "Male/Male_CBA.png");
            baseUrlAvatarsPreview.Add(1, "Male/Male_ECE.png");
            baseUrlAvatarsPreview.Add(2, "Male/Male_FAC.png");
            baseUrlAvatarsPreview.Add(3, "Male/Male_FBB.png");
            baseUrlAvatarsPreview.Add(4, "Male/Male_SOM.png");
            baseUrlAvatarsPreview.Add(5, "Male/Male_BAD.png");
            baseUrlAvatarsPreview.Add(6, "Female/Female_AAC.png");
            baseUrlAvatarsPreview.Add(7, "Female/Female_ABE.png");
            baseUrlAvatarsPreview.Add(8, "Female/Female_DAB.png");
            baseUrlAvatarsPreview.Add(9, "Female/Female_ECD.png");
            baseUrlAvatarsPreview.Add(10, "Female/Female_FBC.png");
            baseUrlAvatarsPreview.Add(11, "Female/Female_SOM.png");

            // Only ids 0 to 11 have entries; any other id makes the dictionary indexer throw
            // KeyNotFoundException.
            string uriStr = "pack://application:,,,/" + App.GetAppName + ";component/Images/AvatarsPreview/" + baseUrlAvatarsPreview[id];
            return new Uri(uriStr);
        }
    }
}
