using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages.Sign;

namespace RaldaVio.Launcher.Views.MainPage.Sign
{
    /// <summary>
    /// Interaction logic for LogInView.xaml. Its DataContext is set by AccountViewModel.
    /// </summary>
    public partial class LogInView : Page
    {
        public LogInView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// LoadPage gets the PasswordBox and signs in with a remembered token.
        /// </summary>
        private void LogInView_Loaded(object sender, RoutedEventArgs e)
        {
            ((LogInViewModel)DataContext).LoadPage.Execute(UserPass);
        }

        private void LogInView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((LogInViewModel)DataContext).UnloadPage.Execute(null);
        }
    }
}
