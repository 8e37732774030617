using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RaldaVio.Launcher.Views
{
    /// <summary>
    /// Interaction logic for MainPageView.xaml
    /// </summary>
    public partial class MainPageView : Page
    {
        /// <summary>
        /// The page has no code-behind logic; all content comes from XAML.
        /// </summary>
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
