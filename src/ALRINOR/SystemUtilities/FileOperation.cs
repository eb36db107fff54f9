using System;
using System.IO;

namespace ALRINOR.SystemUtilities
{
    /// <summary>
    /// Thrown when a file operation does not find enough free memory on its storage
    /// </summary>
    public class FileOperationOutOfMemoryException : Exception
    {
        public FileOperationOutOfMemoryException()
            : base("Not enough free memory for the file operation")
        { }
    }

    /// <summary>
    /// File operations across storages
    /// </summary>
    public static class FileOperation
    {
        /// <summary>
        /// Copies a file, overwriting the target; throws FileOperationOutOfMemoryException if the target storage is too small
        /// </summary>
        public static void CopyFile(string strSource, string strTarget)
        {
            if (new FileInfo(strSource).Length >= MemoryManager.Instance.AvailableMemory(strTarget))
                throw new FileOperationOutOfMemoryException();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strTarget)));
            File.Copy(strSource, strTarget, true);
        }

        /// <summary>
        /// Moves a directory with all its content, also between storages
        /// </summary>
        public static void MoveDirectory(string strSource, string strTarget)
        {
            strSource = Path.GetFullPath(strSource).TrimEnd(Path.DirectorySeparatorChar);
            strTarget = Path.GetFullPath(strTarget).TrimEnd(Path.DirectorySeparatorChar);
            if (MemoryManager.Instance.UsedMemory(strSource) >= MemoryManager.Instance.AvailableMemory(strTarget))
                throw new FileOperationOutOfMemoryException();
            Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
            try
            {
                Directory.Move(strSource, strTarget);
            }
            catch (IOException)
            {
                // another storage: copy, then delete the source
                foreach (string strDir in Directory.GetDirectories(strSource, "*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(strTarget + strDir.Substring(strSource.Length));
                Directory.CreateDirectory(strTarget);
                foreach (string strFile in Directory.GetFiles(strSource, "*", SearchOption.AllDirectories))
                    File.Copy(strFile, strTarget + strFile.Substring(strSource.Length), true);
                Directory.Delete(strSource, true);
            }
        }
    }

    /// <summary>
    /// Formats file sizes for the user
    /// </summary>
    public static class FileSizeExtension
    {
        private static readonly string[] s_units = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// The size in the largest unit that keeps it at 1 or more, with the given number of decimals, e.g. 1572864 gives "1.5 MB"
        /// </summary>
        public static string ToPrettySize(this long nBytes, int nDecimals)
        {
            double dSize = nBytes;
            int nUnit = 0;
            while (Math.Abs(dSize) >= 1024 && nUnit < s_units.Length - 1)
            {
                dSize /= 1024;
                nUnit++;
            }
            return string.Format("{0} {1}", Math.Round(dSize, nDecimals), s_units[nUnit]);
        }
    }
}
