// Stands in for the MHLab P.A.T.C.H. library: the patcher that brings an installed build to the
// newest version.

namespace MHLab.PATCH
{
    public class LauncherManager : ManagerBase
    {
        public LauncherManager()
        {
        }

        /// <summary>
        /// Compares the installed version with the newest remote one. When it is older (or
        /// unknown), the files in APP_PATH are brought to the newest build and the version file is
        /// rewritten.
        /// </summary>
        public void CheckForUpdates()
        {
            TaskStarted("Checking for updates...");
            RunTask("Patching process failed!", () =>
            {
                SetMainProgressBar(0, 4);

                var localVersion = ReadLocalVersion();
                var newestVersion = GetNewestVersion();
                IncreaseMainProgressBar();

                if (localVersion == newestVersion)
                {
                    TaskCompleted("No remote patches available!");
                    return;
                }

                Log("Update found", "Updating from " + (localVersion.Length > 0 ? localVersion : "none") + " to " + newestVersion);
                SyncFiles(newestVersion);

                WriteLocalVersion(newestVersion);
                IncreaseMainProgressBar();
                TaskCompleted("Patching process is now completed! Press LAUNCH button!");
            });
        }
    }
}
