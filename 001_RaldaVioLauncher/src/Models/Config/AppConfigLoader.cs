using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using RaldaVio.Core.Config;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;

namespace RaldaVio.Launcher.Models.Config
{
    /// <summary>
    /// Loads the AppConfig JSON: from the config URL (anonymous FTP, like the launcher's other
    /// reads), or, with the "-l_c" launch configuration, from LOCAL_CONFIG_FILE_NAME beside the
    /// program. LoadResult gets the config, or null when it could not be loaded.
    /// </summary>
    public class AppConfigLoader
    {
        public const string LOCAL_CONFIG_FILE_NAME = "LauncherConfig.json";

        public Action<AppConfig> LoadResult;

        public bool IsLoading { get; private set; }

        public void TryLoadConfig()
        {
            if (IsLoading) return;

            if (SettingsHelper.IsUseLocalConfig)
            {
                LoadLocalConfig();
            }
            else
            {
                LoadRemoteConfig();
            }
        }

        /// <summary>
        /// Reads the file at once and posts the result to the calling thread's context, as the
        /// download does, so the window's view models exist when a load at start-up reports.
        /// </summary>
        private void LoadLocalConfig()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LOCAL_CONFIG_FILE_NAME);
            AppConfig config = null;

            try
            {
                config = JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                Debugger.Log($"Error load local config [{path}] : {ex.Message}");
            }

            IsLoading = true;
            AsyncOperationManager.CreateOperation(null).PostOperationCompleted(state =>
            {
                IsLoading = false;
                LoadResult?.Invoke((AppConfig)state);
            }, config);
        }

        /// <summary>
        /// WebClient raises its completion on the context of the call, so a load started on the UI
        /// thread reports back on the UI thread.
        /// </summary>
        private void LoadRemoteConfig()
        {
            try
            {
                WebClient client = new WebClient
                {
                    Credentials = new NetworkCredential("anonymous", "none")
                };
                client.DownloadStringCompleted += OnConfigDownloaded;

                IsLoading = true;
                client.DownloadStringAsync(new Uri(SerialiseHelper.Deserialise(SettingsHelper.GetConfigUrl)));
            }
            catch (Exception ex)
            {
                IsLoading = false;
                Debugger.Log("Error load config : " + ex.Message);
                LoadResult?.Invoke(null);
            }
        }

        private void OnConfigDownloaded(object sender, DownloadStringCompletedEventArgs e)
        {
            IsLoading = false;
            (sender as WebClient)?.Dispose();

            AppConfig config = null;

            if (e.Error != null)
            {
                Debugger.Log("Error load config : " + e.Error.Message);
            }
            else
            {
                try
                {
                    config = JsonConvert.DeserializeObject<AppConfig>(e.Result);
                }
                catch (Exception ex)
                {
                    Debugger.Log("Error read config : " + ex.Message);
                }
            }

            LoadResult?.Invoke(config);
        }
    }
}
