/*
 * Lists the Dropbox tree, starting at the root folder "/". The constructor makes sure a Dropbox
 * folder exists under the public Downloads directory, for use as the download target, and takes
 * the shared DropBoxStorageClient instance as its transfer client. Loading runs the base loader on
 * a background task, and a refresh asks AppUtilities to authenticate with Dropbox before the base
 * refresh.
 */
using System.Threading.Tasks;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.CloudStorage.DropBox;
using ALRINOR.Zeno.DataSources;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// DropBox list
    /// </summary>
    internal class DropBoxListViewModel : DataListViewModelBase
    {
        private IMvxBundle m_bundleParameter;

        /// <summary>
        /// DropBoxListViewModel constructor
        /// </summary>
        public DropBoxListViewModel() : base(NotificationManager.GetInstance())
        {
            // Init members
            m_strRootDir = "/";
            CurrentDir = m_strRootDir;

            // set download folder
            m_rootDownloadDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath + "/Dropbox/";
            // CreateDirectory runs only when the Downloads/Dropbox folder is missing, so an
            // existing folder and its contents are left as they are.
            if (!System.IO.Directory.Exists(m_rootDownloadDir))
                System.IO.Directory.CreateDirectory(m_rootDownloadDir);

            // create api instance
            m_fileTransferClient = DropBoxStorageClient.Instance;
        }
        protected override string GetTitle(string currentDir)
        {
            return Strings.TransferDropBox;
        }

        /// <summary>
        /// Loads the listed data items
        /// </summary>
        protected override void LoadDataItems()
        {
            // The task is started but not awaited, so LoadDataItems returns before any item is
            // loaded, and all of the base loading work runs on a thread-pool thread.
            var task = new Task(() => { base.LoadDataItems(); });
            task.Start();
        }

        public override void Refresh()
        {
            // Authentication is requested with this view model, its runtime type and the stored
            // bundle; base.Refresh follows as soon as this call returns.
            AppUtilities.AuthenticateDropBox(this, GetType(), m_bundleParameter, null, false, true);
            base.Refresh();
        }

    }
}
