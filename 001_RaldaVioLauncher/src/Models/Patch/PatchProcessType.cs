/*
 * Stages of the patch process, from downloading patch files to completion.
 */
using System;

namespace RaldaVio.Launcher.Models.Patch
{
	[Serializable]
	public enum PatchProcessType
	{
		NONE,
		DOWNLOADING_PATCH_FILES,
		CHECKING,
		PATCHING,
		NEED_TO_INSTALL,
		NEED_TO_CHECK,
		SET_MIN_MAX,
		UPDATE_PROGRESS,
		COMPLETE
	}
}
