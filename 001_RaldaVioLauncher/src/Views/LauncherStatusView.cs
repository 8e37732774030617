/*
 * Code-behind for the launcher status control. It only loads the content defined in its XAML.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views
{
    /// <summary>
    /// Interaction logic for LauncherStatusView.xaml
    /// </summary>
    public partial class LauncherStatusView : UserControl
    {
        public LauncherStatusView()
        {
            InitializeComponent();
        }
    }
}
