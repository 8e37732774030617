/*
 * Backs the profile page by combining the shared profile header and MetaMask view models,
 * refreshing the token balance on each page load and handling logout. Both child view models are
 * taken from their static Instance fields at construction, so this page binds to the same objects
 * that other views use.
 */
using System.Windows.Input;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Nethereum;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using AlertMessage = RaldaVio.Launcher.Models.AlertMessage;

namespace RaldaVio.Launcher.ViewModels.Pages.Profile
{
    public class ProfileViewModel : ViewModelBase
    {
        ProfileInfoViewModel _profileInfo;
        MetaMaskViewModel _metaMask;
        
        public ProfileViewModel()
        {
            ProfileInfo = ProfileInfoViewModel.Instance;
            MetaMask = MetaMaskViewModel.Instance;
        }

        public ProfileInfoViewModel ProfileInfo
        {
            get => _profileInfo;
            set
            {
                if (Equals(_profileInfo, value))
                    return;
                _profileInfo = value;
                OnPropertyChanged(nameof(ProfileInfo));
            }
        }

        public MetaMaskViewModel MetaMask
        {
            get => _metaMask;
            set
            {
                if (Equals(_metaMask, value))
                    return;
                _metaMask = value;
                OnPropertyChanged(nameof(MetaMask));
            }
        }

        public ICommand PageLoaded
        {
            get => new RelayCommand(res =>
            {
                InitBalance();
            });
        }

        public ICommand LogOut
        {
            get => new RelayCommand(res =>
            {
                // The stored token is cleared before UserConfig logs the user out, and then a
                // success alert is shown.
                StorageDataHelper.Token = string.Empty;
                UserConfig.Instance.UserLogOut(true);

                MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE,
                    new AlertMessageArgs("Logout Success!", AlertMessage.MessageLevelType.SUCCESS));
            });
        }

        /// <summary>
        /// async void: exceptions from the balance call are not awaited by the caller. Nothing is
        /// requested when no wallet is stored, and the balance shows 0.
        /// </summary>
        async void InitBalance()
        {
            // Reset before the call, so the previous value is not shown while the request runs.
            ProfileInfo.MoneyBalance = "0";
            if (string.IsNullOrEmpty(UserConfig.Instance.GetOpenSeaWallet))
                return;

            NethereumContract contract = new NethereumContract();
            string balance = await contract.GetCubeCount(UserConfig.Instance.GetOpenSeaWallet);

            // Drops the last 8 characters when the returned string is longer than 8; for example,
            // "123456789012" is shown as "1234". A string of 8 characters or fewer is shown
            // unchanged.
            if(balance.Length > 8)
                ProfileInfo.MoneyBalance = balance.Remove((balance.Length - 8), 8);
            else
                ProfileInfo.MoneyBalance = balance;
        }
    }
}
