/*
 * Packs the update app's launch settings into one command-line token. The fields are joined with
 * '|' in declaration order, then UTF-8 encoded and Base64 encoded, so spaces and quotes in values
 * need no escaping.
 */
using System;
using System.Text;

namespace RaldaVio.Launcher.Models.UpdateApp
{
    [Serializable]
    public class UpdateAppArgs
    {
        /// <summary>
        /// A value containing this character would add a field boundary, shifting every later field
        /// by one.
        /// </summary>
        private const string CHAR_SEPARATOR = "|";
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
            // A null field becomes an empty segment, so the joined text has eleven parts separated
            // by ten '|' whenever no value contains one.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes($"{RevisionArgs}{CHAR_SEPARATOR}" +
                                                                 $"{UninstallRegKey}{CHAR_SEPARATOR}" +
                                                                 $"{LauncherArchiveUrl}{CHAR_SEPARATOR}" +
                                                                 $"{LauncherDir}{CHAR_SEPARATOR}" +
                                                                 $"{LauncherName}{CHAR_SEPARATOR}" +
                                                                 $"{Version}{CHAR_SEPARATOR}" +
                                                                 $"{LogsDirName}{CHAR_SEPARATOR}" +
                                                                 $"{TempDirName}{CHAR_SEPARATOR}" +
                                                                 $"{PublisherName}{CHAR_SEPARATOR}" +
                                                                 $"{ProductName}{CHAR_SEPARATOR}" +
                                                                 $"{IconFileName}"));
        }
    }
}
