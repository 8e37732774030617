/*
 * Packs a directory tree into one GZip stream and unpacks it again. Each file is written as a
 * 4-byte name length in characters, the name as 2-byte chars, a 4-byte content length, then the
 * content; there is no header or file count. Unpacking reads these records until the stream ends,
 * writes each file under the target folder, and then raises OnDecompress. For example, "a.txt"
 * holding 3 bytes takes 4 + 10 + 4 + 3 = 21 bytes before compression.
 */
using System;
using System.IO;
using System.IO.Compression;
using RaldaVio.Core.Logger;

namespace RaldaVio.Launcher.Models.UpdateApp
{
    public class Compressor
    {
        public Action OnDecompress;
        private void CompressFile(string sDir, string sRelativePath, GZipStream zipStream)
        {
            //Compress file name
            char[] chars = sRelativePath.ToCharArray();
            zipStream.Write(BitConverter.GetBytes(chars.Length), 0, sizeof(int));
            foreach (char c in chars)
                zipStream.Write(BitConverter.GetBytes(c), 0, sizeof(char));

            //Compress file content
            byte[] bytes = File.ReadAllBytes(Path.Combine(sDir, sRelativePath));
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, sizeof(int));
            zipStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Returns false only when the name length cannot be read, which marks the end of the
        /// records. Skipped or unwritable files still return true, so the loop goes on.
        /// </summary>
        private bool DecompressFile(string sDir, GZipStream zipStream, Action<string> progress)
        {
            //Decompress file name
            byte[] bytes = new byte[sizeof(int)];
            int bytesRead = ReadAll(zipStream, bytes);
            if (bytesRead < sizeof(int))
                return false;

            int iNameLen = BitConverter.ToInt32(bytes, 0);
            bytes = new byte[sizeof(char)];
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < iNameLen; i++)
            {
                ReadAll(zipStream, bytes);
                char c = BitConverter.ToChar(bytes, 0);
                sb.Append(c);
            }
            string sFileName = sb.ToString();
            if (progress != null)
            {
                progress(sFileName);
            }

            //Decompress file content
            bytes = new byte[sizeof(int)];
            ReadAll(zipStream, bytes);
            int iFileLen = BitConverter.ToInt32(bytes, 0);

            bytes = new byte[iFileLen];
            ReadAll(zipStream, bytes);

            string sFilePath = Path.Combine(sDir, sFileName);
            // The whole record has already been read, so skipping it here still leaves the stream
            // at the start of the next record.
            if (!IsInsideDirectory(sDir, sFilePath))
            {
                Debugger.Log("Skip file [" + sFileName + "] outside of target folder");
                return true;
            }

            string sFinalDir = Path.GetDirectoryName(sFilePath);
            if (!Directory.Exists(sFinalDir))
            {
                Directory.CreateDirectory(sFinalDir);
            }

            try
            {
                // FileMode.Create replaces an existing file. A failure is only logged, and the
                // next record is still read.
                using (FileStream outFile = new FileStream(sFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    outFile.Write(bytes, 0, iFileLen);
            }
            catch (Exception e)
            {
                Debugger.Log("Error rewrite file [" + Path.GetFileName(sFilePath) + "]\n" +
                    e.Message);
            }

            return true;
        }

        // GZipStream.Read may return fewer bytes than asked, at the end of an internal chunk.
        private static int ReadAll(Stream stream, byte[] bytes)
        {
            // Loops until the buffer is full or Read returns 0; the returned count is short only
            // at the end of the stream.
            int read = 0, count;
            while (read < bytes.Length && (count = stream.Read(bytes, read, bytes.Length - read)) > 0)
                read += count;
            return read;
        }

        private static bool IsInsideDirectory(string sDir, string sFilePath)
        {
            try
            {
                // The separator is appended so that a sibling such as "C:\App2" does not pass as
                // inside "C:\App". Paths that fail to resolve count as outside.
                string sBase = Path.GetFullPath(string.IsNullOrEmpty(sDir) ? "." : sDir);
                if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    sBase += Path.DirectorySeparatorChar;
                }
                string sFull = Path.GetFullPath(sFilePath);
                return sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void CompressDirectory(string sInDir, string sOutFile, Action<string> progress)
        {
            string[] sFiles = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);
            // Length of the input path plus one separator: for "C:\in" it is 6, so "C:\in\a\b.txt"
            // becomes "a\b.txt".
            int iDirLen = sInDir[sInDir.Length - 1] == Path.DirectorySeparatorChar ? sInDir.Length : sInDir.Length + 1;

            using (FileStream outFile = new FileStream(sOutFile, FileMode.Create, FileAccess.Write, FileShare.None))
            using (GZipStream zipStream = new GZipStream(outFile, CompressionMode.Compress))
                foreach (string sFilePath in sFiles)
                {
                    string sRelativePath = sFilePath.Substring(iDirLen);
                    if (progress != null)
                    {
                        progress(sRelativePath);
                    }
                    CompressFile(sInDir, sRelativePath, zipStream);
                }
        }

        public void DecompressToDirectory(string sCompressedFile, string sDir, Action<string> progress)
        {
            using (FileStream inFile = new FileStream(sCompressedFile, FileMode.Open, FileAccess.Read, FileShare.None))
            using (GZipStream zipStream = new GZipStream(inFile, CompressionMode.Decompress, true))
            {
                while (DecompressFile(sDir, zipStream, progress)) ;
            }
            OnDecompress?.Invoke();
        }
    }
}
