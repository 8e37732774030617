/*
 * Adds drag-to-pan and zoom anchoring to a WPF ScrollViewer whose content is a Grid. A left-button
 * drag captures the mouse and scrolls by the cursor's movement. The mouse wheel is only reported
 * through OnZoom. UpdateZoom stores the viewport centre in grid coordinates, and when a later
 * scroll event shows the extent has changed, the handler scrolls so that the same grid point is
 * centred again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RaldaVio.Launcher.Helpers
{
    public class ScrollViewerMoveHelper
    {
        private ScrollViewer _viewer;
        private Grid         _contentGrid;
        private Geometry     _clip;

        /// <summary>
        /// Set by UpdateZoom and never cleared here, so every later change of extent re-centres on
        /// the same grid point.
        /// </summary>
        private Point? _lastCenterPositionOnTarget;
        private Point? _lastMousePositionOnTarget;
        private Point? _lastDragPoint;
        /// <summary>
        /// Starts at 0, so OnSize reports zero ratios from layout passes until UpdateZoom sets a
        /// scale.
        /// </summary>
        private float  _scale;

        private int _actualWidth;
        private int _actualHeight;

        public Action<int>    OnZoom;
        public Action<Point?> OnMove;
        public Action<Point?> OnSize;

        public ScrollViewerMoveHelper(ScrollViewer viewer, Grid contentGrid, Geometry clip = null)
        {
            _viewer      = viewer;
            _contentGrid = contentGrid;
            _clip        = clip;

            _viewer.ScrollChanged              += OnScrollViewerScrollChanged;
            _viewer.LayoutUpdated              += OnScrollViewerLayoutUpdate;
            _viewer.MouseLeftButtonUp          += OnMouseLeftButtonUp;
            _viewer.PreviewMouseLeftButtonUp   += OnMouseLeftButtonUp;
            _viewer.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            _viewer.MouseMove                  += OnMouseMove;
            _viewer.PreviewMouseWheel          += OnMouseWheel;

            _viewer.Clip = _clip;
            
            _scale = 0;
        }

        public void UpdateZoom()
        {
            if (_viewer == null || _contentGrid == null)
            {
                return;
            }

            var center = new Point(_viewer.ViewportWidth / 2, _viewer.ViewportHeight / 2);
            _lastCenterPositionOnTarget = _viewer.TranslatePoint(center, _contentGrid);
        }

        /// <summary>
        /// The size ratio is content size times scale divided by viewer size, for example 3000 ×
        /// 0.5 / 750 = 2 on each axis.
        /// </summary>
        public void UpdateZoom(float scale, Point size)
        {
            _scale = scale;

            UpdateZoom();

            OnSize?.Invoke(new Point(size.X * _scale / _viewer.ActualWidth, size.Y * _scale / _viewer.ActualHeight));
            OnMove?.Invoke(new Point(_viewer.HorizontalOffset, _viewer.VerticalOffset));
        }

        public void UpdateView(Point point)
        {
            _viewer.ScrollToHorizontalOffset(point.X);
            _viewer.ScrollToVerticalOffset(point.Y);
        }

        /// <summary>
        /// Marking the event handled stops the ScrollViewer's own wheel scrolling; zooming is left
        /// to the OnZoom handler.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            OnZoom?.Invoke(e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// Subtracting the delta moves the content with the cursor: dragging 20 px to the right
        /// lowers the horizontal offset by 20. OnMove reports the offset from before this scroll.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_lastDragPoint.HasValue)
            {
                return;
            }

            Point posNow = e.GetPosition(_viewer);

            double dX = posNow.X - _lastDragPoint.Value.X;
            double dY = posNow.Y - _lastDragPoint.Value.Y;

            _lastDragPoint = posNow;

            OnMove?.Invoke(new Point(_viewer.HorizontalOffset ,_viewer.VerticalOffset));
            _viewer.ScrollToHorizontalOffset(_viewer.HorizontalOffset - dX);
            _viewer.ScrollToVerticalOffset(_viewer.VerticalOffset - dY);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Points beyond the viewport lie on the scroll bars, so a press there starts no drag.
            Point posNow = e.GetPosition(_viewer);

            // check out of viewport
            if ((posNow.X > _viewer.ViewportWidth) ||
                (posNow.Y >= _viewer.ViewportHeight))
            {
                return;
            }


            // The clip is removed while a drag lasts and restored on release. Mouse capture keeps
            // move events arriving after the cursor leaves the viewer.
            _viewer.Clip        = null;
            _viewer.Cursor      = Cursors.SizeAll;
            _lastDragPoint      = posNow;
            Mouse.Capture(_viewer);
        }

        /// <summary>
        /// Attached to both the bubbling and the preview release events, so it can run twice per
        /// release; it only resets state, so a second run changes nothing.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _viewer.Clip        = _clip;
            _viewer.Cursor      = Cursors.Arrow;
            _viewer.ReleaseMouseCapture();
            _lastDragPoint      = null;
        }

        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Plain scrolling leaves the extent unchanged and needs no correction; only a zoom
            // that resizes the content does.
            if (e.ExtentHeightChange == 0 && e.ExtentWidthChange == 0)
            {
                return;
            }

            Point? targetBefore = null;
            Point? targetNow    = null;

            // A stored mouse anchor takes priority over the centre and is used once. Otherwise the
            // saved centre is compared with the grid point now under the viewport centre.
            if (!_lastMousePositionOnTarget.HasValue)
            {
                if (_lastCenterPositionOnTarget.HasValue)
                {
                    var centerOfViewport = new Point(_viewer.ViewportWidth / 2, _viewer.ViewportHeight / 2);
                    var centerOfTargetNow = _viewer.TranslatePoint(centerOfViewport, _contentGrid);

                    targetBefore = _lastCenterPositionOnTarget;
                    targetNow = centerOfTargetNow;
                }
            }
            else
            {
                targetBefore = _lastMousePositionOnTarget;
                targetNow = Mouse.GetPosition(_contentGrid);

                _lastMousePositionOnTarget = null;
            }

            OnMove?.Invoke(targetNow);

            if (targetBefore == null)
            {
                return;
            }
            
            double dXInTargetPixels = targetNow.Value.X - targetBefore.Value.X;
            double dYInTargetPixels = targetNow.Value.Y - targetBefore.Value.Y;

            // Converts grid pixels to scroll units. With a grid Width of 1000 and an extent of
            // 2000 the factor is 2. If the saved point was 500 and the centre now falls on 490, dX
            // is -10 and the offset grows by 20, which brings 500 back to the centre.
            double multiplicatorX = e.ExtentWidth / _contentGrid.Width;
            double multiplicatorY = e.ExtentHeight / _contentGrid.Height;

            double newOffsetX = _viewer.HorizontalOffset - dXInTargetPixels * multiplicatorX;
            double newOffsetY = _viewer.VerticalOffset - dYInTargetPixels * multiplicatorY;

            // A WPF Width or Height that was never set is NaN, which makes the offsets NaN;
            // scrolling is skipped in that case.
            if (double.IsNaN(newOffsetX) || double.IsNaN(newOffsetY))
            {
                return;
            }

            _viewer.ScrollToHorizontalOffset(newOffsetX);
            _viewer.ScrollToVerticalOffset(newOffsetY);
        }

        /// <summary>
        /// Runs on every layout pass, so OnMove fires often. OnSize uses a fixed 3000 on both axes,
        /// not the size passed to UpdateZoom, and fires only when the whole-pixel size changes.
        /// </summary>
        private void OnScrollViewerLayoutUpdate(object sender, EventArgs e)
        {
            OnMove?.Invoke(new Point(_viewer.HorizontalOffset, _viewer.VerticalOffset));

            if (_actualWidth == (int)_viewer.ActualWidth &&
                _actualHeight == (int)_viewer.ActualHeight)
            {
                return;
            }

            _actualHeight = (int)_viewer.ActualHeight;
            _actualWidth = (int)_viewer.ActualWidth;

            OnSize?.Invoke(new Point(3000 * _scale / _viewer.ActualWidth,  3000 * _scale / _viewer.ActualHeight));
        }
    }
}
