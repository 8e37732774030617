/*
 * File filter flags with one bit each, so they combine; for example, AUDIO | IMAGE is 5.
 */
using System;

namespace RaldaVio.Launcher.Models.SelectFileDialog
{
	[Serializable]
	[Flags]
	public enum FilterFileType
	{
		AUDIO = 1,
		VIDEO = 2,
		IMAGE = 4,
		TEXT = 8,
		ALL = 16
	}
}
