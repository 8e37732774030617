using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.Views
{
    /// <summary>
    /// Interaction logic for MetaMaskView.xaml: the wallet link of ProfileView and
    /// ManageAccountView.
    /// </summary>
    public partial class MetaMaskView : UserControl
    {
        public MetaMaskView()
        {
            InitializeComponent();
        }

        private void MetaMaskView_Loaded(object sender, RoutedEventArgs e)
        {
            ((MetaMaskViewModel)DataContext).LoadPage.Execute(null);
        }
    }
}
