using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.Views.Pages
{
    /// <summary>
    /// Interaction logic for ManageAccountView.xaml
    /// </summary>
    public partial class ManageAccountView : Page
    {
        public ManageAccountView()
        {
            InitializeComponent();
        }

        private void ManageAccountView_Loaded(object sender, RoutedEventArgs e)
        {
            ((ManageAccViewModel)DataContext).PageLoaded.Execute(null);
        }

        private void ManageAccountView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((ManageAccViewModel)DataContext).UnloadPage.Execute(null);
        }

        private void Field_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as TextFieldViewModel)?.ChangeText.Execute(null);
        }

        private void Field_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as PasswordFieldViewModel)?.ChangePassword.Execute(sender);
        }
    }
}
