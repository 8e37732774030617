using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Models.User;

namespace RaldaVio.Launcher.Models.OpenSea
{
    /// <summary>
    /// Asks the OpenSea service of App.Config.API.OpenSeaAPI for the signed-in wallet's
    /// collections and a collection's assets. Started on the UI thread, the WebClient raises the
    /// results there; a failed request gives null.
    /// </summary>
    public class OpenSeaControl
    {
        public Action<List<OpenSeaCollection>> OnGetCollection;
        public Action<OpenSeaAssets> OnGetAssets;

        public void GetCollections()
        {
            Get("collections?asset_owner=" + Uri.EscapeDataString(UserConfig.Instance?.GetOpenSeaWallet ?? ""),
                json => OnGetCollection?.Invoke(json == null ? null : JsonConvert.DeserializeObject<List<OpenSeaCollection>>(json)));
        }

        public void GetAssets(string slug, int count)
        {
            Get("assets?owner=" + Uri.EscapeDataString(UserConfig.Instance?.GetOpenSeaWallet ?? "") +
                "&collection=" + Uri.EscapeDataString(slug ?? "") + "&limit=" + count,
                json => OnGetAssets?.Invoke(json == null ? null : JsonConvert.DeserializeObject<OpenSeaAssets>(json)));
        }

        private void Get(string path, Action<string> done)
        {
            var api = App.Config?.API?.OpenSeaAPI;
            try
            {
                var client = new WebClient();
                client.Headers.Add(api.APIKeyHeader, api.APIKey);
                client.DownloadStringCompleted += (sender, e) =>
                {
                    string json = null;
                    if (e.Error != null)
                        Debugger.Log("OpenSea request [" + path + "] failed : " + e.Error.Message);
                    else
                        json = e.Result;

                    try
                    {
                        done(json);
                    }
                    catch (JsonException ex)
                    {
                        Debugger.Log("OpenSea answer [" + path + "] is not valid : " + ex.Message);
                        done(null);
                    }
                };
                client.DownloadStringAsync(new Uri(api.API.TrimEnd('/') + "/" + path));
            }
            catch (Exception ex)
            {
                Debugger.Log("OpenSea request [" + path + "] failed : " + ex.Message);
                done(null);
            }
        }
    }
}
