using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.Views.MainPage
{
    /// <summary>
    /// Interaction logic for RunView.xaml
    /// </summary>
    public partial class RunView : UserControl
    {
        public RunView()
        {
            InitializeComponent();
            // MainPageView sets the DataContext; the run buttons follow the sign-in each time the
            // panel loads.
            Loaded += (sender, e) => (DataContext as RunViewModel)?.PageLoaded.Execute(this);
        }
    }
}
