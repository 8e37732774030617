/*
 * Downloads the update app archive over FTP and unpacks it into the Update folder beside the
 * launcher. StartUpdate asks the server for the file size, then starts an asynchronous download.
 * On completion the bytes are saved to a temporary archive and Compressor extracts it;
 * DecompressDone then deletes the archive and raises OnUpdated. OnUpdated is raised after a
 * successful extraction, or at once for an empty URL; download errors and exceptions are only
 * logged.
 */
using System;
using System.IO;
using System.Net;
using RaldaVio.Core.Logger;

namespace RaldaVio.Launcher.Models.UpdateApp
{
    public class UpdateModel
    {
        public Action OnUpdated;
        private string ArchivePath
        {
            get => Path.Combine(App.GetTempFolder, "UpdateApp.gz");
        }

        private string UpdateFolder
        {
            get => Path.Combine(App.GetPathApp, "Update");
        }

        private float _launcherFileSizeCoef;

        public void StartUpdate(string updateAppFileURL)
        {
            if (string.IsNullOrEmpty(updateAppFileURL))
            {
                Debugger.Log("Error get file update app for launcher from url [" + updateAppFileURL + "]");
                // Raised here so that the caller's chain continues even without a URL.
                OnUpdated?.Invoke();
                return;
            }

            try
            {
                NetworkCredential cred = new NetworkCredential("anonymous", "none");
                Uri uri = new Uri(updateAppFileURL);

                FtpWebRequest sizeRequest = (FtpWebRequest)WebRequest.Create(uri);
                sizeRequest.Proxy = null;
                sizeRequest.Credentials = cred;
                // The SIZE request runs synchronously, before the download starts.
                sizeRequest.Method = "SIZE";
                FtpWebResponse sizeResponse = (FtpWebResponse)sizeRequest.GetResponse();
                // Multiplier from received bytes to percent: a 2,000,000-byte file gives 0.00005,
                // so 1,000,000 bytes received are logged as 50%.
                _launcherFileSizeCoef = 100.0f / sizeResponse.ContentLength;
                sizeResponse.Close();

                WebClient client = new WebClient
                {
                    Credentials = cred
                };
                client.DownloadDataCompleted += _client_DownloadDataCompleted;
                client.DownloadProgressChanged += _client_DownloadProgressChanged;
                client.DownloadDataAsync(uri);
            }
            catch (Exception e)
            {
                Debugger.Log("Error load files update app for launcher from server!!!!\n" +
                    e.Message);
            }
        }

        private void _client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Console.WriteLine("Download update app from server - " + (((float)e.BytesReceived) * _launcherFileSizeCoef) + "%");
        }

        private void _client_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                try
                {
                    Debugger.Log(new StreamReader(((WebException)e.Error).Response.GetResponseStream()).ReadToEnd());
                }
                catch (Exception ex)
                {
                    Debugger.Log("Error read stream " + ex.Message);
                }

            }
            else
            {
                if (!Directory.Exists(App.GetTempFolder))
                {
                    Debugger.Log("Create folder in temp folder");
                    Directory.CreateDirectory(App.GetTempFolder);
                }

                // A leftover archive from an earlier run is deleted before the new bytes are
                // written.
                if (File.Exists(ArchivePath))
                {
                    File.Delete(ArchivePath);
                }

                File.WriteAllBytes(ArchivePath, e.Result);

                ExtractUpdate();
            }
        }

        private void ExtractUpdate()
        {
            Compressor compressor = new Compressor();
            Debugger.Log("Extract update app!!");
            // Subscribed before the extraction, which runs synchronously and raises OnDecompress
            // when it ends. If the archive is missing, DecompressDone never runs.
            compressor.OnDecompress += DecompressDone;
            if (File.Exists(ArchivePath))
            {
                compressor.DecompressToDirectory(ArchivePath, UpdateFolder, (res) => {
                    Debugger.Log("Extract update app file [" + res + "] from archive");
                });
            }
            else
            {
                Debugger.Log("Error extract update app!!! File not found [" + ArchivePath + "]!!!");
            }
        }

        private void DecompressDone()
        {
            Debugger.Log("Extract update app done!!");

            if (File.Exists(ArchivePath))
            {
                // The archive is removed only after extraction; OnUpdated then lets the caller
                // continue.
                File.Delete(ArchivePath);
            }

            OnUpdated?.Invoke();
        }
    }
}
