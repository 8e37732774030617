/*
 * Result of a web request: SUCCESS is 1 and ERROR is 2.
 */
namespace RaldaVio.Launcher.Models.WebRequestClient
{
	public enum ResponseStatus
	{
		SUCCESS = 1,
		ERROR = 2
	}
}
