/*
 * Holds the deserialised backend settings: OpenSeaAPIConfig with an endpoint and key, AdminConfig
 * with relative file names that can be prefixed with an FTP base, and APIConfig with base URLs and
 * endpoint paths that are joined into full addresses. The Validate methods check that the required
 * strings are present, and APIConfig delegates to its OpenSea part. The GetLog methods build
 * one-line descriptions that can be encoded with SerialiseHelper.
 */
using System;
using RaldaVio.Core.Logger;
using RaldaVio.Core.Helpers;

namespace RaldaVio.Core.Config
{
    [Serializable]
    public class OpenSeaAPIConfig : ILogObject
    {
        public string API;
        public string APIKey;
        public string APIKeyHeader;

        /// <summary>
        /// Returns true only when all three strings are non-empty; their format is not checked.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrEmpty(API) ||
                string.IsNullOrEmpty(APIKey) ||
                string.IsNullOrEmpty(APIKeyHeader))
                return false;

            return true;
        }

        public string GetLog(bool isEncode = true)
        {
            // The key itself never enters the log: a set key shows as ***, and a missing one as
            // empty brackets.
            var maskedKey = string.IsNullOrEmpty(APIKey) ? string.Empty : "***";
            var log = $"API[{API}] API key[{maskedKey}] Key header[{APIKeyHeader}]";

            return isEncode ? SerialiseHelper.Encode(log) : log;
        }
    }

    /// <summary>
    /// Paths come back relative unless an FTP base is passed. Launcher and app files are first
    /// joined under their own folder, e.g. base, UpdateAppFolder and VersionUpdateAppFile become
    /// base/folder/file with the platform separator.
    /// </summary>
    [Serializable]
    public class AdminConfig
    {
        public string PatchNotesFile;
        public string EventsListFile;
        public string NewsListFile;

        public string UpdateLauncherFolder;
        public string UpdateAppFolder;

        public string UpdateLauncherFile;
        public string VersionLauncherFile;
        public string UpdateAppLauncherFile;
        public string VersionUpdateAppFile;

        public string GetPatchNotesFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, PatchNotesFile);
        }

        public string GetEventsListFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, EventsListFile);
        }

        public string GetNewsListFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, NewsListFile);
        }

        public string GetUpdateLauncherFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, System.IO.Path.Combine(UpdateLauncherFolder, UpdateLauncherFile));
        }

        public string GetVersionLauncherFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, System.IO.Path.Combine(UpdateLauncherFolder, VersionLauncherFile));
        }

        public string GetUpdateAppLauncherFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, System.IO.Path.Combine(UpdateAppFolder, UpdateAppLauncherFile));
        }

        public string GetVersionUpdateAppFilePath(string ftpBase = null)
        {
            return TryCombine(ftpBase, System.IO.Path.Combine(UpdateAppFolder, VersionUpdateAppFile));
        }

        /// <summary>
        /// An empty or null base leaves the path unchanged. Otherwise System.IO.Path.Combine joins
        /// the two; it returns path alone if path is rooted, and it throws on a null argument.
        /// </summary>
        private string TryCombine(string ftpBase, string path)
        {
            if (string.IsNullOrEmpty(ftpBase))
                return path;

            return System.IO.Path.Combine(ftpBase, path);
        }
    }

    [Serializable]
    public class APIConfig : ILogObject
    {
        public string IdentityBaseURL;
        public string ParcelsBaseURL;
        public string BuilderBaseURL;
        public string BundlesBaseURL;

        public string BlockchainAvatarsAPI;
        public string IdentityAPI;
        public string ParcelsAPI;
        public string BundlesAPI;
        public string BuilderAPI;

        public OpenSeaAPIConfig OpenSeaAPI;

        /// <summary>
        /// Plain concatenation with no separator added, so either the base URL or the path must
        /// carry the slash. The avatars endpoint shares BundlesBaseURL.
        /// </summary>
        public string GetBlockchainAvatarsAPI() { return BundlesBaseURL + BlockchainAvatarsAPI; }
        public string GetIdentityAPI() { return IdentityBaseURL + IdentityAPI; }
        public string GetParcelsAPI() { return ParcelsBaseURL + ParcelsAPI; }
        public string GetBundlesAPI() { return BundlesBaseURL + BundlesAPI; }
        public string GetBuilderAPI() { return BuilderBaseURL + BuilderAPI; }

        public string GetLog(bool isEncode = true)
        {
            // OpenSeaAPI's part gets the same flag, so with isEncode true it is encoded once on
            // its own and again inside the whole line.
            var log = $"API : BlockchainAvatarsAPI[{GetBlockchainAvatarsAPI()}] IdentityAPI[{GetIdentityAPI()}] ParcelsAPI[{GetParcelsAPI()}] BundlesAPI[{GetBundlesAPI()}] BuilderAPI[{GetBuilderAPI()}] OpenSeaAPI[{OpenSeaAPI?.GetLog(isEncode)}]";

            return isEncode ? SerialiseHelper.Encode(log) : log;
        }

        /// <summary>
        /// Requires all four base URLs, all five paths and a non-null OpenSeaAPI that passes its
        /// own Validate.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrEmpty(IdentityBaseURL) ||
                string.IsNullOrEmpty(ParcelsBaseURL) ||
                string.IsNullOrEmpty(BuilderBaseURL) ||
                string.IsNullOrEmpty(BundlesBaseURL) ||
                string.IsNullOrEmpty(BlockchainAvatarsAPI) ||
                string.IsNullOrEmpty(IdentityAPI) ||
                string.IsNullOrEmpty(ParcelsAPI) ||
                string.IsNullOrEmpty(BundlesAPI) ||
                string.IsNullOrEmpty(BuilderAPI) ||
                OpenSeaAPI == null || !OpenSeaAPI.Validate())
                return false;

            return true;
        }
    }
}
