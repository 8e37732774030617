/*
 * Pages as bit flags with one bit each, so they combine and can be tested with HasFlag; for
 * example, MAIN | OPTIONS is 0x0101.
 */
using System;

namespace RaldaVio.Launcher.Models.Pages
{
	[Flags]
    public enum PageType
    {
        NONE = 0x0000,

        MAIN = 0x0001,
        AGREEMENTS = 0x0002,
        FEEDBACK = 0x0004,
        BUG_REPORT = 0x0008,
        CREATE_ACCOUNT = 0x0010,
        MANAGE_ACCOUNT = 0x0020,
        ABOUT_DORRANIX = 0x0040,
        LIVE_WORLD_MAP = 0x0080,
        OPTIONS = 0x0100,
        AVATAR_SELECTION = 0x0200
    }

    /// <summary>
    /// An ordinary enum, not flags, so its values are not combined.
    /// </summary>
    public enum VisibleObjectType
    {
        NONE,
        MAIN_CONTENT,
        BACK_BTN
    }
}
