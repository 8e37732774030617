using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views.OpenSea
{
    /// <summary>
    /// Interaction logic for OpenSeaAssetView.xaml
    /// </summary>
    public partial class OpenSeaAssetView : UserControl
    {
        /// <summary>
        /// The waiting storyboard and context menu are declared only in markup.
        /// </summary>
        public OpenSeaAssetView()
        {
            InitializeComponent();
        }
    }
}
