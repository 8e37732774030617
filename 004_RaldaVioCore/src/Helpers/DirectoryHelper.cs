/*
 * Wraps common directory operations as static and extension methods that log through Debugger
 * instead of throwing. The string overloads build a DirectoryInfo and call the extension form. A
 * missing folder counts as empty in the checks and as done for deletion and emptying, while an
 * existing folder counts as a failure for creation.
 */
using System;
using System.Linq;
using RaldaVio.Core.Logger;
using System.IO;
using System.Collections.Generic;

namespace RaldaVio.Core.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Null or empty paths count as empty, just like missing folders, so true does not prove
        /// that the folder exists.
        /// </summary>
        public static bool IsEmptyDir(string dir)
        {
            if (string.IsNullOrEmpty(dir))
                return true;

            return IsEmptyDir(dir: new DirectoryInfo(dir));
        }

        public static bool IsEmptyDir(this DirectoryInfo dir)
        {
            if (!dir.Exists)
                return true;

            // Any file or subfolder makes the folder non-empty, and enumeration stops at the first
            // entry.
            return !Directory.EnumerateFileSystemEntries(dir.FullName).Any();
        }

        public static bool IsExistDir(string dir)
        {
            if (string.IsNullOrEmpty(dir))
                return false;

            return new DirectoryInfo(dir).Exists;
        }

        /// <summary>
        /// A null or empty dir throws from the DirectoryInfo constructor, before the try block in
        /// the overload this calls.
        /// </summary>
        public static bool DeleteDir(string dir, bool deleteIfNotEmpty = true, bool isDeleteSubDir = true)
        {
            return DeleteDir(new DirectoryInfo(dir), deleteIfNotEmpty, isDeleteSubDir);
        }

        public static bool DeleteDir(this DirectoryInfo dir, bool deleteIfNotEmpty = true, bool isDeleteSubDir = true)
        {
            try
            {
                if (!dir.Exists)
                {
                    Debugger.Log($"Can`t delete folder [{dir.FullName}]. Folder does`t Exist!");
                    return true;
                }

                // A non-empty folder is refused only when deleteIfNotEmpty is false. With
                // isDeleteSubDir false, a non-empty folder makes Delete throw; the exception is
                // caught and the method returns false.
                if(!dir.IsEmptyDir() && !deleteIfNotEmpty)
                {
                    Debugger.Log($"Can`t delete folder [{dir.FullName}]. Folder is`t Empty!");
                    return false;
                }

                dir?.Delete(isDeleteSubDir);

                return true;
            }
            catch (Exception e)
            {
                Debugger.Log(log: $"Can`t delete folder [{dir.FullName}]\n{e}");
            }

            return false;
        }

        public static bool EmptyDir(string dir)
        {
            return EmptyDir(new DirectoryInfo(dir));
        }

        /// <summary>
        /// Clear content of :dir/
        /// </summary>
        public static bool EmptyDir(this DirectoryInfo dir)
        {
            try
            {
                if (!dir.Exists)
                {
                    Debugger.Log($"Can`t empty folder [{dir.FullName}]. Folder does`t Exist!");
                    return true;
                }

                // The folder itself stays; only its files and, recursively, its subfolders are
                // removed. A failure partway through leaves the earlier deletions done and returns
                // false.
                foreach (FileInfo file in dir.GetFiles())
                    file.Delete();

                foreach (DirectoryInfo subDirectory in dir.GetDirectories())
                    subDirectory.Delete(true);

                return true;
            }
            catch (Exception e)
            {
                Debugger.Log(log: $"Can`t delete folder [{dir.FullName}]\n{e}");
            }

            return false;
        }

        public static bool CreateDir(string dir)
        {
            return CreateDir(new DirectoryInfo(dir));
        }

        public static bool CreateDir(this DirectoryInfo dir)
        {
            try
            {
                // An existing folder returns false, so true means this call created the folder.
                if (dir.Exists)
                {
                    Debugger.Log($"Can`t create folder [{dir.FullName}]. This folder is Exist!");
                    return false;
                }

                dir?.Create();

                return true;
            }
            catch (Exception e)
            {
                Debugger.Log(log: $"Can`t create folder [{dir.FullName}]\n{e}");
            }

            return false;
        }

        /// <summary>
        /// Dir size in Byte. 0 = not Exist
        /// </summary>
        /// <returns>
        /// 0 = not Exist
        /// </returns>
        public static long GetDirectorySize(this DirectoryInfo dir, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // By default only the files directly in dir are counted. Pass
            // SearchOption.AllDirectories to include subfolders; e.g. files of 100 and 250 bytes
            // give 350.
            if (!dir.Exists)
                return 0;

            List<FileInfo> files = dir.EnumerateFiles("*", searchOption).ToList();

            if (files == null || files.Count <= 0)
                return 0;

            long sizePath = 0;

            foreach (FileInfo file in files)
                sizePath += file.Length;

            return sizePath;
        }
    }
}
