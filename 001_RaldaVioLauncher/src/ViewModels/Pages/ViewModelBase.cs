/*
 * Base for page view models: each instance subscribes to launcher-close, remote-config and
 * login/logout events and routes them to overridable hooks, which are empty here. If the config is
 * already loaded or a user is already logged in when the instance is built, the matching hook runs
 * at once, so a page created late still sees that state. Unload trims the process working set.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata;
using RaldaVio.Launcher;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.User;

namespace RaldaVio.Launcher.ViewModels.Pages
{
    public class ViewModelBase : IModelView, INotifyPropertyChanged
    {
        /// <summary>
        /// Passing -1 for both sizes asks Windows to trim the process working set.
        /// </summary>
        [DllImport("KERNEL32.DLL", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool SetProcessWorkingSetSize(IntPtr pProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);

        // Gets the handle of the current process 
        [DllImport("KERNEL32.DLL", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// The empty default handler lets OnPropertyChanged raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public ViewModelBase()
        {
            App.OnCloseLauncher += CloseLauncher;
            App.OnRemoteConfigLoaded += RemoteConfigLoaded;
            // A virtual call here runs the derived override before the derived constructor body
            // has run.
            if (App.IsLoadedConfig)
            {
                RemoteConfigLoaded();
            }

            UserConfig.OnLoggedIn += UserLogIn;

            if (UserConfig.IsUserLoggedIn)
            {
                UserLogIn();
            }

            UserConfig.OnLoggedOut += UserLogOut;
        }

        public virtual void Load()
        {
        }

        public virtual void UnLoad()
        {
            SetProcessWorkingSetSize(GetCurrentProcess(), (IntPtr)(-1), (IntPtr)(-1));
        }

        public virtual void Show()
        {
        }

        public virtual void Hide()
        {
        }

        public virtual void Back()
        {
        }

        public virtual void Reload()
        {
        }

        public virtual void RemoteConfigLoaded()
        {
        }

        public virtual void CloseLauncher()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void UserLogIn()
        {
        }

        public virtual void UserLogOut()
        {
        }

        /// <summary>
        /// With CallerMemberName, a call from a property setter passes that property's name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
