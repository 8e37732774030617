/*
 * Binds a status context menu to its command. Choosing an entry casts the command parameter to
 * ConnectStatusType, raises OnChangeConnectStatus and closes the menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RaldaVio.Launcher.Models.ConnectStatus
{
    public class ChangeConnectStatus
    {
        public Action<ConnectStatusType> OnChangeConnectStatus;
        public ConnectStatusElements Elements; 

        public ICommand ChangeStatus => new RelayCommand((res) =>
        {
            OnChangeConnectStatus?.Invoke((ConnectStatusType)res);
            IsOpen(false);
        });

        /// <summary>
        /// Does nothing until both controls are set. Opening the menu also re-anchors it under its
        /// button.
        /// </summary>
        public void IsOpen(bool isOpen)
        {
            if(Elements == null || Elements.IsEmpty)
            {
                return;
            }

            Elements.Menu.IsOpen = isOpen;
            Elements?.MenuClosed?.Invoke(isOpen);

            if (isOpen)
            {
                Elements.Replace();
            }
        }
        
    }
}
