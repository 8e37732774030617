using System.Windows;
using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for MainPopUpView.xaml
    /// </summary>
    public partial class MainPopUpView : UserControl
    {
        public MainPopUpView()
        {
            InitializeComponent();
        }

        private void MainPopUpView_Loaded(object sender, RoutedEventArgs e)
        {
            ((PopUpBase)DataContext).PageLoaded.Execute(null);
        }
    }
}
