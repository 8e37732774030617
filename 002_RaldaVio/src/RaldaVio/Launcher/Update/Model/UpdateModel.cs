/*
 * Downloads the launcher archive over FTP, saves it in the temp folder, unpacks it into the
 * launcher directory and then deletes it. Each stage is reported through the public callbacks.
 * StartUpdate queries the file size and then starts an asynchronous WebClient download. The
 * WebClient events lead on to ExtractLauncher, and DecompressDone runs once the Compressor signals
 * completion. OnUpdated is raised only from DecompressDone.
 */
using System;
using System.IO;
using System.Net;

using RaldaVio.Launcher.Models.UpdateApp;
using RaldaVio.Launcher.Update.Properties;

namespace RaldaVio.Launcher.Update.Model
{
    public class UpdateModel
    {
        public Action<string> OnChangeUpdateTitle;
        public Action<float> OnChangeUpdateProgress;
        public Action OnUpdated;
        /// <summary>
        /// This multiplier turns received bytes into a 0–100 percentage.
        /// </summary>
        private float _launcherFileSizeCoef;
        private string ArchivePath => Path.Combine(App.GetTempFolder, App.LAUNCHER_ARCHIVE_NAME);

        public void StartUpdate()
        {
            if(string.IsNullOrEmpty(App.LauncherArchiveUrl))
            {
                Console.WriteLine("Error get file update launcher from url [" + App.LauncherArchiveUrl + "]");
                return;
            }

            try
            {
                // The same anonymous login is used for the size query and for the download.
                var credentials = new NetworkCredential("anonymous", "none");
                Uri uri = new Uri(App.LauncherArchiveUrl);
                var request = (FtpWebRequest) WebRequest.Create(uri);
                request.Proxy = null;
                request.Credentials = credentials;
                // SIZE returns the file length in ContentLength without transferring the file.
                request.Method = "SIZE";

                var response = request.GetResponse();

                // For example, a 2,000,000-byte archive gives 0.00005, so 500,000 received bytes
                // report 25.
                _launcherFileSizeCoef = 100.0f / response.ContentLength;
                response.Close();

                WebClient client = new WebClient();
                client.Credentials = credentials;
                client.DownloadDataCompleted += _client_DownloadDataCompleted;
                client.DownloadProgressChanged += _client_DownloadProgressChanged;
                // This call returns at once. A failure before this point, such as a failed SIZE
                // request, reaches the catch, and no download starts.
                client.DownloadDataAsync(uri);
                OnChangeUpdateTitle?.Invoke("Downloading launcher files from server");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error load files launcher from server!!!!\n"+ex.Message);
                OnChangeUpdateTitle?.Invoke("Error load files launcher from server");
            }
        }

        private void _client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            OnChangeUpdateProgress?.Invoke(e.BytesReceived*_launcherFileSizeCoef);
        }

        private void _client_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                try
                {
                    // If the error is not a WebException that carries a response, this line throws
                    // and the inner catch logs it instead.
                    Console.WriteLine(new StreamReader(((WebException)e.Error).Response.GetResponseStream()).ReadToEnd());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error read stream "+ex.Message);
                }
                OnChangeUpdateTitle?.Invoke("Error download launcher files from server");
            }
            else
            {
                if (!Directory.Exists(App.GetTempFolder))
                {
                    Console.WriteLine("Create folder in temp folder");
                    Directory.CreateDirectory(App.GetTempFolder);
                }
                if (File.Exists(ArchivePath))
                    File.Delete(ArchivePath);
                
                // The archive is written to disk because DecompressToDirectory reads it from
                // ArchivePath.
                File.WriteAllBytes(ArchivePath, e.Result);
                ExtractLauncher();
            }
        }

        private void ExtractLauncher()
        {
            Compressor comp = new Compressor();
            Console.WriteLine("Extract launcher!!");
            // The handler is subscribed before decompression starts, so a completion raised during
            // that call is not missed.
            comp.OnDecompress += DecompressDone;

            if (File.Exists(ArchivePath))
                comp.DecompressToDirectory(ArchivePath, App.LauncherDir, res => { OnChangeUpdateTitle?.Invoke(res); });
            else
            {
                // In this branch OnUpdated is never raised.
                Console.WriteLine("Error extract launcher!!! File not found ["+ArchivePath+"]!!!");
            }
        }

        private void DecompressDone()
        {
            Console.WriteLine("Extract launcher done!!");
            if (File.Exists(ArchivePath))
                File.Delete(ArchivePath);
            OnUpdated?.Invoke();
        }
    }
}
