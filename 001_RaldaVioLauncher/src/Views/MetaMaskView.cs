using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views
{
    /// <summary>
    /// Interaction logic for MetaMaskView.xaml
    /// </summary>
    public partial class MetaMaskView : UserControl
    {
        /// <summary>
        /// This view only loads its XAML; it has no code-behind logic.
        /// </summary>
        public MetaMaskView()
        {
            InitializeComponent();
        }
    }
}
