using System.Windows.Controls;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for ImportProfileImageView.xaml
    /// </summary>
    public partial class ImportProfileImageView : UserControl
    {
        public ImportProfileImageView()
        {
            InitializeComponent();
        }
    }
}
