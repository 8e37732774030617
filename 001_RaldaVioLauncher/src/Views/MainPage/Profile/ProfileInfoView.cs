using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.Models.ConnectStatus;
using RaldaVio.Launcher.ViewModels.Pages.Profile;

namespace RaldaVio.Launcher.Views.MainPage.Profile
{
    /// <summary>
    /// Interaction logic for ProfileInfoView.xaml: the profile header of ProfileView and
    /// ManageAccountView. Its status menu is the status button's own context menu.
    /// </summary>
    public partial class ProfileInfoView : UserControl
    {
        private ConnectStatusElements _elements;

        public ProfileInfoView()
        {
            InitializeComponent();
        }

        private void ProfileInfoView_Loaded(object sender, RoutedEventArgs e)
        {
            _elements = new ConnectStatusElements { Menu = StatusMenu, ChangeStatusBtn = ChangeStatusBtn };
            ((ProfileInfoViewModel)DataContext).PageLoaded.Execute(_elements);
        }

        /// <summary>
        /// Tells the view model when the menu closes by a click elsewhere.
        /// </summary>
        private void StatusMenu_Closed(object sender, RoutedEventArgs e)
        {
            _elements?.MenuClosed?.Invoke(false);
        }
    }
}
