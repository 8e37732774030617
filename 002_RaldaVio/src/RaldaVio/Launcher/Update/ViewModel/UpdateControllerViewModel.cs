/*
 * Runs the updater's work around UpdateModel. On construction it deletes fixed leftover files and
 * folders under the app base directory and removes a current-user registry tree. It then creates
 * the model, subscribes to its title, progress and done events, and starts the update. Title and
 * progress events feed bindable properties that raise PropertyChanged. When the model reports
 * done, FinishUpdate runs on a pool task and marshals each step to the dispatcher. The steps
 * rewrite the uninstall entry, rename and retarget shortcuts, delete more files, launch the
 * launcher executable and close the window, using the static settings App filled at startup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using RaldaVio.Launcher.Update.Model;

namespace RaldaVio.Launcher.Update.ViewModel;

public class UpdateControllerViewModel : INotifyPropertyChanged
{
    private UpdateModel _update = null!;
    private readonly string _oldRegKey = $"SOFTWARE\\DorranixLauncher";
    /// <summary>
    /// Relative paths appended to App.GetPathApp by plain string concatenation; each is deleted
    /// recursively if present.
    /// </summary>
    private readonly List<string> _deletedFolders = new()
    {
        "Client/VR/Mono",
        "Client/VR/RaldaVioVR_Data",
        "Game"
    };

    private readonly List<string> _deletedFiles = new()
    {
        "Client/VR/RaldaVioVR.exe",
        "Client/VR/UnityCrashHandler64.exe",
        "Client/VR/UnityPlayer.dll",
        "Client/VR/WinPixEventRuntime.dll",
        "version",
        "launcher_output_log.txt",
        "output_log.txt"
    };

    /// <summary>
    /// Deleted only in FinishUpdate, after the registry and shortcut steps.
    /// </summary>
    private readonly List<string> _deletedFilesAfterUpdate = new()
    {
        "LanveVel.exe",
        "LanveVel.exe.config",
        "DorranixLauncher.exe",
        "DorranixLauncher.exe.config"
    };

    /// <summary>
    /// Handlers are attached before StartUpdate so that events raised during that call are not
    /// missed.
    /// </summary>
    public UpdateControllerViewModel()
    {
        PrepareFoldersAndFiles();

        _update = new UpdateModel();
        Console.WriteLine($"Start update launcher");

        _update.OnChangeUpdateTitle += ChangeUpdateTitle;
        _update.OnChangeUpdateProgress += ChangeProgress;
        _update.OnUpdated += UpdatedDone;
        _update.StartUpdate();
    }

    /// <summary>
    /// Each deletion catches and logs its own failure, so one locked file does not stop the rest.
    /// Files go first, then folders, then the registry tree.
    /// </summary>
    private void PrepareFoldersAndFiles()
    {
        for (int i = 0; i < _deletedFiles.Count; i++)
        {
            DeleteFile(_deletedFiles[i]);
        }
        for (int i = 0; i < _deletedFolders.Count; i++)
        {
            DeleteFolder(_deletedFolders[i]);
        }

        RemoveRegKeyTree(_oldRegKey);
    }

    /// <summary>
    /// With recursive true, a folder that still has contents is removed together with them.
    /// </summary>
    private void DeleteFolder(string dir, bool recursive = true)
    {
        try
        {
            if (Directory.Exists(App.GetPathApp + dir))
                Directory.Delete(App.GetPathApp + dir, recursive);
        }
        catch (Exception e)
        {
            Console.WriteLine($"Can`t delete folder [{dir}]\n{e?.Message}");
        }
    }

    private void DeleteFile(string file)
    {
        try
        {
            if (File.Exists(App.GetPathApp + file))
                File.Delete(App.GetPathApp + file);
        }
        catch (Exception e)
        {
            Console.WriteLine($"Can`t delete file [{file}]\n{e?.Message}");
        }
    }

    /// <summary>
    /// DeleteSubKeyTree throws when the subkey does not exist, so the key is opened first only to
    /// test that it exists. The opened handle is disposed at the end of the scope.
    /// </summary>
    private void RemoveRegKeyTree(string regKey)
    {
        try
        {
            using var registryKey = Registry.CurrentUser.OpenSubKey(regKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (registryKey != null)
            {
                Registry.CurrentUser.DeleteSubKeyTree(regKey);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"Can`t remove old values! Is null! [{e.Message}]");
        }
    }

    /// <summary>
    /// Task.Run lets the event handler return at once, so the delays in FinishUpdate do not hold up
    /// the thread that raised OnUpdated.
    /// </summary>
    private void UpdatedDone()
    {
        Task.Run(FinishUpdate);
    }

    /// <summary>
    /// As async void, it catches everything in its own try block. Each step goes through
    /// Dispatcher.Invoke, which waits until the UI thread has run it, and the 500 ms delays
    /// separate the logged steps.
    /// </summary>
    private async void FinishUpdate()
    {
        try
        {
            Application.Current.Dispatcher.Invoke(() =>
                                                  {
                                                      UpdateUninstallRegistry();
                                                  });
            await Task.Delay(500);
            Console.WriteLine("Registry updated.");

            Application.Current.Dispatcher.Invoke(() =>
                                                  {
                                                      TryUpdateShortcut();
                                                  });
            await Task.Delay(500);
            Console.WriteLine("Shortcut updated.");

            Application.Current.Dispatcher.Invoke(() =>
                                                  {
                                                      for (int i = 0; i < _deletedFilesAfterUpdate.Count; i++)
                                                      {
                                                          DeleteFile(_deletedFilesAfterUpdate[i]);
                                                      }
                                                  });
            await Task.Delay(500);
            Console.WriteLine("File checked.");

            await Task.Delay(500);
            Console.WriteLine($"--------- Finish update Launcher to version [{App.Version}] has complete [{DateTime.UtcNow}]");

            // The window is closed whether or not the executable was found; the launcher is
            // started only when the file exists.
            Application.Current.Dispatcher.Invoke(() =>
                                                  {
                                                      if (!File.Exists(App.PathToExeOfLauncher))
                                                      {
                                                          Console.WriteLine($"Can`t find file [{App.PathToExeOfLauncher}]!!!");
                                                          MessageBox.Show($"Can`t find file [{App.PathToExeOfLauncher}]!!!","Error launch!");
                                                      }
                                                      else
                                                      {
                                                          System.Diagnostics.Process.Start(App.PathToExeOfLauncher);
                                                      }
                                                      App.Close();
                                                  });
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error update launcher [{e?.Message}]");
        }
    }

    /// <summary>
    /// Needs an entry at App.UninstallRegKey under LocalMachine. An empty key name or a missing
    /// entry skips the step, and any exception is logged. App.Version is not a native registry
    /// type, so SetValue stores its string form.
    /// </summary>
    private void UpdateUninstallRegistry()
    {
        try
        {
            if (string.IsNullOrEmpty(App.UninstallRegKey))
                return;

            var registryKey = Registry.LocalMachine.OpenSubKey(App.UninstallRegKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (registryKey != null)
            {
                registryKey.SetValue("DisplayName", App.ProductName);
                registryKey.SetValue("DisplayVersion", App.Version);
                registryKey.SetValue("DisplayIcon", App.LauncherIconFilePath);
                registryKey.SetValue("Publisher", App.PublisherName);
            }

            registryKey?.Close();
        }
        catch (Exception e)
        {
            Console.WriteLine($"Can`t update uninstall registry.\n{e?.Message}");
        }
    }

    /// <summary>
    /// Sums file lengths; searchOption decides whether subfolders count. For example, files of 100
    /// and 250 bytes give 350. A missing directory or one with no files gives 0.
    /// </summary>
    public static long GetDirectorySize(string dir, SearchOption searchOption)
    {
        var d = new DirectoryInfo(dir);

        if (!d.Exists)
            return 0;

        List<FileInfo> files = d.EnumerateFiles("*", searchOption).ToList();
        if (files == null || files.Count <= 0)
            return 0;

        long size = 0;
        foreach (var fileInfo in files)
        {
            size += fileInfo.Length;
        }

        return size;
    }

    private void TryUpdateShortcut()
    {
        string oldLnkName = "DorranixLauncher.lnk";
        // For example, "Launcher.exe" becomes "Launcher.lnk".
        string newLnkName = App.LauncherExeName.Replace(".exe", ".lnk");

        // desktop
        CheckLnk(Environment.SpecialFolder.CommonDesktopDirectory, oldLnkName, newLnkName, true);
        CheckLnk(Environment.SpecialFolder.DesktopDirectory, oldLnkName, newLnkName);

        // start menu
        CheckLnk(Environment.SpecialFolder.CommonPrograms, oldLnkName, newLnkName, true);
        CheckLnk(Environment.SpecialFolder.ApplicationData, oldLnkName, newLnkName);
        CheckLnk(Environment.SpecialFolder.Programs, oldLnkName, newLnkName);
        CheckLnk(Environment.SpecialFolder.StartMenu, oldLnkName, newLnkName);

        CheckLnk(Environment.SpecialFolder.Startup, oldLnkName, newLnkName);
        CheckLnk(Environment.SpecialFolder.CommonStartMenu, oldLnkName, newLnkName);
        CheckLnk(Environment.SpecialFolder.CommonStartup, oldLnkName, newLnkName);
    }

    /// <summary>
    /// If the old shortcut exists, it is deleted when a new-named one is already there, and renamed
    /// to the new name otherwise. With no old shortcut and isNeedCreate set, an empty file with the
    /// new name is created so the lookup below finds an item of that name. Whatever new-named item
    /// is found is then pointed at the launcher executable and its folder.
    /// </summary>
    private void CheckLnk(Environment.SpecialFolder specialDir, string oldLnkName, string newLnkName, bool isNeedCreate = false)
    {
        var dir = Environment.GetFolderPath(specialDir);

        // The pinned taskbar folder (Internet Explorer\\Quick Launch\\User Pinned\\TaskBar) has no SpecialFolder, so it is hard-coded
        if (specialDir == Environment.SpecialFolder.ApplicationData)
        {
            dir += "\\Microsoft\\Internet Explorer\\Quick Launch\\User Pinned\\TaskBar";
        }

        dynamic? lnk = null;
        var file = new FileInfo(Path.Combine(dir, oldLnkName));

        // If the old one exists, rename it
        // If there is no old one, create it
        // Check whether the new one exists (after a downgrade it may not)
        try
        {
            if (file.Exists)
            {
                if (File.Exists(Path.Combine(dir, newLnkName)))
                    file.Delete();
                else
                    file.MoveTo(Path.Combine(dir, newLnkName));
            }
            else if (isNeedCreate)
            {
                file = new FileInfo(Path.Combine(dir, newLnkName));
                if (!file.Exists)
                {
                    new StreamWriter(file.FullName, false)?.Close();
                }
            }

            lnk = GetLnkFromDir(dir, newLnkName, specialDir);
            // A null result means the lookup failed and was already logged, so nothing is saved.
            if (lnk == null)
                return;

            lnk.Path = App.PathToExeOfLauncher;
            lnk.WorkingDirectory = App.LauncherDir;

            if (lnk != null)
                lnk.Save();
        }
        catch (Exception e)
        {
            Console.WriteLine($"Can`t check lnk[{oldLnkName}|{newLnkName}] from dir[{specialDir}]\n{e?.Message}");
        }
    }

    /// <summary>
    /// Creates the COM class for the given CLSID and walks it through late binding:
    /// NameSpace(dir).Items().Item(lnkName).GetLink. Any failure along that chain, such as a
    /// missing folder or item, is logged and gives null.
    /// </summary>
    private dynamic GetLnkFromDir(string dir, string lnkName, Environment.SpecialFolder specialDir)
    {
        try
        {
            Type shellAppType = Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000"));
            dynamic shell = Activator.CreateInstance(shellAppType);
            dynamic folder = shell.NameSpace(dir);
            dynamic folderList = folder.Items();

            var lnk = folderList.Item(lnkName);
            return lnk.GetLink;
        }
        catch (Exception e)
        {
            Console.WriteLine($"Can`t get lnk[{lnkName}] from dir[{specialDir}]\n{e?.Message}");
            return null;
        }
    }


    /// <summary>
    /// Starting with an empty delegate lets OnPropertyChanged invoke it without a null check when
    /// nothing is subscribed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
    public void OnPropertyChanged(string name)
    {
        PropertyChanged(this, new(name));
    }

    private float _progressValue;
    public float ProgressValue
    {
        get => _progressValue;
        set
        {
            // Exact float comparison; PropertyChanged is raised only when the stored value
            // actually changes.
            if (_progressValue == value)
                return;

            _progressValue = value;
            OnPropertyChanged(nameof(ProgressValue));
        }
    }

    private string _progressTitle;
    public string ProgressTitle
    {
        get => _progressTitle;
        set
        {
            // Ordinal comparison, so a change in letter case counts as a change and raises the
            // notification.
            if (string.Equals(_progressTitle, value, StringComparison.Ordinal))
                return;

            _progressTitle = value;
            OnPropertyChanged(nameof(ProgressTitle));
        }
    }


    private string _updateToVesrion;
    public string UpdateToVersion
    {
        get => _updateToVesrion;
        set
        {
            if (string.Equals(_updateToVesrion, value, StringComparison.Ordinal))
                return;

            _updateToVesrion = value;
            OnPropertyChanged(nameof(UpdateToVersion));
        }
    }

    private void ChangeUpdateTitle(string title)
    {
        ProgressTitle = title;
    }

    private void ChangeProgress(float progress)
    {
        ProgressValue = progress;
    }
}
