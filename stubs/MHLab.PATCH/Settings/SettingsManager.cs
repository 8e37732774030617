// Stands in for the MHLab P.A.T.C.H. library: the static settings the patcher reads.
using System;
using System.IO;

namespace MHLab.PATCH.Settings
{
    public static class SettingsManager
    {
        private const string DEFAULT_VERSION_FILE_NAME = "version";
        private const string DEFAULT_PROGRAM_FILES_DIRECTORY_TO_INSTALL = "MHLab";

        // Key of the local version file (Rijndael.Encrypt of the version). The stand-in server
        // encrypts with this same field.
        public static string PATCH_VERSION_ENCRYPTION_PASSWORD = "MHLab.PATCH version file key";

        // Paths (reset by RegeneratePaths).
        public static string APP_PATH;
        public static string LAUNCH_APP;
        public static string PATCH_VERSION_PATH;
        public static string VERSION_FILE_LOCAL_PATH;
        public static string PROGRAM_FILES_DIRECTORY_TO_INSTALL = DEFAULT_PROGRAM_FILES_DIRECTORY_TO_INSTALL;
        public static string PROGRAM_FILES_DIRECTORY_TO_INSTALL_ABS_PATH;

        // Remote locations. Folders end with '/'; a missing '/' is tolerated.
        public static string VERSIONS_FILE_DOWNLOAD_URL = string.Empty;
        public static string PATCHES_DOWNLOAD_URL = string.Empty;
        public static string BUILDS_DOWNLOAD_URL = string.Empty;

        public static string LAUNCHER_NAME = string.Empty;
        public static string LAUNCH_ARG = string.Empty;
        public static bool USE_RAW_LAUNCH_ARG = false;
        public static bool CREATE_DESKTOP_SHORTCUT = false;
        public static bool INSTALL_IN_LOCAL_PATH = true;

        public static bool ENABLE_FTP = false;
        public static string FTP_USERNAME = "anonymous";

        public static bool ENABLE_INSTALLER = true;
        public static bool ENABLE_PATCHER = true;
        public static bool ENABLE_REPAIRER = true;
        public static bool INSTALL_PATCHER = true;

        public static int PATCH_DOWNLOAD_RETRY_ATTEMPTS = 3;
        public static int DOWNLOAD_BUFFER_SIZE = 4096;

        static SettingsManager()
        {
            RegeneratePaths();
        }

        /// <summary>
        /// Resets the path settings to their defaults: the application folder is the current
        /// program's folder and the version file sits in it.
        /// </summary>
        public static void RegeneratePaths()
        {
            APP_PATH = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            LAUNCH_APP = string.Empty;
            PATCH_VERSION_PATH = Path.Combine(APP_PATH, DEFAULT_VERSION_FILE_NAME);
            VERSION_FILE_LOCAL_PATH = PATCH_VERSION_PATH;
            PROGRAM_FILES_DIRECTORY_TO_INSTALL = DEFAULT_PROGRAM_FILES_DIRECTORY_TO_INSTALL;
            PROGRAM_FILES_DIRECTORY_TO_INSTALL_ABS_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), PROGRAM_FILES_DIRECTORY_TO_INSTALL);
        }
    }
}
