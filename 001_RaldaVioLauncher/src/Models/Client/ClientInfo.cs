/*
 * Describes one game client and derives what the launcher needs from its type, its patch
 * configuration and the FTP base address: local folders, remote patch, build and versions
 * locations, folder sizes and the installed version. Almost every value is a computed property, so
 * each read rebuilds paths and touches the disk or the process list again. RegenerateSettings
 * copies these values into the patcher's static SettingsManager. Because those settings are
 * static, they only ever reflect the client whose settings were regenerated last.
 */
using MHLab.PATCH.Settings;
using MHLab.PATCH.Utilities;
using RaldaVio.Core.Client;
using RaldaVio.Core.Config;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.User;
using System;
using System.Diagnostics;
using System.IO;
using Debugger = RaldaVio.Core.Logger.Debugger;

namespace RaldaVio.Launcher.Models.Client
{
    public class ClientInfo
    {
        /// <summary>
        /// Names of the signal files in GameDir that RunControl creates and watches. The PC client
        /// writes to the PC file to hand over to the VR client.
        /// </summary>
        public const string PC_FSW_FILE_NAME = "pc_client.dorranix";
        public const string VR_FSW_FILE_NAME = "vr_client.dorranix";

        public const string VERSION_FILE_NAME = "version";
        public const string MANAGED_FOLDER_NAME = "Managed";
        public const string CACHE_FOLDER_NAME = "CACHE";

        public const string GAME_FOLDER_NAME = "Game";

        public PatchClient PatchConfig { get; private set; }
        public ClientType Type { get; private set; }

        public string FTPBase { get; private set; }

        #region Regeneration

        public string RemotePatchDir => PatchConfig?.GetPatchFolder(FTPBase);
        public string RemoteBuildDir => PatchConfig?.GetBuildFolder(FTPBase);
        public string RemoteVersionsFile => PatchConfig?.GetVersionsFile(FTPBase);
        public string RemoteArchiveDir => PatchConfig?.GetArchiveFolder(FTPBase);
        /// <summary>
        /// Joins ClientDir with the configured executable path. With no PatchConfig, the result
        /// ends in a bare separator.
        /// </summary>
        public string ExeFile => $"{ClientDir}{Path.DirectorySeparatorChar}{PatchConfig?.AppToLaunch}";
        public string GameDir => $"{ClientDir}{Path.DirectorySeparatorChar}{GAME_FOLDER_NAME}";
        /// <summary>
        /// Each client type gets its own folder, named by the type's alias, under the shared
        /// clients folder. Every other local path here is built from this one.
        /// </summary>
        public string ClientDir => $"{StorageDataHelper.ClientsFolder}{Path.DirectorySeparatorChar}{ClientTypeHelper.GetClientFolderAlias(Type)}";
        /// <summary>
        /// Replaces ".exe" with "_Data", so "App.exe" gives "App_Data". Every ".exe" in the path is
        /// replaced, not only the extension. The managed and cache folders live inside this folder.
        /// </summary>
        private string DataDir => $"{ExeFile.Replace(".exe", "_Data")}";
        
        public string ManagedDir => $"{DataDir}{Path.DirectorySeparatorChar}{MANAGED_FOLDER_NAME}";
        #endregion

        #region Size
        /// <summary>
        /// Reports zero instead of scanning when the cache folder is absent.
        /// </summary>
        private long CacheDirSize
        {
            get
            {
                if(!IsCacheDirExist)
                {
                    return 0;
                }

                return DirectoryHelper.GetDirectorySize(new DirectoryInfo(CacheDir), SearchOption.AllDirectories);
            }
        }

        /// <summary>
        /// Subtracts the cache so the two size aliases show separate amounts. For a 500 MB tree
        /// holding 120 MB of cache this gives 380 MB, and ClientSize adds the 120 back to reach
        /// 500. Each read scans the whole tree again.
        /// </summary>
        private long ClientDirSize => DirectoryHelper.GetDirectorySize(new DirectoryInfo(ClientDir), SearchOption.AllDirectories) - CacheDirSize;


        public string CacheDirSizeAlias => String.Format(new FileSizeFormatProvider(), "{0:fs}", CacheDirSize);

        public string ClientDirSizeAlias => String.Format(new FileSizeFormatProvider(), "{0:fs}", (ClientDirSize));

        public long ClientSize => ClientDirSize + CacheDirSize;

        #endregion

        #region Cache 

        public bool IsCacheEmpty => DirectoryHelper.IsEmptyDir(CacheDir);
        public bool IsCacheDirExist => Directory.Exists(CacheDir);

        public string CacheDir => $"{DataDir}{Path.DirectorySeparatorChar}{CACHE_FOLDER_NAME}";


        #endregion

        #region Version

        private string VersionFile => $"{ClientDir}{Path.DirectorySeparatorChar}{VERSION_FILE_NAME}";

        /// <summary>
        /// Returns empty when there is no version file. Otherwise the file text is decrypted with
        /// the patcher's version password, or with a fixed key when that setting is empty.
        /// </summary>
        public string CurrentVersion
        {
            get
            {
                if (!File.Exists(VersionFile))
                {
                    return string.Empty;
                }

                var decryptionKey = SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD;
                if (string.IsNullOrEmpty(decryptionKey)) decryptionKey = "VERSION_ENCRYPTION_KEY_PLACEHOLDER";
                return Rijndael.Decrypt(File.ReadAllText(VersionFile), decryptionKey);
            }
        }

        /// <summary>
        /// An empty client folder always needs an install. A missing version file also needs one,
        /// except in the test launcher.
        /// </summary>
        public bool IsNeedInstallClient
        {
            get
            {
                if(DirectoryHelper.IsEmptyDir(ClientDir))
                {
                    return true;
                }

                if(!SettingsHelper.IsTestLauncher && !File.Exists(VersionFile) )
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Matches processes by the executable's file name without ".exe". Any process with that
        /// name counts, including one started outside the launcher, and each match is logged.
        /// </summary>
        public bool IsRunningClient
        {
            get
            {
                var processes = Process.GetProcessesByName(new FileInfo(ExeFile)?.Name?.Replace(".exe", ""));
                if(processes == null)
                {
                    return false;
                }

                if(processes.Length == 0)
                {
                    return false;
                }

                foreach (var process in processes)
                {
                    Debugger.Log($"Process : name[{process.ProcessName}] id[{process.Id}]");
                }

                return true;
            }
        }

        public bool IsValidCurrentVersion
        {
            get
            {
                var currentVersion = CurrentVersion;
                if(string.IsNullOrEmpty(currentVersion))
                {
                    return false;
                }

                var splitCurrentVersion = currentVersion.Split('.');
                if(splitCurrentVersion == null)
                {
                    return false;
                }

                if(splitCurrentVersion.Length < 4)
                {
                    return false;
                }

                try
                {
                    for (int i = 0; i < splitCurrentVersion.Length; i++)
                    {
                        var subVersion = 0;
                        if(!int.TryParse(splitCurrentVersion[i], out subVersion))
                        {
                            return false;
                        }
                    }

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        #endregion

        public ClientInfo()
        {

        }

        public ClientInfo(ClientType clientType, PatchClient patchClient, string ftpBase)
        {
            Type = clientType;
            PatchConfig = patchClient;
            FTPBase = ftpBase;
        }

        public ClientInfo(LauncherConfig launcherConfig, ClientType clientType)
        {
            PatchConfig = launcherConfig?.GetConfig(clientType);
            Type = clientType;
            FTPBase = launcherConfig.FTPBase;
        }

        /// <summary>
        /// When overrideAppPath is true, the paths are regenerated first, and every assignment
        /// below runs after that. The client-specific values therefore replace whatever the
        /// regeneration set.
        /// </summary>
        public void RegenerateSettings(bool overrideAppPath = true)
        {
            if (overrideAppPath)
            {
                SettingsManager.RegeneratePaths();
            }

            SettingsManager.APP_PATH = ClientDir;
            SettingsManager.VERSIONS_FILE_DOWNLOAD_URL = RemoteVersionsFile;
            SettingsManager.PATCHES_DOWNLOAD_URL = RemotePatchDir;
            SettingsManager.BUILDS_DOWNLOAD_URL = RemoteBuildDir;
            SettingsManager.CREATE_DESKTOP_SHORTCUT = false;
            SettingsManager.PATCH_DOWNLOAD_RETRY_ATTEMPTS = 0;
            SettingsManager.LAUNCH_APP = ExeFile;
            SettingsManager.LAUNCHER_NAME = "RaldaVio Launcher.exe";
            SettingsManager.LAUNCH_ARG = "default";
            SettingsManager.USE_RAW_LAUNCH_ARG = false;
            SettingsManager.ENABLE_FTP = true;
            SettingsManager.FTP_USERNAME = "anonymous";
            SettingsManager.INSTALL_IN_LOCAL_PATH = true;
            SettingsManager.PROGRAM_FILES_DIRECTORY_TO_INSTALL = "RaldaVio LTD";
            SettingsManager.PROGRAM_FILES_DIRECTORY_TO_INSTALL_ABS_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "RaldaVio LTD");
            // Both version paths point at the same file in ClientDir, which CurrentVersion and
            // IsNeedInstallClient read.
            SettingsManager.PATCH_VERSION_PATH = VersionFile;
            SettingsManager.VERSION_FILE_LOCAL_PATH = VersionFile;

            SettingsManager.ENABLE_INSTALLER = false;
            SettingsManager.ENABLE_PATCHER = true;
            SettingsManager.ENABLE_REPAIRER = true;
            SettingsManager.INSTALL_PATCHER = true;
            

            // This later assignment is the retry count still in force when the method returns.
            SettingsManager.PATCH_DOWNLOAD_RETRY_ATTEMPTS = 5;
            SettingsManager.DOWNLOAD_BUFFER_SIZE = 4096;
        }

        /// <summary>
        /// Leaves ClientDir existing and empty: it is created when missing and emptied when it has
        /// content. Emptying also removes the cache and the version file, so IsNeedInstallClient
        /// then reports true.
        /// </summary>
        public void PrepareClientDir()
        {
            var clientDir = new DirectoryInfo(ClientDir);

            if (!clientDir.Exists)
            {
                DirectoryHelper.CreateDir(clientDir);
            }
            else if(!DirectoryHelper.IsEmptyDir(clientDir))
            {
                DirectoryHelper.EmptyDir(clientDir);
            }
        }
      
        public void ClearCacheFolder()
        {
            DirectoryHelper.EmptyDir(CacheDir);
        }

        /// <summary>
        /// NONE means this instance's own Type, while passing a type asks for that type's file, as
        /// RunControl does for the PC file while running VR. Types other than VR and PC get an
        /// empty string.
        /// </summary>
        public string GetFSWFilePath(ClientType clientType = ClientType.NONE)
        {
            if(clientType == ClientType.NONE)
            {
                clientType = Type;
            }

            switch (clientType)
            {
                case ClientType.VR:
                    return $"{GameDir}{Path.DirectorySeparatorChar}{VR_FSW_FILE_NAME}";
                case ClientType.PC:
                    return $"{GameDir}{Path.DirectorySeparatorChar}{PC_FSW_FILE_NAME}";
                default:
                    return string.Empty;
            }
        }


    }
}
