/*
 * Holds Photon PUN connection settings: room options, region and transport protocol. The default
 * uses the room defaults, region eu and UDP.
 */
using System;

namespace RaldaVio.Core.Config.Photon
{
    [Serializable]
    public class PUNConfig
    {
        public RoomConfig RoomOptions;
        public string Region;
        public ConnectionProtocolType Protocol;

        public PUNConfig()
        {
        }

        public PUNConfig(RoomConfig roomOptions, string region, ConnectionProtocolType protocolType)
        {
            RoomOptions = roomOptions;
            Region = region;
            Protocol = protocolType;
        }

        public PUNConfig GetDefault()
        {
            return new PUNConfig(
                roomOptions: new RoomConfig().GetDefault(),
                region: "eu",
                protocolType: ConnectionProtocolType.Udp);
        }
    }

    /// <summary>
    /// The byte-sized values are not contiguous: 2 and 3 are unused, so casting either of those
    /// numbers gives an undefined member.
    /// </summary>
    [Serializable]
    public enum ConnectionProtocolType : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5
    }
}
