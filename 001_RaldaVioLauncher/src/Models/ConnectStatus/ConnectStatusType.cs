/*
 * Presence states a user can show, with NONE as the zero default.
 */
using System;

namespace RaldaVio.Launcher.Models.ConnectStatus
{
	[Serializable]
	public enum ConnectStatusType
	{
		NONE,
		ONLINE,
		OFFLINE,
		DO_NOT_DISTURB,
		AWAY
	}
}
