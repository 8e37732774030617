/*
 * Contract for objects that render themselves as a log string, encoded by default.
 */
namespace RaldaVio.Backend.Logger
{
	public interface ILogObject
	{
		string GetLog(bool isEncode = true);
	}
}
