using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views.OpenSea
{
    /// <summary>
    /// Interaction logic for OpenSeaItemCollectionView.xaml
    /// </summary>
    public partial class OpenSeaItemCollectionView : UserControl
    {
        /// <summary>
        /// The waiting animation is defined in XAML resources; the constructor does not start it.
        /// </summary>
        public OpenSeaItemCollectionView()
        {
            InitializeComponent();
        }
    }
}
