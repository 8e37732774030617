/*
 * Holds the data and view types for a scrollable live map, plus a controller that opens the map at
 * a fixed content point and relays zoom. The controller hands scrolling and zooming to
 * ScrollViewerMoveHelper and passes that helper's zoom deltas on through OnZoom.
 */
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Core.Helpers;
using RaldaVio.Launcher.Helpers;

namespace RaldaVio.Launcher.Models.LiveMap
{
    [Serializable]
    public class MapPlayerItem
    {
        public long LongId { get; set; }
        public string NickName { get; set; }
        public Vector3DTO LastPositionInVR { get; set; }
    }
    
    public class MapElements
    {
        public ScrollViewer MapView { get; set; }
        public Grid MapContentView { get; set; }
        /// <summary>
        /// The map cannot be driven unless both the scroll viewer and its content grid are set.
        /// </summary>
        public bool IsEmpty => MapView == null || MapContentView == null;
    }

    public class LiveMapControl
    {
        public Action<int> OnZoom = null;
        
        private ScrollViewerMoveHelper _scrollHelper;
        private MapElements _mapElements;

        private float _scale;

        public LiveMapControl(MapElements mapElements)
        {
            _mapElements = mapElements;
            _scrollHelper = new ScrollViewerMoveHelper(_mapElements.MapView, _mapElements.MapContentView);
            var viewPortSize = new Point(_mapElements.MapView.ViewportWidth, _mapElements.MapView.ViewportHeight);
            // Subtracting half the viewport puts the point in the middle of the screen: an 800x600
            // viewport scrolls to (893, 1053). Before layout the viewport size is 0, so the point
            // lands at the top-left instead.
            Point scrollToPoint = new Point(1293d - (viewPortSize.X / 2), 1353d - (viewPortSize.Y / 2));
            _scrollHelper.UpdateView(scrollToPoint);
            _scrollHelper.OnZoom += ZoomMiniMap;
        }

        private void ZoomMiniMap(int delta)
        {
            OnZoom?.Invoke(delta);
        }

        public void UpdateZoom(float scale)
        {
            // The scale is stored and then forwarded together with a fixed point of (3000, 3000).
            _scale = scale;
            _scrollHelper?.UpdateZoom(_scale, new Point(3000d, 3000d));
        }
    }
}
