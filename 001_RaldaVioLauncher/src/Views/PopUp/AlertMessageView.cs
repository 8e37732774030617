/*
 * Forwards the alert's load and pointer events to commands on its AlertMessageViewModel. Each
 * handler casts DataContext, so that must be an AlertMessageViewModel whenever these events fire.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using RaldaVio.Launcher.ViewModels.PopUp;

namespace RaldaVio.Launcher.Views.PopUp
{
    /// <summary>
    /// Interaction logic for AlertMessageView.xaml
    /// </summary>
    public partial class AlertMessageView : UserControl
    {
        public AlertMessageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext is read only when Loaded fires. Another type makes the cast throw
        /// InvalidCastException, and null makes the call throw NullReferenceException.
        /// </summary>
        private void AlertMessageView_Loaded(object sender, RoutedEventArgs e)
        {
            ((AlertMessageViewModel)DataContext).PageLoaded.Execute(null);
        }

        /// <summary>
        /// The pointer over the alert holds its countdown; leaving restarts it.
        /// </summary>
        private void Alert_MouseEnter(object sender, MouseEventArgs e)
        {
            ((AlertMessageViewModel)DataContext).PointerEnter.Execute(null);
        }

        private void Alert_MouseLeave(object sender, MouseEventArgs e)
        {
            ((AlertMessageViewModel)DataContext).PointerExit.Execute(null);
        }
    }
}
