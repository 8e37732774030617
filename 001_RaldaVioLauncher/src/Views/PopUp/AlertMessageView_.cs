using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for AlertMessageView.xaml
    /// </summary>
    public partial class AlertMessageView : UserControl
    {
        /// <summary>
        /// This only builds the popup's XAML content; it has no behaviour of its own.
        /// </summary>
        public AlertMessageView()
        {
            InitializeComponent();
        }
    }
}
