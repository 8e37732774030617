/*
 * Formats numbers as byte sizes when the format string starts with "fs", for use as the provider
 * in String.Format. Other format strings, string arguments and values that cannot convert to
 * decimal fall back to the value's own formatting.
 */
using System;

namespace RaldaVio.Launcher.Helpers
{
    public class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
    {
        private const string fileSizeFormat = "fs";
        private static readonly decimal OneKiloByte = 1024M;
        private static readonly decimal OneMegaByte = OneKiloByte * 1024M;
        private static readonly decimal OneGigaByte = OneMegaByte * 1024M;
        
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter)) return this;
            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format == null || !format.StartsWith(fileSizeFormat))
            {
                return defaultFormat(format, arg, formatProvider);
            }

            if (arg is string)
            {
                return defaultFormat(format, arg, formatProvider);
            }

            decimal size;

            try
            {
                // A null argument converts to 0 and prints as "0.00 B".
                size = Convert.ToDecimal(arg);
            }
            catch (InvalidCastException)
            {
                return defaultFormat(format, arg, formatProvider);
            }

            string suffix;
            // The thresholds are strict, so exactly 1024 stays in bytes and prints "1,024.00 B" in
            // en-US style, while 1536 becomes 1.5 and prints "1.50 KB".
            if (size > OneGigaByte)
            {
                size /= OneGigaByte;
                suffix = " GB";
            }
            else if (size > OneMegaByte)
            {
                size /= OneMegaByte;
                suffix = " MB";
            }
            else if (size > OneKiloByte)
            {
                size /= OneKiloByte;
                suffix = " KB";
            }
            else
            {
                suffix = " B";
            }

            // Digits after "fs" set the decimal count: "fs1" gives N1, and plain "fs" defaults to
            // N2. N formatting here uses the current culture.
            var precision = format.Substring(2);
            if (String.IsNullOrEmpty(precision)) precision = "2";
            return String.Format("{0:N" + precision + "}{1}", size, suffix);

        }

        private static string defaultFormat(string format, object arg, IFormatProvider formatProvider)
        {
            IFormattable formattableArg = arg as IFormattable;
            if (formattableArg != null)
            {
                
                return formattableArg.ToString(format, formatProvider);
            }
            // Values that are not IFormattable ignore both the format and the provider.
            return arg.ToString();
        }
    }
}
