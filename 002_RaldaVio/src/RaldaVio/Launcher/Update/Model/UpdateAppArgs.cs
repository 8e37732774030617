/*
 * Packs the settings an updater run needs into one token and unpacks it again. ToString joins the
 * fields with "|" and Base64-encodes the UTF-8 text. FromString reverses that into this same
 * instance and returns it. FromString also accepts a layout of at most four parts, where most
 * fields get fixed values.
 */
using System;
using System.Text;
using RaldaVio.Launcher.Update.Properties;

namespace RaldaVio.Launcher.Update.Model
{
    [Serializable]
    public class UpdateAppArgs
    {
        /// <summary>
        /// No field value may contain this separator, or Split in FromString yields extra parts and
        /// every later field moves by one.
        /// </summary>
        const string CHAR_SEPARATOR = "|";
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

        public VersionObject GetVersionObject()
        {
            return new VersionObject(Version);
        }
        public string GetLauncherExeName()
        {
            return LauncherName + ".exe";
        }

        public override string ToString()
        {
            // The field order here must match the indices read in FromString: revision at 0 up to
            // the icon file name at 10, which gives 11 parts. For example, a revision of 3 and a
            // key of "k" begin the text as "3|k|".
            string result = string.Format("{0}{1}{2}{1}{3}{1}{4}{1}{5}{1}{6}{1}{7}{1}{8}{1}{9}{1}{10}{1}{11}",
                RevisionArgs, CHAR_SEPARATOR, UninstallRegKey,LauncherArchiveUrl, LauncherDir, 
                LauncherName, Version, LogsDirName, TempDirName, 
                PublisherName, ProductName, IconFileName);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(result));
        }
        public UpdateAppArgs FromString(string args)
        {
            // This decoding runs before the try block, so text that is not valid Base64 throws to
            // the caller instead of returning null.
            var decodedArgs = Encoding.UTF8.GetString(Convert.FromBase64String(args));
            var parts = decodedArgs.Split(CHAR_SEPARATOR.ToCharArray());
            if (parts.Length == 0)
                return null;
            try
            {
                // The reads up to index 9 need at least 10 parts; a list of 5 to 9 parts throws,
                // and the catch then makes FromString return null.
                if (parts.Length > 4)
                {
                    RevisionArgs = App.TryParseString(parts[0]);
                    UninstallRegKey = parts[1];
                    LauncherArchiveUrl = parts[2];
                    LauncherDir = parts[3];
                    LauncherName = parts[4];
                    Version = parts[5];
                    LogsDirName = parts[6];
                    TempDirName = parts[7];
                    PublisherName = parts[8];
                    ProductName = parts[9];
                    IconFileName = parts.Length > 10 ? parts[10] : parts[8];
                }
                else
                {
                    // Only part 1 (used for the version) and part 2 (the archive URL) are read
                    // here, so fewer than three parts throws and ends in the catch.
                    RevisionArgs = 0;
                    UninstallRegKey = string.Empty;
                    LauncherArchiveUrl = parts[2];
                    LauncherDir = App.GetPathApp;
                    LauncherName = "RaldaVio Launcher";
                    Version = new VersionObject(2,App.TryParseString(parts[1]),Settings.Default.Version,2).ToString();
                    LogsDirName = "logs";
                    TempDirName = "RaldaVio, Ltd.";
                    PublisherName = "RaldaVio, Ltd.";
                    ProductName = "RaldaVio Launcher";
                    IconFileName = "DorranixIcon.ico";
                }
                return this;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Can`t serialise args.\n" + args + "\n" + ex?.Message);
            }
            return null;
        }
    }
}
