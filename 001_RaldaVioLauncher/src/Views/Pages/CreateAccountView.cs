using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.Views.Pages
{
    /// <summary>
    /// Interaction logic for CreateAccountView.xaml
    /// </summary>
    public partial class CreateAccountView : Page
    {
        public CreateAccountView()
        {
            InitializeComponent();
        }

        private void CreateAccountView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((CreateAccountViewModel)DataContext).UnloadPage.Execute(null);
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
