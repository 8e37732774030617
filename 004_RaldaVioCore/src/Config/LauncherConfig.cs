/*
 * Describes where the launcher finds its files: shared admin files under FTPBase and, for each
 * client type, patch, build and archive folders under that client's folder. LauncherConfig
 * forwards to AdminConfig with its own FTPBase, and GetConfig picks the PatchClient for VR or PC.
 */
using System;
using RaldaVio.Core.Client;

namespace RaldaVio.Core.Config
{
    [Serializable]
    public class LauncherConfig
    {
        public AdminConfig Admin;
        public PatchClient PatchVR;
        public PatchClient PatchPC;

        public string ArgumentsPass;
        public string ArgumentsSeed;
        public string FTPBase;
        public string MasterClientIP;

        public string StatusFile;

        /// <summary>
        /// Each forwarding getter returns null when Admin is null.
        /// </summary>
        public string GetVersionUpdateAppFilePath() { return Admin?.GetVersionUpdateAppFilePath(FTPBase); }

        /// <summary>
        /// NONE or any undefined ClientType gives null, so callers must check the result.
        /// </summary>
        public PatchClient GetConfig(ClientType clientType)
        {
            switch (clientType)
            {
                case ClientType.VR: return PatchVR;
                case ClientType.PC: return PatchPC;
                default: return null;
            }
        }

        public string GetUpdateAppLauncherFilePath() { return Admin?.GetUpdateAppLauncherFilePath(FTPBase); }
        public string GetVersionLauncherFilePath() { return Admin?.GetVersionLauncherFilePath(FTPBase); }
        public string GetUpdateLauncherFilePath() { return Admin?.GetUpdateLauncherFilePath(FTPBase); }
        public string GetPatchNotesFileUrl() { return Admin?.GetPatchNotesFilePath(FTPBase); }
        public string GetEventsListFileUrl() { return Admin?.GetEventsListFilePath(FTPBase); }
        public string GetNewsListFileUrl() { return Admin?.GetNewsListFilePath(FTPBase); }
    }

    [Serializable]
    public class PatchClient
    {
        public string ClientFolder;
        public string PatchFolder;
        public string BuildFolder;
        public string ArchiveFolder;
        public string VersionsFile;
        public string AppToLaunch;

        public string GetPatchFolder(string ftpBase = null)
        {
            return TryCombine(ftpBase, PatchFolder);
        }

        public string GetBuildFolder(string ftpBase = null)
        {
            return TryCombine(ftpBase, BuildFolder);
        }

        public string GetArchiveFolder(string ftpBase = null)
        {
            return TryCombine(ftpBase, ArchiveFolder);
        }

        /// <summary>
        /// Joins base, ClientFolder, PatchFolder and VersionsFile in that order, e.g. base, VR,
        /// patch and v.json give base/VR/patch/v.json with the platform separator.
        /// </summary>
        public string GetVersionsFile(string ftpBase = null)
        {
            return System.IO.Path.Combine(GetPatchFolder(ftpBase), VersionsFile);
        }

        /// <summary>
        /// ClientFolder always comes first, so every getter's result lies under it. A null
        /// ClientFolder or path makes Path.Combine throw.
        /// </summary>
        private string TryCombine(string ftpBase, string path)
        {
            var combinePath = System.IO.Path.Combine(ClientFolder, path);

            if (string.IsNullOrEmpty(ftpBase))
                return combinePath;

            return System.IO.Path.Combine(ftpBase, combinePath);
        }
    }
}
