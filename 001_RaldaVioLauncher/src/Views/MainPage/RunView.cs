using System.Windows.Controls;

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
        }
    }
}
