/*
 * Reads update settings from the first command-line argument into static properties that the rest
 * of the updater reads, then sends console output to an appended log file inside the launcher
 * folder. Startup checks the argument, parses it with UpdateAppArgs.FromString and stores each
 * field. It then calls PrepareLogs, which needs LauncherDir and LogsDirName to be set already. The
 * path properties combine these settings each time they are read. Unhandled dispatcher exceptions
 * are written to the log and marked handled.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using RaldaVio.Launcher.Update.Model;

namespace RaldaVio.Launcher.Update;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    // Update
    public static int RevisionArgs { get; set; }
    public static string UninstallRegKey { get; set; }

    // Change
    public static string LauncherArchiveUrl { get; set; }
    /// <summary>
    /// Assigned only in Application_Startup. If startup returns early they stay null, and
    /// Path.Combine in the derived paths below then throws ArgumentNullException.
    /// </summary>
    public static string LauncherDir { get; set; }
    public static string LauncherExeName { get; set; }
    public static VersionObject Version { get; set; }
    public static string LogsDirName { get; set; }
    public static string TempDirName { get; set; }
    public static string PublisherName { get; set; }
    public static string ProductName { get; set; }
    public static string IconFileName { get; set; }

    public const string LAUNCHER_ARCHIVE_NAME = "Launcher.gz";
    public const string LOGS_FILE_NAME = "update_launcher_output_log.log";
    /// <summary>
    /// Base directory of the running updater; the view model concatenates its cleanup paths
    /// directly onto this value.
    /// </summary>
    public static string GetPathApp => AppDomain.CurrentDomain.BaseDirectory;
    public string LogsFolderPath => Path.Combine(LauncherDir, LogsDirName);
    public string LogFilePath => Path.Combine(LogsFolderPath, LOGS_FILE_NAME);

    /// <summary>
    /// For example, LauncherDir "C:\L" with LauncherExeName "L.exe" gives "C:\L\L.exe".
    /// </summary>
    public static string PathToExeOfLauncher => Path.Combine(LauncherDir, LauncherExeName);
    /// <summary>
    /// Folder named TempDirName inside the current user's temp path.
    /// </summary>
    public static string GetTempFolder => Path.Combine(Path.GetTempPath(), TempDirName);
    public static string LauncherIconFilePath => Path.Combine(LauncherDir, IconFileName);

    public static void Close()
    {
        Current.MainWindow.Close();
    }
    /// <summary>
    /// Returns 0 for null, empty, non-numeric or out-of-range text: "12" gives 12, while "abc" and
    /// "99999999999" both give 0.
    /// </summary>
    public static int TryParseString(string res)
    {
        int val = 0;
        return !string.IsNullOrEmpty(res) && int.TryParse(res, out val) ? val : 0;
    }
    private void Application_Startup(object sender, StartupEventArgs e)
    {
        // Without an argument there is nothing to parse, so the message is shown and every setting
        // stays null.
        if (e.Args == null || e.Args.Length == 0)
        {
            MessageBox.Show($"Can`t start update RaldaVio Launcher.\nArgs is null.", "Error update.");
            return;
        }

        try
        {
            var args = e.Args[0];
            if (string.IsNullOrEmpty(args))
            {
                MessageBox.Show($"Can`t start update RaldaVio Launcher.\nArgs is null.", "Error update.");
                return;
            }

            var updateArgs = new UpdateAppArgs().FromString(args);
            if (updateArgs == null)
            {
                MessageBox.Show($"Can`t start update Launcher.\nCan`t serialise args\n{args}", "Error Update.");
                return;
            }

            // Every setting is stored before PrepareLogs, because LogsFolderPath is built from
            // LauncherDir and LogsDirName.
            RevisionArgs = updateArgs.RevisionArgs;
            UninstallRegKey = updateArgs.UninstallRegKey;

            LauncherArchiveUrl = updateArgs.LauncherArchiveUrl;
            LauncherDir = updateArgs.LauncherDir;
            LauncherExeName = updateArgs.GetLauncherExeName() ;
            Version = updateArgs.GetVersionObject();
            LogsDirName = updateArgs.LogsDirName;
            TempDirName = updateArgs.TempDirName;
            PublisherName = updateArgs.PublisherName;
            ProductName = updateArgs.ProductName;
            IconFileName = updateArgs.IconFileName;


            PrepareLogs();
            // Console was redirected on the previous call, so this line goes into the log file.
            Console.WriteLine($"Success load args [{args}]");
        }
        catch (Exception exception)
        {
            // e.Args[0] is known to exist here because of the length check above. If the failure
            // came before PrepareLogs, this line still goes to the original console.
            Console.WriteLine($"Can`t start update Launcher. Error get arguments from [{e.Args[0]}]\n{exception.Message}");
            MessageBox.Show($"Can`t start update Launcher.\n{exception.Message}", "Error Update.");
        }

    }
    private void PrepareLogs()
    {
        if (!Directory.Exists(LogsFolderPath))
        {
            Directory.CreateDirectory(LogsFolderPath);
        }

        // Append creates the log if it is missing and otherwise adds to its end. AutoFlush writes
        // each line without an explicit Flush, and both Out and Error share this writer.
        var writer = new StreamWriter(new FileStream(LogFilePath, FileMode.Append))
        {
            AutoFlush = true
        };
        Console.SetOut(writer);
        Console.SetError(writer);
        Console.WriteLine($"\n\n--------- Start update Launcher [{DateTime.UtcNow}]");
    }
    /// <summary>
    /// Setting Handled keeps the application running after the exception is logged. If the logging
    /// itself throws, the rethrow happens before Handled is set, so the exception stays unhandled.
    /// </summary>
    private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        try
        {
            Console.WriteLine(e?.Exception?.Message);
            Console.WriteLine(e?.Exception?.InnerException?.Message);
            Console.WriteLine(e?.Exception?.StackTrace);
            Console.WriteLine(e?.Exception?.InnerException?.StackTrace);
        }
        catch (Exception exception)
        {
            Console.WriteLine("Error " + exception?.Message);
            throw;
        }
        e.Handled = true;
    }
}
