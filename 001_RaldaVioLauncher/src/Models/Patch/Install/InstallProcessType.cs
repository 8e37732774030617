/*
 * Stages of installing the client, from downloading through extracting to completion.
 */
using System;

namespace RaldaVio.Launcher.Models.Patch.Install
{
	[Serializable]
	public enum InstallProcessType
	{
        NONE,
        DOWNLOADING,
		EXTRACTING,
		SET_MIN_MAX,
        COMPLETE
	}
}
