using System.Windows.Controls;

namespace RaldaVio.Launcher.Views.MainPage
{
    /// <summary>
    /// Interaction logic for NewsView.xaml
    /// </summary>
    public partial class NewsView : UserControl
    {
        public NewsView()
        {
            InitializeComponent();
        }
    }
}
