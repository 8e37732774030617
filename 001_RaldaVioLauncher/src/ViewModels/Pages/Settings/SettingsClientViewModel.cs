using System;
using System.Windows.Input;
using RaldaVio.Core.Client;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Client;

namespace RaldaVio.Launcher.ViewModels.Pages.Settings
{
    /// <summary>
    /// One client's row on the Options page: its size, cache size and version, with Clear cache
    /// and Repair going to RunViewModel.
    /// </summary>
    public class SettingsClientViewModel : ViewModelBase
    {
        private readonly ClientType _clientType;

        private string _clientSize;
        private string _cacheSize;
        private string _version;

        public SettingsClientViewModel(ClientType clientType)
        {
            _clientType = clientType;
        }

        public string ClientName => $"{_clientType.ToString()} CLIENT";

        public string ClientSize
        {
            get => _clientSize;
            set
            {
                if (string.Equals(_clientSize, value, StringComparison.Ordinal))
                    return;

                _clientSize = value;
                OnPropertyChanged(nameof(ClientSize));
            }
        }

        public string CacheSize
        {
            get => _cacheSize;
            set
            {
                if (string.Equals(_cacheSize, value, StringComparison.Ordinal))
                    return;

                _cacheSize = value;
                OnPropertyChanged(nameof(CacheSize));
            }
        }

        public string Version
        {
            get => _version;
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal))
                    return;

                _version = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public ICommand ClearCache => new RelayCommand(res =>
        {
            RunViewModel.ClearCacheOfClient(_clientType);
            UpdateInfo();
        });

        public ICommand Repair => new RelayCommand(res =>
        {
            RunViewModel.RepairClient(_clientType);
            UpdateInfo();
        });

        /// <summary>
        /// Before the remote config is loaded there is no ClientInfo, and the values are empty.
        /// </summary>
        public void UpdateInfo()
        {
            ClientInfo client = RunViewModel.GetClient(_clientType);

            ClientSize = client?.ClientDirSizeAlias ?? string.Empty;
            CacheSize = client?.CacheDirSizeAlias ?? string.Empty;
            Version = client?.CurrentVersion ?? string.Empty;
        }
    }
}
