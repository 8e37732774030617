using System.Windows.Controls;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for SelectPathView.xaml
    /// </summary>
    public partial class SelectPathView : UserControl
    {
        public SelectPathView()
        {
            InitializeComponent();
            Loaded += (sender, e) => (DataContext as SelectPathViewModel)?.PageLoaded.Execute(null);
        }
    }
}
