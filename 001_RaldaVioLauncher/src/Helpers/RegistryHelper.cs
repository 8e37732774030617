/*
 * Copies, renames, tests and deletes registry keys under a parent key supplied by the caller. A
 * rename is a full recursive copy followed by deletion of the source tree. Every method except
 * CopyKey closes the parent key it is given, so the caller cannot use that key afterward.
 */
using Microsoft.Win32;
using System.Linq;

namespace RaldaVio.Launcher.Helpers
{
    public class RegistryHelper
    {
        /// <summary>
        /// Returns true whenever it returns; a failure throws instead.
        /// </summary>
        public static bool RenameSubKey(RegistryKey parentKey, string subKeyName, string newSubKeyName)
        {
            CopyKey(parentKey, subKeyName, newSubKeyName);
            parentKey.DeleteSubKeyTree(subKeyName);
            parentKey?.Close();
            return true;
        }

        public static bool CopyKey(RegistryKey parentKey, string keyNameToCopy, string newKeyName)
        {
            // CreateSubKey opens the destination if it already exists, so values are merged into
            // it. The source is opened read-only.
            using (RegistryKey destinationKey = parentKey.CreateSubKey(newKeyName))
            using (RegistryKey sourceKey = parentKey.OpenSubKey(keyNameToCopy))
            {
                RecurseCopyKey(sourceKey, destinationKey);
            }
            return true;
        }

        /// <summary>
        /// Copies each value with its original kind, then recurses depth-first into every subkey,
        /// creating a matching subkey under the destination.
        /// </summary>
        private static void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            foreach (string valueName in sourceKey.GetValueNames())
            {
                object objValue = sourceKey.GetValue(valueName);
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                destinationKey.SetValue(valueName, objValue, valKind);
            }

            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                using (RegistryKey sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName))
                using (RegistryKey destSubKey = destinationKey.CreateSubKey(sourceSubKeyName))
                {
                    RecurseCopyKey(sourceSubKey, destSubKey);
                }
            }
        }

        /// <summary>
        /// Checks direct children only, with an exact, case-sensitive name match.
        /// </summary>
        public static bool IsExistSubKey(RegistryKey parentKey, string key)
        {
            var res = parentKey.GetSubKeyNames().Contains(key);
            parentKey?.Close();
            return res;
        }

        public static bool IsExistValue(RegistryKey parentKey, string key)
        {
            var res = parentKey.GetValueNames().Contains(key);
            parentKey?.Close();
            return res;
        }

        public static void DeleteSubKey(RegistryKey registryKey, string regKey)
        {
            registryKey?.DeleteSubKeyTree(regKey);
            registryKey?.Close();
        }

    }
}
