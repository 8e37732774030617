using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views.OpenSea
{
    /// <summary>
    /// Interaction logic for OpenSeaCollectionView.xaml
    /// </summary>
    public partial class OpenSeaCollectionView : UserControl
    {
        /// <summary>
        /// The storyboard under CollectionView also animates dots that live inside AssetContent.
        /// </summary>
        public OpenSeaCollectionView()
        {
            InitializeComponent();
        }
    }
}
