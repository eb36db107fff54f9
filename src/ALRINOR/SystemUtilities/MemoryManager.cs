using System;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;

namespace ALRINOR.SystemUtilities
{
    /// <summary>
    /// Event handlers of the memory manager
    /// </summary>
    public abstract class MemoryManagerEvents
    {
        protected MemoryManagerEvents()
        { }

        /// <summary>
        /// Raised when the free memory of a storage falls below the low memory limit
        /// </summary>
        /// <param name="type">the storage</param>
        /// <param name="left">the free bytes left</param>
        public delegate void MemoryLowEventHandler(StorageType type, long left);
    }

    /// <summary>
    /// The storages of the app (folders under the data root), their free and used memory and the low memory warning
    /// </summary>
    public sealed class MemoryManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MemoryManager));
        private static readonly MemoryManager s_instance = new MemoryManager();

        /// <summary>
        /// Below this number of free bytes a storage raises OnMemoryLowEvent
        /// </summary>
        public const long LOW_MEMORY_LIMIT = 50L * 1024 * 1024;
        private const int MONITORING_INTERVAL = 60000;

        private Timer m_monitor;

        public event MemoryManagerEvents.MemoryLowEventHandler OnMemoryLowEvent;

        private MemoryManager()
        { }

        public static MemoryManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// True if an external SD card is mounted
        /// </summary>
        public bool IsExternalStorageAvailable
        {
            get { return SysUtil.IsExternalStorageAvailable(ExternalStorageKind.SdCard); }
        }

        /// <summary>
        /// The root folder of a storage, ending with a directory separator
        /// </summary>
        public string GetPath(StorageType type)
        {
            string strPath;
            switch (type)
            {
                case StorageType.ExternSD:
                    strPath = SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard);
                    break;
                case StorageType.Temporary:
                    strPath = Path.Combine(SysUtil.DataRoot, "cache");
                    break;
                default:
                    strPath = SysUtil.DataRoot;
                    break;
            }
            return strPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The free bytes of the storage holding the path (the path need not exist yet)
        /// </summary>
        public long AvailableMemory(string strPath)
        {
            string strDir = Path.GetFullPath(strPath);
            while (!Directory.Exists(strDir) && Path.GetDirectoryName(strDir) != null)
                strDir = Path.GetDirectoryName(strDir);
            return new DriveInfo(strDir).AvailableFreeSpace;
        }

        /// <summary>
        /// The bytes taken by a file or by all files under a folder
        /// </summary>
        public long UsedMemory(string strPath)
        {
            if (File.Exists(strPath))
                return new FileInfo(strPath).Length;
            if (!Directory.Exists(strPath))
                return 0;
            return new DirectoryInfo(strPath).EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
        }

        /// <summary>
        /// Checks the internal memory and the SD card now and then every minute, raising OnMemoryLowEvent for each that is low
        /// </summary>
        public void StartMemoryMonitoring()
        {
            lock (this)
            {
                if (m_monitor == null)
                    m_monitor = new Timer(state => CheckMemory(), null, 0, MONITORING_INTERVAL);
            }
        }

        private void CheckMemory()
        {
            try
            {
                foreach (StorageType type in new[] { StorageType.Internal, StorageType.ExternSD })
                {
                    if (type == StorageType.ExternSD && !IsExternalStorageAvailable)
                        continue;
                    long nLeft = AvailableMemory(GetPath(type));
                    if (nLeft < LOW_MEMORY_LIMIT)
                        OnMemoryLowEvent?.Invoke(type, nLeft);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
