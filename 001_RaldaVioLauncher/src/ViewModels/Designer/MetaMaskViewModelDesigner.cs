/*
 * Preset wallet view model with connecting switched on while the refresh and connected flags are
 * off.
 */
namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class MetaMaskViewModelDesigner : Pages.MetaMaskViewModel
    {
        public static MetaMaskViewModelDesigner InstanceDesigner
        {
            get { return new MetaMaskViewModelDesigner(); }
        }
        public MetaMaskViewModelDesigner()
        {
            IsRefreshMetaMask = false;
            IsConnectedMetaMask = false;
            IsConnectMetaMask = true;
        }
    }
}
