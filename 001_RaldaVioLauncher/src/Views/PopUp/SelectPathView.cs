using System.Windows.Controls;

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
        }
    }
}
