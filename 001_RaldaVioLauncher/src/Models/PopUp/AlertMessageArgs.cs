/*
 * Carries an alert popup's text and severity, as RunControl passes to ShowPopUp with
 * PopUpType.ALERT_MESSAGE after a launch.
 */
using System;

namespace RaldaVio.Launcher.Models.PopUp
{
    [Serializable]
    public struct AlertMessageArgs
    {
        public string Message;
        public AlertMessage.MessageLevelType MessageType;

        public AlertMessageArgs(string message, AlertMessage.MessageLevelType messageType)
        {
            Message = message;
            MessageType = messageType;
        }
    }
}
