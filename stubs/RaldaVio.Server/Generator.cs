// Stands in for the maker's build and publish steps: from the plain folders in the data folder and the
// built programs it makes, at each start, what the FTP server hands out (client version lists, manifests,
// install archives, the patch notes, the launcher and update-app archives and the update app's version).
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.Linq;
using MHLab.PATCH.Settings;
using Newtonsoft.Json;
using RaldaVio.Core.Config;
using RaldaVio.Launcher.Models.UpdateApp;

namespace RaldaVio.Server
{
    public static class Generator
    {
        /// <summary>The build folders are the launcher's, the update app's and the stand-in game client's.</summary>
        public static void Run(string dataDir, AppConfig config, string launcherBuild, string updateAppBuild, string gameClientBuild)
        {
            var ftp = Path.Combine(dataDir, "ftp");
            var admin = config.Launcher.Admin;

            var vrVersion = BuildClient(ftp, config.Launcher.PatchVR, gameClientBuild);
            BuildClient(ftp, config.Launcher.PatchPC, gameClientBuild);

            // The patch notes are written as RTF beside the file the launcher reads.
            var patchNotes = Path.Combine(ftp, admin.PatchNotesFile);
            var notes = new { Version = vrVersion, Value = File.ReadAllBytes(Path.ChangeExtension(patchNotes, ".rtf")) };
            File.WriteAllText(patchNotes, JsonConvert.SerializeObject(notes, Formatting.Indented));

            Pack(launcherBuild, Path.Combine(ftp, admin.UpdateLauncherFolder, admin.UpdateLauncherFile), "License");
            Pack(updateAppBuild, Path.Combine(ftp, admin.UpdateAppFolder, admin.UpdateAppLauncherFile));

            // The launcher compares this with the Version in its own copy's DorranixLauncher_Update.exe.config.
            var version = XDocument.Load(Path.Combine(updateAppBuild, "DorranixLauncher_Update.exe.config"))
                .Descendants("setting").Single(setting => (string)setting.Attribute("name") == "Version").Element("value").Value;
            File.WriteAllText(Path.Combine(ftp, admin.UpdateAppFolder, admin.VersionUpdateAppFile), version);
        }

        /// <summary>
        /// Every folder under the build folder named as a version is one build. Puts the game client into
        /// each build, then writes the version list (build index and patch versions file), each build's
        /// manifest and the newest build's archive. Returns the newest version.
        /// </summary>
        private static string BuildClient(string ftp, PatchClient client, string gameClientBuild)
        {
            var clientDir = Path.Combine(ftp, client.ClientFolder);
            var buildDir = Path.Combine(clientDir, client.BuildFolder);
            var versions = Directory.GetDirectories(buildDir)
                .Select(Path.GetFileName)
                .Where(name => Version.TryParse(name, out _))
                .OrderBy(Version.Parse)
                .ToList();
            if (versions.Count == 0)
            {
                throw new InvalidOperationException($"No build folder in {buildDir}");
            }

            var list = string.Join("\n", versions);
            File.WriteAllText(Path.Combine(buildDir, "index"), list);
            Directory.CreateDirectory(Path.Combine(clientDir, client.PatchFolder));
            File.WriteAllText(Path.Combine(clientDir, client.PatchFolder, client.VersionsFile), list);

            foreach (var version in versions)
            {
                PutGameClient(gameClientBuild, Path.Combine(buildDir, version), client.AppToLaunch);
                var lines = BuildFiles(Path.Combine(buildDir, version))
                    .Select(file => $"{file.Name}|{new FileInfo(file.Path).Length}|{Sha256(file.Path)}");
                File.WriteAllLines(Path.Combine(buildDir, version, "files.txt"), lines);
            }

            var newest = versions[versions.Count - 1];
            var archiveDir = Path.Combine(clientDir, client.ArchiveFolder);
            if (Directory.Exists(archiveDir))
            {
                Directory.Delete(archiveDir, true);
            }
            Directory.CreateDirectory(archiveDir);

            using (var zip = ZipFile.Open(Path.Combine(archiveDir, newest + ".dorranix"), ZipArchiveMode.Create))
            {
                foreach (var file in BuildFiles(Path.Combine(buildDir, newest)))
                {
                    zip.CreateEntryFromFile(file.Path, file.Name);
                }

                using (var writer = new StreamWriter(zip.CreateEntry("version").Open()))
                {
                    writer.Write(MHLab.PATCH.Utilities.Rijndael.Encrypt(newest, SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD));
                }
            }

            Console.WriteLine($"{client.ClientFolder} builds [{string.Join(", ", versions)}], archive {newest}.dorranix");
            return newest;
        }

        /// <summary>The files of one build with their '/'-separated paths, manifest left out, in path order.</summary>
        private static IEnumerable<(string Name, string Path)> BuildFiles(string dir)
        {
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(path => (Name: Path.GetRelativePath(dir, path).Replace('\\', '/'), Path: path))
                .Where(file => file.Name != "files.txt")
                .OrderBy(file => file.Name, StringComparer.Ordinal);
        }

        private static string Sha256(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return Convert.ToHexString(SHA256.HashData(stream)).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Copies the game client's build into a client build, its own files named as the config's AppToLaunch
        /// (RaldaVio.GameClient.exe becomes Dorranix.exe, its .exe.config Dorranix.exe.config).
        /// </summary>
        private static void PutGameClient(string gameClientBuild, string buildDir, string appToLaunch)
        {
            const string GAME_CLIENT = "RaldaVio.GameClient.";
            foreach (var file in Directory.GetFiles(gameClientBuild))
            {
                var name = Path.GetFileName(file);
                if (name.StartsWith(GAME_CLIENT))
                {
                    name = Path.GetFileNameWithoutExtension(appToLaunch) + name.Substring(GAME_CLIENT.Length - 1);
                }
                File.Copy(file, Path.Combine(buildDir, name), true);
            }
        }

        /// <summary>
        /// Packs a program's build in the launcher's own archive format (Compressor): the files at its top and
        /// the named folders of it, not the folders a run of the program leaves there (Update, logs, Clients).
        /// </summary>
        private static void Pack(string buildDir, string archive, params string[] folders)
        {
            var staging = Path.Combine(Path.GetTempPath(), "RaldaVio.Server", Path.GetFileNameWithoutExtension(archive));
            if (Directory.Exists(staging))
            {
                Directory.Delete(staging, true);
            }
            Directory.CreateDirectory(staging);

            foreach (var file in Directory.GetFiles(buildDir).Concat(folders.SelectMany(folder => Directory.GetFiles(Path.Combine(buildDir, folder), "*", SearchOption.AllDirectories))))
            {
                var target = Path.Combine(staging, Path.GetRelativePath(buildDir, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(archive));
            new Compressor().CompressDirectory(staging, archive, null);
            Directory.Delete(staging, true);
        }
    }
}
