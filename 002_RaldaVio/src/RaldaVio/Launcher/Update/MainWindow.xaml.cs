/*
 * Window code-behind: a mouse press on the grid calls DragMove so the window can be dragged, and
 * the button click closes the window.
 */
using System.Windows;
using System.Windows.Input;

namespace RaldaVio.Launcher.Update;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
    {
        this.DragMove();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
