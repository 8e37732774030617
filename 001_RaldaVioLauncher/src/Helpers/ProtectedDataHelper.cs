/*
 * Wraps Windows DPAPI with machine scope, so any account on the same computer can unprotect the
 * bytes. Both methods pass the same entropy array, and both log and return null when the
 * cryptographic call fails.
 */
using RaldaVio.Core.Logger;
using System.Security.Cryptography;

namespace RaldaVio.Launcher.Helpers
{
    public static class ProtectedDataHelper
    {
        /// <summary>
        /// Data protected with this entropy can only be unprotected with an identical array.
        /// </summary>
        private static byte[] _protectedKey = { 0, 0, 0, 0, 0, 0 };

        public static byte[] Protect(byte[] data)
        {
            try
            {
                return ProtectedData.Protect(data, _protectedKey, DataProtectionScope.LocalMachine);
            }
            catch (CryptographicException ex)
            {
                Debugger.Log("Data was not encrypted. An error occurred.");
                Debugger.Log(ex.ToString());
                return null;
            }
        }

        public static byte[] Unprotect(byte[] data)
        {
            try
            {
                return ProtectedData.Unprotect(data, _protectedKey, DataProtectionScope.LocalMachine);
            }
            catch (CryptographicException ex)
            {
                Debugger.Log("Data was not decrypted. An error occurred.");
                Debugger.Log(ex.ToString());
                return null;
            }
        }
    }
}
