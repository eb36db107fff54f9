using System;
using System.IO;
using System.Linq;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using ALRINOR.Zeno.DataExchange;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// Copies local export files into a folder of the cloud storage.
	/// </summary>
	public static class CloudStorageTransferController
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CloudStorageTransferController));

		private static IFileTransferClient Client
		{
			get { return DropBoxStorageClient.Instance; }
		}

		public static bool DestinationFolderExists(string path)
		{
			var folder = path.TrimEnd('/');
			var parent = Path.GetDirectoryName(folder) ?? "/";
			return Client.GetFolders(parent).Any(f => string.Equals(f.Name, Path.GetFileName(folder), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The cloud storage creates a folder with the first file uploaded into it.
		/// </summary>
		public static void CreateDestinationFolder(string path)
		{
			log.DebugFormat("{0} is created by the first upload", path);
		}

		/// <summary>
		/// The local files whose names the destination folder does not hold yet.
		/// </summary>
		public static string[] GetFilesNotInDestination(string path, string[] files)
		{
			var existing = Client.GetFiles(path).Select(f => f.Name).ToList();
			return files.Where(f => !existing.Contains(Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)).ToArray();
		}

		public static void Transfer(string path, string[] files)
		{
			IFileTransfer transfer = null;
			foreach (var file in files)
			{
				var upload = Client.Upload(Path.GetDirectoryName(file), path, new FileNameTransferFilter(Path.GetFileName(file)));
				transfer = transfer == null ? upload : Client.CombineDownloads(transfer, upload);
			}
			if (transfer != null)
				transfer.Start();
		}
	}
}
