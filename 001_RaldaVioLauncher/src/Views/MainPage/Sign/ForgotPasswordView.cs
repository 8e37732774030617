using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.CustomInputField;
using RaldaVio.Launcher.ViewModels.Pages.Sign;

namespace RaldaVio.Launcher.Views.MainPage.Sign
{
    /// <summary>
    /// Interaction logic for ForgotPasswordView.xaml. Its DataContext is set by AccountViewModel.
    /// </summary>
    public partial class ForgotPasswordView : Page
    {
        public ForgotPasswordView()
        {
            InitializeComponent();
        }

        private void Field_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as TextFieldViewModel)?.ChangeText.Execute(null);
        }

        private void ForgotPasswordView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((ForgotPassViewModel)DataContext).ClosePage.Execute(null);
        }
    }
}
