/*
 * Bit-flag set of target platforms. Values combine, e.g. WINDOWS | LINUX = 5, and NONE means no
 * platform.
 */
using System;

namespace RaldaVio.Core.Platform
{
    [Flags, Serializable]
    public enum PlatformType : int
    {
        NONE = 0,
        WINDOWS = 1,
        MAC_OS = 2,
        LINUX = 4,
        ANDROID = 8,
        IOS = 16,
        WEB_GL = 32
    }
}
