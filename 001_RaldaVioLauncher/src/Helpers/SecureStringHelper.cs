/*
 * Extension on PasswordBox that copies the secure password into unmanaged memory and builds an
 * ordinary managed string from it. The finally block then zeroes and frees the unmanaged copy,
 * even if the conversion throws. A null box or a null password gives an empty string.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;

namespace RaldaVio.Launcher.Helpers
{
    public static class SecureStringHelper
    {
        public static String GetUnsecurePassword(this PasswordBox passwordBox)
        {
            if (passwordBox == null || passwordBox.SecurePassword == null)
            {
                return String.Empty;
            }

            var valuePtr = IntPtr.Zero;

            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(passwordBox.SecurePassword);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
