/*
 * Holds the scroll viewer, content grid and preview border that ImageProfileZoom needs. IsEmpty is
 * true when any of them is missing, and the zoom then skips its setup.
 */
using System.Windows.Controls;

namespace RaldaVio.Launcher.Models.ImportImageProfile
{
    public class ZoomElements
    {
        public ScrollViewer ImageView
        {
            get;
            set;
        }

        public Grid ContentView
        {
            get;
            set;
        }

        public Border ImagePreviewView
        {
            get;
            set;
        }

        public bool IsEmpty => ImageView == null || ContentView == null || ImagePreviewView == null;
    }
}
