/*
 * Kinds of file a bug report attachment can be, numbered from 1.
 */
namespace RaldaVio.Launcher.Models.BugReport
{
	public enum AttachFileType
	{
		AUDIO = 1,
		VIDEO = 2,
		IMAGE = 3,
		TEXT = 4
	}
}
