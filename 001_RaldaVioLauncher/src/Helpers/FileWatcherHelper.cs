/*
 * Tracks whether any of three fixed assembly files in a folder has been changed, renamed or
 * deleted. The folder constructor creates one FileSystemWatcher per name, and every watcher event
 * goes through FileChanged, which raises OnFileChanged and sets that file's flag. IsAnyChanged
 * reads the flags; Reset clears all of them and PatchFile clears one, so a caller can mark changes
 * as handled. With the parameterless constructor or a missing folder, no watchers or flags exist,
 * IsAnyChanged stays false and Reset does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RaldaVio.Launcher.Models.Client;

namespace RaldaVio.Launcher.Helpers
{
    public class FileWatcherHelper
    {
        public Action<string, WatcherChangeTypes> OnFileChanged;
        
        private Dictionary<string, FileSystemWatcher> _fileWatchers;
        /// <summary>
        /// Written from watcher events on background threads and read by callers, hence the
        /// concurrent dictionary.
        /// </summary>
        private ConcurrentDictionary<string, bool> _fileIsChanged;
        
        private List<string> _filesForWatch = new List<string>()
        {
            "Accessibility.dll",
            "Assembly-CSharp.dll",
            "Assembly-CSharp-firstpass.dll",
        };
        
        public FileWatcherHelper()
        {
            
        }
        public FileWatcherHelper(string pathToFolder, NotifyFilters eventFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime)
        {
            if (!Directory.Exists(pathToFolder)) 
                return;

            _fileWatchers = new Dictionary<string, FileSystemWatcher>();
            _fileIsChanged = new ConcurrentDictionary<string, bool>();

            foreach (var fileName in _filesForWatch)
            {
                var watcher = new FileSystemWatcher
                {
                    Path = pathToFolder,
                    NotifyFilter = eventFilter,
                    Filter = fileName,
                    EnableRaisingEvents = true
                };
            
                watcher.Changed += FileWatcher_Changed;
                watcher.Renamed += FileWatcher_Renamed;
                watcher.Deleted += FileWatcher_Deleted;

                _fileWatchers.Add(fileName, watcher);
                _fileIsChanged.TryAdd(fileName, false);
            }
        }

        public bool IsAnyChanged => _fileIsChanged?.Any((x) => x.Value) ?? false;
        
        private bool IsContainsFile(string fileName)
        {
            // List.Contains compares ordinally, so a name reported with different letter case
            // counts as not watched.
            return _filesForWatch.Contains(fileName);
        }

        public void Reset()
        {
            if(_fileIsChanged == null || _filesForWatch == null)
            {
                return;
            }
            
            foreach (var item in _filesForWatch)
            {
                if (_fileIsChanged.ContainsKey(item))
                {
                    _fileIsChanged[item] = false;
                }
            }
        }
        
        public void PatchFile(string fileName)
        {
            // Only the final name part of the path is used, so a full path and a bare file name
            // both clear the matching flag. Names outside the list are ignored.
            FileInfo fileInfo = new FileInfo(fileName);
            if (!IsContainsFile(fileInfo.Name)) 
                return;
            
            _fileIsChanged[fileInfo.Name] = false;
        }

        //File Changed EVENTS
        private void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            FileChanged(e.Name, e.ChangeType);
        }

        private void FileWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            FileChanged(e.Name, e.ChangeType);
        }

        private void FileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Renaming a watched file away leaves its old name as the watched one.
            FileChanged(IsContainsFile(e.Name) ? e.Name : e.OldName, e.ChangeType);
        }

        private void FileChanged(string fileName, WatcherChangeTypes changeType)
        {
            if (!IsContainsFile(fileName)) 
                return;
            
            // Subscribers are notified before the flag is set, so IsAnyChanged read inside the
            // callback can still be false for the first change.
            OnFileChanged?.Invoke(fileName, changeType);
            _fileIsChanged[fileName] = true;
        }
    }
}
