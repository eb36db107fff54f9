using ALRINOR.Zeno.DataExchange.CloudStorage;
using ALRINOR.Zeno.Utilities;
using System;
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// View model for  the dialog for selecting a data file.
    /// </summary>
    public class DataListViewModel : DataListViewModelBase
    {
        public DataListViewModel() : base(NotificationManager.GetInstance())
        {
            // Browsing starts in the public Downloads folder. The trailing separator lets file
            // names be appended directly.
            m_strRootDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath +
                           Path.DirectorySeparatorChar;
            CurrentDir = m_strRootDir;
            m_fileTransferClient = FileSystemStorageClient.Instance;
        }


        protected override void LoadDataItems()
        {
            // Loading runs on a background task so the UI thread is not blocked; this method
            // returns before the items are loaded. Loads run one after the other, so the clearing
            // and adding of one is not mixed with another's.
            new Task(() => {
                lock (Items)
                    base.LoadDataItems();
            }).Start();
        }
    }
}
