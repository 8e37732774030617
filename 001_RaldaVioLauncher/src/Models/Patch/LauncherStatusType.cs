/*
 * Launcher state as bit flags: the low four bits mark client activity, the next three mark
 * readiness, and any of them can combine.
 */
using System;

namespace RaldaVio.Launcher.Models.Patch
{
	[Serializable]
	[Flags]
	public enum LauncherStatusType
	{
		NONE = 0x0000,
		INSTALLING_CLIENT = 0x0001,
		PATCHING_CLIENT = 0x0002,
		RUNNING_CLIENT = 0x0004,
		CLIENT_IS_RUN = 0x0008,

		READY_TO_LOG_IN = 0x0010,
		READY_TO_LAUNCH = 0x0020,
		READY_TO_INSTALL = 0x0040
	}
}
