// Stands in for the MHLab P.A.T.C.H. library: the installer and repairer of a build.
using MHLab.PATCH.Settings;
using System.IO;

namespace MHLab.PATCH.Install
{
    public class InstallManager : ManagerBase
    {
        public InstallManager()
        {
        }

        /// <summary>
        /// True when the client has no local version file.
        /// </summary>
        public bool IsToInstall()
        {
            return !File.Exists(SettingsManager.VERSION_FILE_LOCAL_PATH);
        }

        /// <summary>
        /// Installs the newest build into APP_PATH and writes the version file.
        /// </summary>
        public void Install()
        {
            TaskStarted("Installing...");
            RunTask("Installation failed!", () =>
            {
                SetMainProgressBar(0, 4);

                var newestVersion = GetNewestVersion();
                IncreaseMainProgressBar();

                Directory.CreateDirectory(SettingsManager.APP_PATH);
                SyncFiles(newestVersion);

                WriteLocalVersion(newestVersion);
                IncreaseMainProgressBar();
                TaskCompleted("Installation completed!");
            });
        }

        /// <summary>
        /// Compares the files in APP_PATH with the manifest of the installed version and
        /// downloads the ones that differ or are missing.
        /// </summary>
        public void Repair()
        {
            TaskStarted("Repairing...");
            RunTask("Repairing process failed!", () =>
            {
                SetMainProgressBar(0, 2);

                var localVersion = ReadLocalVersion();
                if (localVersion.Length == 0)
                {
                    Log("Repair skipped", "No readable installed version in " + SettingsManager.VERSION_FILE_LOCAL_PATH);
                    TaskCompleted("Nothing to repair!");
                    return;
                }

                var repaired = SyncFiles(localVersion);
                TaskCompleted("Repairing process completed! " + repaired + " file(s) repaired.");
            });
        }
    }
}
