using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels;

namespace RaldaVio.Launcher.Views.Pages
{
    /// <summary>
    /// Interaction logic for AboutDorranix.xaml
    /// </summary>
    public partial class AboutDorranix : Page
    {
        public AboutDorranix()
        {
            InitializeComponent();
        }

        private void Terms_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.Instance.ShowPopUp(PopUpType.TERMS_AND_CONDITION);
        }
    }
}
