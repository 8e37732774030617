/*
 * Reads launcher switches and settings from the application's default settings. A switch is found
 * by lowercasing the LaunchConfiguration string, splitting it on '-', trimming each piece and
 * comparing the piece, with '-' put back in front, exactly against a constant. The update and
 * patch switches turn their steps off when present; the two local switches turn their features on.
 */
using System;
using System.Linq;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Properties;

namespace RaldaVio.Launcher.Helpers
{
    public class SettingsHelper
    {
        public const string UPDATE_LAUNCHER = "-u";
        public const string PATCH_CLIENTS = "-c";
        public const string LOCAL_CONFIG = "-l_c";
        public const string LOCAL_CLIENTS_PATH = "-l_c_p";

        public static bool IsNeedUpdateLauncher
        {
            get { return !IsHaveLaunchConfiguration(UPDATE_LAUNCHER); }
        }

        public static bool IsNeedPatchClients
        {
            get { return !IsHaveLaunchConfiguration(PATCH_CLIENTS); }
        }

        public static bool IsUseLocalConfig
        {
            get { return IsHaveLaunchConfiguration(LOCAL_CONFIG); }
        }

        public static bool IsUseLocalPathToClients
        {
            get { return IsHaveLaunchConfiguration(LOCAL_CLIENTS_PATH); }
        }

        /// <summary>
        /// True when any switch is present that differs from a normal run.
        /// </summary>
        public static bool IsTestLauncher
        {
            get { return (IsUseLocalPathToClients || !IsNeedPatchClients || !IsNeedUpdateLauncher); }
        }

        public static LogModeType GetLogMode
        {
            get
            {
                // Parsing ignores case; an empty or unknown value falls back to NONE.
                var logMode = Settings.Default.LogMode.ToLower();

                if (string.IsNullOrEmpty(logMode))
                {
                    return LogModeType.NONE;
                }

                try
                {
                    return (LogModeType)Enum.Parse(typeof(LogModeType), logMode, true);
                }
                catch (Exception)
                {
                    return LogModeType.NONE;
                }

            }
        }

        public static string GetConfigUrl
        {
            get { return Settings.Default.Config; }
        }

        /// <summary>
        /// For example, "-u -L_C" splits into "", "u " and "l_c", which match as "-u" and "-l_c".
        /// The exact comparison keeps "-l_c" from matching "-l_c_p". Because the string is split on
        /// '-', switch names cannot contain one, and they must be lowercase.
        /// </summary>
        private static bool IsHaveLaunchConfiguration(string configurationItem)
        {
            var configurationItems = Settings.Default.LaunchConfiguration.ToLower().Split('-').ToList();

            foreach (var value in configurationItems)
            {
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }

                if (string.Equals("-" + value.Trim(), configurationItem))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
