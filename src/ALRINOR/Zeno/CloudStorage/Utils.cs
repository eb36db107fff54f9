/*
 * Extracts the access token or the error code from an OAuth redirect URL, selects files for upload
 * or download through a transfer filter, and merges download transfers. Upload selection walks
 * local DirectoryInfo trees and download selection walks IFolder trees. Each has an iterative form
 * that filters one folder and a recursive form that adds every subfolder's matches to one shared
 * list, depth first. CombineDownloads reuses a MultipleFilesTransfer when one is passed in,
 * instead of nesting groups.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ALRINOR.Zeno.DataExchange;

namespace ALRINOR.Zeno.CloudStorage
{
    public static class Utils
    {
        /// <summary>
        /// Captures everything after access_token= up to the next &amp; or the end, e.g.
        /// "...#access_token=abc&amp;token_type=bearer" gives "abc".
        /// </summary>
        private const string AccessTokenRegex = "access_token=([^&]*)";
        private const string ErrorCodeRegex = "error=([^&]*)";

        public static string GetTokenFromUrl(string url)
        {
            return MatchUrlParameter(url, AccessTokenRegex);
        }

        public static string GetErrorFromUrl(string url)
        {
            return MatchUrlParameter(url, ErrorCodeRegex);
        }

        /// <summary>
        /// Returns group 1 of the first match, or null when the parameter is absent; a parameter
        /// that is present but empty gives an empty string.
        /// </summary>
        private static string MatchUrlParameter(string url, string regex)
        {
            Match match = Regex.Match(url, regex);
            if (!match.Success)
            {
                return null;
            }
            return match.Groups[1].Value;
        }

        /// <summary>
        /// The recursive branch starts from an empty list, which GetFilesForDownloadRecursive fills
        /// and returns.
        /// </summary>
        internal static List<IFile> GetFilesForDownload(this IFileTransferFilter transfer, IFolder folder)
        {
            List<IFile> files = new List<IFile>();
            if (!transfer.Recursive)
            {
                return transfer.GetFilesForDownloadIterative(folder);
            }
            return transfer.GetFilesForDownloadRecursive(folder, files);
        }

        /// <summary>
        /// Adds this folder's matches before descending, so a parent's files come before its
        /// subfolders' files; the list passed in is the one returned, and a null list makes the
        /// result null.
        /// </summary>
        internal static List<IFile> GetFilesForDownloadRecursive(this IFileTransferFilter transfer, IFolder folder,
            List<IFile> files)
        {
            List<IFile> filesForDownloadIterative = transfer.GetFilesForDownloadIterative(folder);
            files?.AddRange(filesForDownloadIterative);

            IEnumerable<IFolder> allFolders = folder.GetFolders();
            foreach (IFolder folder1 in allFolders)
            {
                transfer.GetFilesForDownloadRecursive(folder1, files);
            }
            return files;
        }

        internal static List<IFile> GetFilesForDownloadIterative(this IFileTransferFilter transfer, IFolder folder)
        {
            List<IFile> allFiles = folder.GetFiles();
            // Download matching tests FullName, while upload matching tests only the bare file
            // Name.
            return allFiles.Where(item => transfer.IsFileMatching(item.FullName)).ToList();
        }

        /// <summary>
        /// Same split as the download side: the iterative form for one directory, or a shared list
        /// filled recursively.
        /// </summary>
        internal static List<FileInfo> GetFilesForUpload(this IFileTransferFilter transfer, DirectoryInfo info)
        {
            List<FileInfo> files = new List<FileInfo>();
            if (!transfer.Recursive)
            {
                return transfer.GetFilesForUploadIterative(info);
            }
            return transfer.GetFilesForUploadRecursive(info, files);
        }

        private static List<FileInfo> GetFilesForUploadRecursive(this IFileTransferFilter transfer,
            DirectoryInfo folder, List<FileInfo> files)
        {
            List<FileInfo> filesForUploadIterative = transfer.GetFilesForUploadIterative(folder);
            files?.AddRange(filesForUploadIterative);

            foreach (DirectoryInfo folder1 in folder.GetDirectories())
            {
                transfer.GetFilesForUploadRecursive(folder1, files);
            }
            return files;
        }

        internal static List<FileInfo> GetFilesForUploadIterative(this IFileTransferFilter transfer,
            DirectoryInfo folder)
        {
            // Only the files directly in this directory; subdirectories are handled by the
            // recursive form.
            FileInfo[] allFiles = folder.GetFiles();
            return allFiles.Where(item => transfer.IsFileMatching(item.Name)).ToList();
        }

        /// <summary>
        /// Mutates and returns an existing MultipleFilesTransfer when either argument is one,
        /// checking first before second; otherwise wraps both in a new group. E.g. combining a
        /// single transfer A with a group G=[B] adds A to G and returns G, so repeated combines
        /// keep one flat group.
        /// </summary>
        public static IFileTransfer CombineDownloads(IFileTransfer first, IFileTransfer second)
        {
            MultipleFilesTransfer result = null;
            if (first is MultipleFilesTransfer multipleFilesTransfer)
            {
                result = multipleFilesTransfer;
                result.Add(second);
            }
            else
            if (second is MultipleFilesTransfer transfer)
            {
                result = transfer;
                result.Add(first);
            }
            else
            {
                result = new MultipleFilesTransfer();
                result.Add(first);
                result.Add(second);
            }
            return result;
        }
    }
}
