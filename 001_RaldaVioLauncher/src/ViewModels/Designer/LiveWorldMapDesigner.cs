/*
 * Builds design-time data for the live map page: ten teleport markers whose positions come from
 * temporary player items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Launcher.Models.LiveMap;
using RaldaVio.Launcher.ViewModels.Pages.LiveMap;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class LiveWorldMapDesigner : LiveMapViewModel
    {
        public static LiveWorldMapDesigner InstanceDesigner => new LiveWorldMapDesigner();

        public LiveWorldMapDesigner()
        {
            // Replaces the collection made by the base constructor, so only these ten sample
            // markers appear.
            MapTeleportsContainer = new ObservableCollection<LiveMapTeleportViewModel>();

            var tempPlayersList = new List<MapPlayerItem>();

            // Player i sits at (2i, 0, 2i), so the markers run diagonally from (0, 0, 0) to (18,
            // 0, 18).
            for (int i = 0; i < 10; ++i)
            {
                tempPlayersList.Add(new MapPlayerItem()
                {
                    LastPositionInVR = new Vector3DTO(i * 2, 0, i * 2)
                });
            }
            foreach(var player in tempPlayersList) {
                MapTeleportsContainer.Add(new LiveMapTeleportViewModel(player.LastPositionInVR));
            }
        }
    }
}
