/*
 * Alert severity levels, numbered from 1, so zero names no member.
 */
namespace RaldaVio.Launcher.Models.AlertMessage
{
	public enum MessageLevelType
	{
		LOG = 1,
		EXCEPTION = 2,
		ERROR = 3,
		SUCCESS = 4
	}
}
