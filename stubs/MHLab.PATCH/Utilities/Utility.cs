// Stands in for the MHLab P.A.T.C.H. library: size formatting.
using System.Globalization;

namespace MHLab.PATCH.Utilities
{
    public static class Utility
    {
        private static readonly string[] BinaryUnits = { "KiB", "MiB", "GiB", "TiB" };

        /// <summary>
        /// 1024-based size with the unit right after the number, e.g. 1536 with 2 decimals gives
        /// "1.50KiB"; below 1024 the bytes are given whole, e.g. "512B".
        /// </summary>
        public static string FormatSizeBinary(long bytes, int decimals)
        {
            if (bytes < 1024 && bytes > -1024)
            {
                return bytes.ToString(CultureInfo.InvariantCulture) + "B";
            }

            double value = bytes;
            var unit = -1;
            while ((value >= 1024 || value <= -1024) && unit < BinaryUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            return value.ToString("F" + (decimals < 0 ? 0 : decimals), CultureInfo.InvariantCulture) + BinaryUnits[unit];
        }
    }
}
