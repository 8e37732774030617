using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for TermsAndConditionsView.xaml
    /// </summary>
    public partial class TermsAndConditionsView : UserControl
    {
        public TermsAndConditionsView()
        {
            InitializeComponent();
        }

        private void TermsAndConditionsText_Loaded(object sender, RoutedEventArgs e)
        {
            ((TermsAndConditionsViewModel)DataContext).PageLoaded.Execute(TermsAndConditionsText);
        }
    }
}
