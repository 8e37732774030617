using System;
using System.Windows.Input;
using RaldaVio.Core.Client;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.PopUp;

namespace RaldaVio.Launcher.ViewModels.Pages.Settings
{
    /// <summary>
    /// The Options page: the VR and PC clients, automatic updates and the clients folder.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        private bool _isAutoUpdate;
        private string _clientsFolder;

        public SettingsViewModel()
        {
            VRClient = new SettingsClientViewModel(ClientType.VR);
            PCClient = new SettingsClientViewModel(ClientType.PC);

            if (MainWindowViewModel.Instance?.SelectInstallPathPopUp != null)
            {
                MainWindowViewModel.Instance.SelectInstallPathPopUp.OnPathSelected += PathSelected;
            }
        }

        public SettingsClientViewModel VRClient { get; }
        public SettingsClientViewModel PCClient { get; }

        public bool IsAutoUpdate
        {
            get => _isAutoUpdate;
            set
            {
                if (_isAutoUpdate == value)
                    return;

                _isAutoUpdate = value;
                StorageDataHelper.AutoUpdateClients = value;
                OnPropertyChanged(nameof(IsAutoUpdate));
            }
        }

        public string ClientsFolder
        {
            get => _clientsFolder;
            set
            {
                if (string.Equals(_clientsFolder, value, StringComparison.Ordinal))
                    return;

                _clientsFolder = value;
                OnPropertyChanged(nameof(ClientsFolder));
            }
        }

        /// <summary>
        /// Fired each time the page loads, so sizes and versions are read afresh.
        /// </summary>
        public ICommand PageLoaded => new RelayCommand(res =>
        {
            UpdateInfo();
        });

        public ICommand ChangeClientsFolder => new RelayCommand(res =>
        {
            // The popup stores its own auto-update choice when shown, so it starts from the
            // current setting, and opens at the clients folder in use.
            if (MainWindowViewModel.Instance?.SelectInstallPathPopUp != null)
            {
                MainWindowViewModel.Instance.SelectInstallPathPopUp.IsAutoUpdate = StorageDataHelper.AutoUpdateClients;
                MainWindowViewModel.Instance.SelectInstallPathPopUp.Path = StorageDataHelper.ClientsFolder;
                MainWindowViewModel.Instance.SelectInstallPathPopUp.Folder = System.IO.Path.GetDirectoryName(StorageDataHelper.ClientsFolder);
            }

            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.SELECT_PATH_FOR_INSTALL);
        });

        private void PathSelected(string path)
        {
            UpdateInfo();
        }

        private void UpdateInfo()
        {
            _isAutoUpdate = StorageDataHelper.AutoUpdateClients;
            OnPropertyChanged(nameof(IsAutoUpdate));
            ClientsFolder = StorageDataHelper.ClientsFolder;

            VRClient.UpdateInfo();
            PCClient.UpdateInfo();
        }
    }
}
