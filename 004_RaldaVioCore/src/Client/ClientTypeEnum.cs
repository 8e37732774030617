/*
 * Defines the client kinds and the launch modes. LaunchModeType values are bit flags and can be
 * combined, e.g. MODE_VR | PUBLIC_TEST = 10.
 */
using System;

namespace RaldaVio.Core.Client
{
    [Serializable]
    public enum ClientType : int
    {
        NONE = 0,
        VR = 1,
        PC = 2,
    }

    [Flags, Serializable]
    public enum LaunchModeType : int
    {
        STANDART = 1,
        MODE_VR = 2,
        MODE_2D = 4,
        PUBLIC_TEST = 8,
    }
}
