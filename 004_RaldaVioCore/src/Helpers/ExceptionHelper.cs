/*
 * Writes an exception to the Debugger log as one entry: the local timestamp, an optional note,
 * then the message, source and stack trace of the exception and of its first inner exception.
 */
using System;
using RaldaVio.Core.Logger;

namespace RaldaVio.Core.Helpers
{
    public static class ExceptionHelper
    {
        public static void GetLog(this Exception ex, string log = "")
        {
            Debugger.Log(DateTime.Now.ToString() + " " + (string.IsNullOrEmpty(log) ? "" : $"{log} ") +
                            $"{ex?.Message ?? ""}\n" +
                            $"{ex?.Source ?? ""}\n" +
                            $"{ex?.StackTrace ?? ""}\n" +
                            $"{ex?.InnerException?.Message ?? ""}\n" +
                            $"{ex?.InnerException?.Source ?? ""}\n" +
                            $"{ex?.InnerException?.StackTrace ?? ""}");
        }
    }
}
