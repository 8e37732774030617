using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages.Profile;

namespace RaldaVio.Launcher.Views.MainPage.Profile
{
    /// <summary>
    /// Interaction logic for ProfileView.xaml. Its DataContext is set by AccountViewModel.
    /// </summary>
    public partial class ProfileView : Page
    {
        public ProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PageLoaded reads the cube balance.
        /// </summary>
        private void ProfileView_Loaded(object sender, RoutedEventArgs e)
        {
            ((ProfileViewModel)DataContext).PageLoaded.Execute(null);
        }
    }
}
