/*
 * Contract for objects that render themselves as a log line, encoded by default.
 */
namespace RaldaVio.Core.Logger
{
    public interface ILogObject
    {
        string GetLog(bool isEncode = true);
    }
}
