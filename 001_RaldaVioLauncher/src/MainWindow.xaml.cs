/*
 * Hooks the native window procedure once the window is loaded and registers itself with App's
 * resize helper. It also forwards loading and video-failure events to commands on
 * MainWindowViewModel. Minimize and restore system commands are intercepted and replaced by the
 * "hideMe" and "showMe" storyboards. The minimize button sends the same system command, so it
 * takes that path too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using System.Runtime.InteropServices;

using RaldaVio.Core.Logger;
using RaldaVio.Core.Helpers;
using RaldaVio.Launcher.ViewModels;

namespace RaldaVio.Launcher
{
    public partial class MainWindow : Window
    {
        internal class ApiCodes
        {
            /// <summary>
            /// Win32 system-command values. Windows uses the low four bits of the wParam, so
            /// WindowProc masks them off with 0xFFF0 before comparing.
            /// </summary>
            public const int SC_RESTORE     = 0xF120;
            public const int SC_MINIMIZE    = 0xF020;
            public const int WM_SYSCOMMAND  = 0x0112;
        }

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The HWND exists by Loaded, which the hook needs. Registering with the resize helper here
        /// is what makes App.SetWindowState usable.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            hwndSource.AddHook(WindowProc);

            App.GenerateResizerForWindow(this);

            ((MainWindowViewModel)DataContext).PageLoaded.Execute(null);
        }

        private void PagesFrame_Loaded(object sender, RoutedEventArgs e)
        {
            ((MainWindowViewModel)DataContext).PagesContainer.PageLoaded.Execute(PagesFrame);
        }

        private void LoadVideo_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            ((MainWindowViewModel)DataContext).FailedLoadAnimation.Execute(null);
        }

        /// <summary>
        /// Setting handled to true stops the default minimize or restore, and the storyboard plays
        /// instead. All other messages pass through untouched.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == ApiCodes.WM_SYSCOMMAND)
            {
                // Example: a wParam of 0xF022 masks to 0xF020 and counts as a minimize.
                if ((wParam.ToInt32() & 0xFFF0) == ApiCodes.SC_MINIMIZE)
                {
                    Storyboard hideMeStoryboard = FindResource("hideMe") as Storyboard;
                    hideMeStoryboard.Begin(this);

                    handled = true;
                }
                else if ((wParam.ToInt32() & 0xFFF0) == ApiCodes.SC_RESTORE)
                {
                    Storyboard showMeStoryboard = FindResource("showMe") as Storyboard;
                    showMeStoryboard.Begin(this);

                    handled = true;
                }
            }

            return IntPtr.Zero;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Sending SC_MINIMIZE to this window routes the button through WindowProc, so it plays
            // hideMe instead of minimizing directly.
            SendMessage(new WindowInteropHelper(this).Handle, ApiCodes.WM_SYSCOMMAND, (IntPtr)ApiCodes.SC_MINIMIZE, IntPtr.Zero);
        }
    }
}
