// Stands in for the maker's build and publish steps: from the plain folders in the data folder it makes,
// at each start, what the FTP server hands out (client version lists, manifests, install archives, the
// patch notes, the launcher and update-app archives).
using System.IO.Compression;
using System.Security.Cryptography;
using MHLab.PATCH.Settings;
using Newtonsoft.Json;
using RaldaVio.Core.Config;
using RaldaVio.Launcher.Models.UpdateApp;

namespace RaldaVio.Server
{
    public static class Generator
    {
        public static void Run(string dataDir, AppConfig config)
        {
            var ftp = Path.Combine(dataDir, "ftp");
            var admin = config.Launcher.Admin;

            var vrVersion = BuildClient(ftp, config.Launcher.PatchVR);
            BuildClient(ftp, config.Launcher.PatchPC);

            // The patch notes are written as RTF beside the file the launcher reads.
            var patchNotes = Path.Combine(ftp, admin.PatchNotesFile);
            var notes = new { Version = vrVersion, Value = File.ReadAllBytes(Path.ChangeExtension(patchNotes, ".rtf")) };
            File.WriteAllText(patchNotes, JsonConvert.SerializeObject(notes, Formatting.Indented));

            Pack(Path.Combine(dataDir, "sources", "Launcher"), Path.Combine(ftp, admin.UpdateLauncherFolder, admin.UpdateLauncherFile));
            Pack(Path.Combine(dataDir, "sources", "UpdateApp"), Path.Combine(ftp, admin.UpdateAppFolder, admin.UpdateAppLauncherFile));
        }

        /// <summary>
        /// Every folder under the build folder named as a version is one build. Writes the version list
        /// (build index and patch versions file), each build's manifest and the newest build's archive.
        /// Returns the newest version.
        /// </summary>
        private static string BuildClient(string ftp, PatchClient client)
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

        /// <summary>Packs a folder in the launcher's own archive format (Compressor).</summary>
        private static void Pack(string sourceDir, string archive)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(archive));
            new Compressor().CompressDirectory(sourceDir, archive, null);
        }
    }
}
