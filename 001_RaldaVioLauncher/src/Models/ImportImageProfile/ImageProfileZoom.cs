/*
 * Handles zooming and exporting of a profile picture. The constructor connects a
 * ScrollViewerMoveHelper to the viewer controls with a circular clip and forwards its zoom deltas
 * through OnZoom. GetImage renders the preview border into a bitmap, passes it through a PNG
 * encoding and returns a fully loaded BitmapImage.
 */
using RaldaVio.Launcher.Helpers;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RaldaVio.Launcher.Models.ImportImageProfile
{
    public class ImageProfileZoom
    {
        #region Fields

        public Action<int> OnZoom;

        private Border _borderViewer;
        private ScrollViewerMoveHelper _scrollHelper;

        #endregion

        #region Constructor

        /// <summary>
        /// With null or incomplete elements, the helper and the border stay null, and UpdateZoom
        /// then does nothing.
        /// </summary>
        public ImageProfileZoom(ZoomElements elements)
        {
            if(elements == null)
            {
                return;
            }

            if (elements.IsEmpty)
            {
                return;
            }

            _scrollHelper = new ScrollViewerMoveHelper(elements.ImageView, elements.ContentView, GetClippedGeometry);
            _scrollHelper.OnZoom += Zoom;
            _borderViewer = elements.ImagePreviewView;
        }

        #endregion

        #region Private methods 
        /// <summary>
        /// Builds a new circle on each read, centred at (105, 105) with radius 95, and gives it to
        /// the helper as the clip shape.
        /// </summary>
        private Geometry GetClippedGeometry => new EllipseGeometry()
        {
            Center = new Point()
            {
                X = 105,
                Y = 105
            },
            RadiusX = 95,
            RadiusY = 95
        };
        #endregion

        #region Public methods

        public void UpdateZoom()
        {
            _scrollHelper?.UpdateZoom();
        }

        private void Zoom(int delta)
        {
            OnZoom?.Invoke(delta);
        }

        /// <summary>
        /// Paints the border through a VisualBrush into a DrawingVisual, then renders that at 96
        /// DPI. The bitmap uses the border's current render size with fractions truncated, for
        /// example 210.6 by 210.4 gives 210 by 210 pixels.
        /// </summary>
        public RenderTargetBitmap GetRenderImage()
        {
            var border = _borderViewer;
            double height = border.RenderSize.Height;
            double width = border.RenderSize.Width;
            RenderTargetBitmap rtBmp = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
            VisualBrush sourceBrush = new VisualBrush(border);
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            using (drawingContext)
            {
                drawingContext.PushTransform(new ScaleTransform(1, 1));
                drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(width, height)));
            }
            rtBmp.Render(drawingVisual);

            return rtBmp;
        }

        /// <summary>
        /// CacheOption OnLoad makes EndInit read the whole stream, so the returned image stays
        /// usable after the memory stream is disposed.
        /// </summary>
        public BitmapImage GetImage()
        {
            BitmapImage bitmapImage = new BitmapImage();
            var render = GetRenderImage();
            var enc = new PngBitmapEncoder();
            enc.Frames.Add(BitmapFrame.Create(render));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                enc.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();

                memoryStream.Close();
                memoryStream.Dispose();
            }

            return bitmapImage;
        }

        #endregion

    }
}
