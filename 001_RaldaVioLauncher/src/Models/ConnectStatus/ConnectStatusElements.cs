using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RaldaVio.Launcher.Models.ConnectStatus
{
    public class ConnectStatusElements
    {
        public Action<bool> MenuClosed;

        public ContextMenu Menu
        {
            get;
            set;
        }

        public Button ChangeStatusBtn
        {
            get;
            set;
        }

        public bool IsEmpty => Menu == null || ChangeStatusBtn == null;

        /// <summary>
        /// Write-only. It throws if Menu has not been set yet.
        /// </summary>
        public ChangeConnectStatus DataContext { set => Menu.DataContext = value; }

        /// <summary>
        /// Anchors the button's own context menu below the button, shifted 31 units left.
        /// ChangeStatusBtn.ContextMenu must already be assigned.
        /// </summary>
        public void Replace()
        {
            ChangeStatusBtn.ContextMenu.Placement = PlacementMode.Bottom;
            ChangeStatusBtn.ContextMenu.PlacementTarget = ChangeStatusBtn;
            ChangeStatusBtn.ContextMenu.HorizontalOffset = -31;
        }
    }
}
