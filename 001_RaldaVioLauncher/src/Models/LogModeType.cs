/*
 * Logging modes: NONE, which is the zero default, or INFO.
 */
using System;

namespace RaldaVio.Launcher.Models
{
	[Serializable]
	public enum LogModeType
	{
		NONE,
		INFO
	}
}
