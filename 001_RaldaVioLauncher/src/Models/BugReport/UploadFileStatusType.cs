/*
 * Outcomes of uploading a bug report file, numbered from 1.
 */
namespace RaldaVio.Launcher.Models.BugReport
{
	public enum UploadFileStatusType
	{
		DONE = 1,
		FAIL_CONNECTION = 2,
		ERROR = 3
	}
}
