using System;
using System.Text;

namespace RaldaVio.Launcher.Models.UpdateApp
{
    [Serializable]
    public class UpdateAppArgs
    {
        private const string CHAR_SIPARATOR = "|";
        public int RevisionArgs;
        public string UninstallRegKey;
        public string LauncherArchiveUrl;
        public string LauncherDir;
        public string LauncherName;
        public string Version;
        public string LogsDirName;
        public string TempDirName;
        public string PublisherName;
        public string ProductName;
        public string IconFileName;

        public override string ToString()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes($"{RevisionArgs}{CHAR_SIPARATOR}" +
                                                                 $"{UninstallRegKey}{CHAR_SIPARATOR}" +
                                                                 $"{LauncherArchiveUrl}{CHAR_SIPARATOR}" +
                                                                 $"{LauncherDir}{CHAR_SIPARATOR}" +
                                                                 $"{LauncherName}{CHAR_SIPARATOR}" +
                                                                 $"{Version}{CHAR_SIPARATOR}" +
                                                                 $"{LogsDirName}{CHAR_SIPARATOR}" +
                                                                 $"{TempDirName}{CHAR_SIPARATOR}" +
                                                                 $"{PublisherName}{CHAR_SIPARATOR}" +
                                                                 $"{ProductName}{CHAR_SIPARATOR}" +
                                                                 $"{IconFileName}"));
        }
    }
}
