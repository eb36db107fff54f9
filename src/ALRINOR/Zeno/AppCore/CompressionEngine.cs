/*
 * Builds zip archives from files and directory trees and extracts them again, reporting progress
 * and checking for cancellation through an IProgressTransaction. Compression first totals the
 * input sizes against MemoryManager's available space. It can then store a header object,
 * serialized with BinaryFormatter, as a root entry named HEADER_NAME, and walks each
 * CompressionDirectory recursively, streaming files through AddToZip. Extraction of a seekable
 * stream makes a size-check pass, rewinds, then calls ReadFromZip once per entry while recording
 * created paths in m_decompressedInfos so a cancellation can delete them. m_totalBytes and
 * m_processedBytes are instance fields that every operation writes, so operations on one engine
 * share them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using log4net;
using Java.Util.Zip;
using Debug = System.Diagnostics.Debug;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.AppCore
{
    public class CompressionEngine
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Chunk size in bytes for copying data into entries when compressing and out of them when
        /// extracting.
        /// </summary>
        private const int BUFFER_SIZE = 4000;
        /// <summary>
        /// Entry name for the serialized header. Compression writes it at the archive root,
        /// ReadHeader matches it exactly, and ReadFromZip skips any entry whose name ends with it,
        /// ignoring case.
        /// </summary>
        private const string HEADER_NAME = "arc.zmsys";

        /// <summary>
        /// Receives progress percentages, the current entry name and cancellation checks. Most
        /// methods call it without a null check, so the parameterless constructor supplies a
        /// ProgressCancellationToken.
        /// </summary>
        private IProgressTransaction m_progressTransaction;
        /// <summary>
        /// Divisor for progress: the total input bytes when compressing, or the compressed stream
        /// length (-1 if unavailable) when extracting.
        /// </summary>
        private long m_totalBytes = 0;
        private long m_processedBytes = 0;

        /// <summary>
        /// Setting this reports processed/total as a percentage, so 2000 of 8000 bytes reports 25.
        /// The division is done in float, so it doesn't truncate to whole numbers.
        /// </summary>
        private long ProcessedBytes
        {
            get { return m_processedBytes; }
            set
            {
                m_processedBytes = value;
                if (m_progressTransaction != null)
                {
                    m_progressTransaction.Report((float)m_processedBytes/m_totalBytes*100);
                }
            }
        }

        /// <summary>
        /// Paths created by the current extraction, used to delete them if it is canceled; it is
        /// replaced at the start of each stream extraction.
        /// </summary>
        private List<string> m_decompressedInfos;

        /// <summary>
        /// One zip folder prefix and the file system paths, files or directories, placed under it.
        /// </summary>
        public class CompressionDirectory
        {
            private string m_zipDirectory;
            private string[] m_files;

            /// <summary>
            /// Normalizes the prefix to have no leading slash and a trailing slash unless it is
            /// empty: "/docs" becomes "docs/", "docs/" stays as it is, and "" stays "" so entries
            /// land at the archive root.
            /// </summary>
            public string ZipDirectory
            {
                get { return m_zipDirectory; }
                set
                {
                    m_zipDirectory = value;
                    if (m_zipDirectory.StartsWith("/"))
                        m_zipDirectory = m_zipDirectory.Remove(0, 1);
                    if (m_zipDirectory.Length>0 && !m_zipDirectory.EndsWith("/"))
                        m_zipDirectory += "/";
                }
            }

            public string[] Files
            {
                get { return m_files; }
                // Duplicate paths are dropped so the same file isn't written twice under one
                // prefix.
                set { m_files = value.Distinct().ToArray(); }
            }

            public CompressionDirectory(string zipDirectory, string[] files)
            {
                ZipDirectory = zipDirectory;
                Files = files;
            }

            /// <summary>
            /// Takes the directory's immediate files and subdirectories as full paths;
            /// AddFilesToArchive expands the subdirectories later.
            /// </summary>
            public CompressionDirectory(string zipDirectory, string directory)
            {
                ZipDirectory = zipDirectory;
                Files = Directory.GetFileSystemEntries(directory);
            }
        }

        public CompressionEngine() : this(new ProgressCancellationToken())
        {
        }

        public CompressionEngine(IProgressTransaction token)
        {
            m_progressTransaction = token;
        }

        /// <summary>
        /// Writes all given groups into one zip at sOutFile. It throws
        /// FileOperationOutOfMemoryException before creating anything when the space available at
        /// the output isn't larger than the summed input size. On cancellation the partial archive
        /// is deleted and the method returns normally instead of throwing.
        /// </summary>
        public void CompressFiles(IEnumerable<CompressionDirectory> inFiles, string sOutFile, string subFolder = null, object header = null)
        {
            try
            {
                var availableMemory = MemoryManager.Instance.AvailableMemory(sOutFile);
                // Sums the sizes of plain files and, for directory paths, of every file beneath
                // them recursively.
                m_totalBytes = inFiles.SelectMany(item => item.Files).Sum(item => Directory.Exists(item) ? Directory.GetFiles(item, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : new FileInfo(item).Length);
               
                if (availableMemory <= m_totalBytes)
                {
                    throw new FileOperationOutOfMemoryException();
                }

                // Appends ".zip" unless the name already ends with "zip" in any case, so "backup"
                // becomes "backup.zip".
                sOutFile += !sOutFile.EndsWith("zip", StringComparison.OrdinalIgnoreCase) ? ".zip" : "";

                var directory = Path.GetDirectoryName(sOutFile);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                var added = new List<CompressionDirectory>();
                // Merges groups that share a prefix. Two groups with "img/" become one whose Files
                // joins both lists, deduplicated again by the Files setter, so the folder entry is
                // written once.
                foreach (var onDirectory in inFiles.GroupBy(item => item.ZipDirectory))
                {
                    var items = onDirectory.ToList();
                    if (items.Any())
                    {
                        added.Add(new CompressionDirectory(items[0].ZipDirectory, items.SelectMany(item => item.Files).ToArray()));
                    }
                }

                m_progressTransaction.ThrowIfCancellationRequested();

                using (var file = new FileStream(sOutFile, FileMode.Create))
                using (ZipOutputStream zipOutput = new ZipOutputStream(file))
                try
                {
                    // The header is written before any file entry, so ReadHeader meets it without
                    // scanning past the other entries.
                    if (header != null)
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f =
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        System.IO.MemoryStream str = new System.IO.MemoryStream();
                        f.Serialize(str, header);
                        str.Position = 0;
                        AddToZip(HEADER_NAME, "", str, zipOutput);
                    }
                    foreach (CompressionDirectory inFile in added)
                    {
                        m_progressTransaction.ThrowIfCancellationRequested();

                        AddFilesToArchive(zipOutput, inFile);
                    }
                }
                finally
                {
                    // Closing finishes the zip structure before the using blocks dispose the
                    // streams.
                    zipOutput.Close();
                }
            }
            catch (TransactionCanceledException ex)
            {
                // The using blocks have already released the file by the time control reaches
                // here, so the partial archive can be deleted.
                log.Debug(ex.Message, ex);
                if (File.Exists(sOutFile))
                    File.Delete(sOutFile);
            }
        }

        /// <summary>
        /// Puts every path at the archive root; any directory among them is added as a folder named
        /// after that directory.
        /// </summary>
        public void CompressFiles(string[] inFiles, string sOutFile, object header = null)
        {
            var directories = new[] {new CompressionDirectory("", inFiles)};
            CompressFiles(directories, sOutFile, header: header);
        }

        /// <summary>
        /// Archives the contents of sInDir rather than the folder itself: top-level files go to the
        /// root and each subdirectory becomes a folder entry. Unlike CompressFiles, it doesn't
        /// catch cancellation, so TransactionCanceledException reaches the caller and the partial
        /// file stays on disk.
        /// </summary>
        public void CompressDirectory(string sInDir, string sOutFile, object header = null)
        {
            var directory = Path.GetDirectoryName(sOutFile);
            if (directory != null && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var availableMemory = MemoryManager.Instance.AvailableMemory(sOutFile);
            m_totalBytes = Directory.GetFiles(sInDir, "*", SearchOption.AllDirectories).Sum(item => new FileInfo(item).Length);
            if (availableMemory <= m_totalBytes)
            {
                throw new FileOperationOutOfMemoryException();
            }

            sOutFile += !sOutFile.EndsWith("zip", StringComparison.OrdinalIgnoreCase) ? ".zip" : "";

            using (var file = new FileStream(sOutFile, FileMode.Create))
            using (ZipOutputStream zipOutput = new ZipOutputStream(file))
            {
                if (header != null)
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    System.IO.MemoryStream str = new System.IO.MemoryStream();
                    f.Serialize(str, header);
                    str.Position = 0;
                    AddToZip(HEADER_NAME, "", str, zipOutput);
                }
                AddFilesToArchive(zipOutput, new CompressionDirectory("", sInDir));
                zipOutput.Close();
            }
        }

        /// <summary>
        /// Writes a folder entry for a non-empty prefix, then each file under it, recursing into
        /// directories with a longer prefix.
        /// </summary>
        private void AddFilesToArchive(ZipOutputStream stream, CompressionDirectory compressionDirectory)
        {
            
            if (!string.IsNullOrEmpty(compressionDirectory.ZipDirectory))
            {
                ZipEntry directoryEntry = new ZipEntry(compressionDirectory.ZipDirectory);
                stream.PutNextEntry(directoryEntry);
            }
            foreach (var file in compressionDirectory.Files)
            {
                m_progressTransaction.ThrowIfCancellationRequested();

                if (Directory.Exists(file))
                {
                    // With prefix "data/" and directory "/tmp/x/img", subFolder is "/tmp/x/img/".
                    // GetDirectoryName gives "/tmp/x/img" and GetFileName gives "img", so the
                    // contents go under "data/img/", with the setter adding the slash.
                    var subFolder = file.EndsWith("/") ? file : file + "/";

                    AddFilesToArchive(stream, new CompressionDirectory(compressionDirectory.ZipDirectory + Path.GetFileName(Path.GetDirectoryName(subFolder)), file));
                }
                else
                {
                    AddToZip(file, compressionDirectory.ZipDirectory, stream);
                }
            }

            if (!string.IsNullOrEmpty(compressionDirectory.ZipDirectory))
            {
                stream.CloseEntry();
            }
        }

        /// <summary>
        /// Entries use only the file name, so a file's location on disk is not kept in the archive;
        /// only the group prefix is.
        /// </summary>
        private void AddToZip(string fileName, string zipFolder, ZipOutputStream stream)
        {
            using (var dataBytes = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                AddToZip(Path.GetFileName(fileName), zipFolder, dataBytes, stream);
            }
        }

        /// <summary>
        /// Copies the stream into one new entry in BUFFER_SIZE chunks, checking for cancellation
        /// before writing each chunk and adding its length to ProcessedBytes. The source stream is
        /// closed when the copy ends.
        /// </summary>
        private void AddToZip(string dataName, string zipFolder, Stream dataBytes, ZipOutputStream stream)
        {
            ZipEntry entry = new ZipEntry(zipFolder + dataName);
            stream.PutNextEntry(entry);
            byte[] buffer = new byte[BUFFER_SIZE];
            int len;
            while ((len = dataBytes.Read(buffer, 0, buffer.Length)) > 0)
            {
                m_progressTransaction.ThrowIfCancellationRequested();

                if (m_progressTransaction != null)
                {
                    m_progressTransaction.Description = dataName;
                }
                stream.Write(buffer, 0, len);
                ProcessedBytes += len;
            }
            stream.CloseEntry();
            dataBytes.Close();
        }

        /// <summary>
        /// Extracts every entry into sDir. With a seekable stream it first reads all entries to sum
        /// their uncompressed sizes and compares the sum with free space, then rewinds and
        /// extracts. On cancellation, the files and target directory recorded during this call are
        /// deleted and the method returns; other exceptions are logged and rethrown. The given
        /// stream is closed in the finally block.
        /// </summary>
        public void DecompressToDirectory(Stream stmCompressedFile, string sDir, bool bOverwrite = false)
        {
            ZipInputStream archiveStream = null;
            m_decompressedInfos = new List<string>();
            try
            {
                if (stmCompressedFile.CanSeek)
                {
                    try
                    {
                        m_totalBytes = stmCompressedFile.Length;
                    }
                    catch (Exception)
                    {
                        // -1 marks an unknown length; progress reports then use it as the divisor.
                        m_totalBytes = -1;
                    }
                    var availableMemory = MemoryManager.Instance.AvailableMemory(sDir);
                    double requiredMemory = 0;
                    //status comperssion does not supported by android, so we use uncompressed size for check
                    archiveStream = new ZipInputStream(stmCompressedFile);
                    ZipEntry zipEntry = null;
                    while ((zipEntry = archiveStream.NextEntry) != null)
                    {
                        // Size is the uncompressed size. The zip library returns -1 when it is
                        // unknown, which can pull the sum down to zero or below.
                        requiredMemory += zipEntry.Size;
                    }

                    // When no sizes were known, the estimate falls back to 1.2 times the
                    // compressed length, so a 10,000,000-byte archive requires 12,000,000 bytes.
                    if (requiredMemory <= 0)
                    {
                        try
                        {
                            requiredMemory = stmCompressedFile.Length*1.2; //approximatly
                        }
                        catch (Exception)
                        {
                            log.Debug("stream does not has a length");
                        }
                    }

                    if (availableMemory <= requiredMemory)
                    {
                        throw new FileOperationOutOfMemoryException();
                    }
                    // The size pass consumed the stream; rewinding lets the second ZipInputStream
                    // start again at the first entry.
                    stmCompressedFile.Position = 0;
                }
                using (ZipInputStream zipStream = new ZipInputStream(stmCompressedFile))
                {
                    m_progressTransaction.ThrowIfCancellationRequested();
                    try
                    {
                        // ReadFromZip handles one entry per call and returns false once no entries
                        // remain.
                        while ((ReadFromZip(sDir, zipStream, bOverwrite)))
                        {
                            m_progressTransaction.ThrowIfCancellationRequested();
                            // Progress is the number of compressed bytes consumed relative to the
                            // stream length, so it tracks the position in the archive rather than
                            // the bytes written.
                            ProcessedBytes = stmCompressedFile.CanSeek ? stmCompressedFile.Position : -1;
                        }
                    }
                    finally
                    {
                        zipStream.Close();
                    }
                }
            }
            catch (TransactionCanceledException)
            {
                // Only paths recorded by ReadFromZip are removed: the files it created and the
                // target directory if this call made it. Deleting that directory recursively also
                // takes any subdirectories created inside it.
                foreach (var onCreated in m_decompressedInfos)
                {
                    if (File.Exists(onCreated))
                    {
                        File.Delete(onCreated);
                        log.Debug("removing file:" + onCreated);
                    }
                    if (Directory.Exists(onCreated))
                    {
                        Directory.Delete(onCreated, true);
                        log.Debug("removing directory:" + onCreated);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw;
            }
            finally
            {
                if (archiveStream != null)
                {
                    archiveStream.Close();
                }
                stmCompressedFile.Close();
            }
        }

        /// <summary>
        /// Opens the file with no sharing while it is extracted. It reports 100 percent after the
        /// stream overload returns, including when that overload returned after a cancellation.
        /// </summary>
        public void DecompressToDirectory(string sCompressedFile, string sDir, bool bOverwrite = false)
        {
            Debug.WriteLine("Start: uncompress archive");
            using (FileStream inFile = new FileStream(sCompressedFile, FileMode.Open, FileAccess.Read, FileShare.None))
                DecompressToDirectory(inFile, sDir, bOverwrite);
            m_progressTransaction.Report(100);
            Debug.WriteLine("stop: uncompress archive");
        }

        /// <summary>
        /// Returns null when the file doesn't exist.
        /// </summary>
        public static T ReadHeader<T>(string sCompressedFile) where T : class
        {
            if (File.Exists(sCompressedFile))
            {
                using (FileStream inFile = new FileStream(sCompressedFile, FileMode.Open, FileAccess.Read))
                    return ReadHeader<T>(inFile);
            }
            return null;
        }

        /// <summary>
        /// Returns the deserialized header, or null in three cases: no entry is named exactly
        /// HEADER_NAME, the entry holds another type (through as), or reading fails. Errors are
        /// logged, not thrown.
        /// </summary>
        public static T ReadHeader<T>(Stream inFile) where T : class
        {
            ZipInputStream s = null;
            // The wrapper turns repeated end-of-stream reads into an oversized byte count; this
            // case is the one handled by the ArrayIndexOutOfBoundsException catch below, which
            // logs a forced abort.
            s = new ZipInputStream(new ZipInputHackWrapperStream(inFile));
            try
            {
                ZipEntry theEntry = null;
                while ((theEntry = s.NextEntry) != null)
                {
                    if (theEntry.Name == HEADER_NAME)
                    {
                        // Only the header's own type may be built from the archive; the values it holds are
                        // primitives, which the formatter reads without binding a type.
                        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new AllowedTypesBinder(typeof(T)) };
                        var stream = new MemoryStream();
                        int bufferSize;
                        var buffer = new byte[1024];
                        while ((bufferSize = s.Read(buffer)) > 0)
                        {
                            stream.Write(buffer, 0, bufferSize);
                        }
                        // Rewinds the buffered copy so deserialization starts at its first byte.
                        stream.Position = 0;
                        return formatter.Deserialize(stream) as T;
                    }
                }
            }
            catch (Java.Lang.ArrayIndexOutOfBoundsException)
            {
                log.Debug("forced reading abort");
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            finally
            {
                try
                {
                    log.Debug("closing zip stream");
                    // Closing goes through the wrapper, whose Close does nothing, so the caller's
                    // stream stays open; the path overload closes its own stream.
                    s.Close();
                }
                catch (Exception ex1)
                {
                    log.Debug(ex1.Message, ex1);
                }
            }
            return null;
        }

        /// <summary>
        /// Handles one entry and returns true, or returns false at the end of the archive. Entry
        /// names are appended to targetDir, so "a/b.txt" with target "/out" is written to
        /// "/out/a/b.txt".
        /// </summary>
        private bool ReadFromZip(string targetDir, ZipInputStream archiveStream, bool bOverwrite)
        {
            if (!targetDir.EndsWith("/"))
                targetDir += "/";

            ZipEntry theEntry = archiveStream.NextEntry;
            if (theEntry != null)
            {
                // Header entries are read past but not written to disk.
                if (!theEntry.Name.EndsWith(HEADER_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    if (theEntry.IsDirectory)
                    {
                        // Directory entries are created but not recorded for deletion on
                        // cancellation.
                        Directory.CreateDirectory(targetDir + theEntry.Name);
                    }
                    else
                    {
                        if (!Directory.Exists(targetDir))
                        {
                            Directory.CreateDirectory(targetDir);
                            // The target is recorded only when this call created it, so a target
                            // directory that already existed is never deleted on cancellation.
                            m_decompressedInfos.Add(targetDir);
                        }

                        var pathToCreate = targetDir + theEntry.Name;
                        // Without bOverwrite an existing file is left as it is and not recorded,
                        // so cancellation won't delete it.
                        if (bOverwrite || !File.Exists(pathToCreate))
                        {
                            int size;
                            byte[] data = new byte[BUFFER_SIZE];

                            var createDirectory = Path.GetDirectoryName(pathToCreate);
                            if (!Directory.Exists(createDirectory))
                            {
                                Directory.CreateDirectory(createDirectory);
                            }
                            using (FileStream out_file = new FileStream(pathToCreate, FileMode.Create))
                            {
                                var currentStart = DateTime.Now;
                                log.Debug("file to decompress:" + theEntry.Name);
                                while ((size =  archiveStream.Read(data))>0)
                                {
                                    out_file.Write(data, 0, size);
                                }

                                // Logs the elapsed time as a TimeSpan.
                                log.Debug("seconds decompress:" + (DateTime.Now - currentStart));
                            }
                            m_decompressedInfos.Add(pathToCreate);
                        }
                    }
                }
                // Runs for every entry, skipped or written, before the next NextEntry call.
                archiveStream.CloseEntry();
                return true;
            }
            return false;
        }
        /// <summary>
        /// A read-only, forward-only stream that ReadHeader uses so its entry scan ends once the
        /// input is used up.
        /// </summary>
        private class ZipInputHackWrapperStream: Stream
        {
            private Stream m_inner;
            /// <summary>
            /// Starts at -1 so the first zero-byte read isn't taken as a repeat.
            /// </summary>
            private int m_lastRead=-1;

            public ZipInputHackWrapperStream(Stream stream)
            {
                m_inner = stream;
            }

            public override void Flush()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Passes reads through to the inner stream. When two reads in a row return 0, the
            /// inner stream is at its end and count is positive, it returns Int32.MaxValue instead
            /// of 0. The check reads the inner stream's Position and Length.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                var result = m_inner.Read(buffer, offset, count);
                
                if (result == 0 && m_lastRead == 0)
                {
                    if (m_inner.Position == m_inner.Length && count > 0)
                    {
                        //forced error until iterating over steam has not arrived to the end of the file
                        return Int32.MaxValue;
                    }
                }
                m_lastRead = result;
                return m_lastRead;
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotImplementedException();
            }

            public override void SetLength(long value)
            {
                throw new NotImplementedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotImplementedException();
            }

            public override bool CanRead
            {
                get { return true; }
            }

            public override bool CanSeek
            {
                get { return false; }
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override long Length
            {
                get { throw new NotImplementedException();}
            }

            /// <summary>
            /// Does nothing, so closing the wrapper leaves the inner stream open.
            /// </summary>
            public override void Close()
            {
            }

            /// <summary>
            /// Keeps whatever value is assigned and doesn't follow the inner stream's position.
            /// </summary>
            public override long Position { get; set; }
        }
    }
}
