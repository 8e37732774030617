/*
 * Describes a Photon room to join or create and checks it before connecting.
 */
using System;
using RaldaVio.Core.Helpers;

namespace RaldaVio.Core.Config.Photon
{
    [Serializable]
    public class RoomConfig
    {
        public string RoomName;
        public string GameVersion;
        public bool IsVisible;
        public int MaxPlayers;

        public RoomConfig() { }

        public RoomConfig(string roomName, string gameVersion, bool isVisible, int maxPlayers)
        {
            RoomName = roomName;
            GameVersion = gameVersion;
            IsVisible = isVisible;
            MaxPlayers = maxPlayers;
        }

        /// <summary>
        /// The default leaves RoomName empty, so a default config fails Validate until a name is
        /// set.
        /// </summary>
        public RoomConfig GetDefault()
        {
            return new RoomConfig(roomName: string.Empty, gameVersion: "2.0", isVisible: true, maxPlayers: 100);
        }

        /// <summary>
        /// Each failing check overwrites the result, so only the last failure is reported: an empty
        /// RoomName with MaxPlayers 5 returns the MaxPlayers message. MaxPlayers must be at least
        /// 10.
        /// </summary>
        public (bool, string) Validate()
        {
            var validateResult = (true, string.Empty);

            if (string.IsNullOrEmpty(RoomName))
                validateResult = (false, $"Can`t connect to Room : RoomName is null!");

            if (string.IsNullOrEmpty(GameVersion))
                validateResult = (false, $"Can`t connect to Room : GameVersion is null!");

            if (MaxPlayers <= 9)
                validateResult = (false, $"Can`t connect to Room : MaxPlayers <= 9!");

            return validateResult;
        }
    }
}
