/*
 * Tests file transfers end to end on local folders and streams: a filtered download must not
 * overwrite a file already at the target, and uploads and downloads stopped partway must resume.
 * Each test writes its source into a fresh temp folder and starts the transfer. It then waits on
 * the transfer's events with a timeout and compares the bytes at the target. Before calling
 * Resume, the pause tests wait for the paused job's thread-end event.
 * PauseAfterTheFirstPartAndResume is also called by the Dropbox tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.CloudStorage;
using File = System.IO.File;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.DataExchange.CloudStorage;
using Xunit;

namespace ZenoMobile.Tests
{
	public class DataExchangeTests
	{
		/// <summary>
		/// Each call makes a distinct folder under the temp path, named from a new GUID in its
		/// 32-digit form, so tests never share files.
		/// </summary>
		static string NewFolder()
		{
			var path = Path.Combine(Path.GetTempPath(), "zeno-dx-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		static void RunToEnd(IFileTransfer transfer)
		{
			var done = new ManualResetEventSlim();
			transfer.OnTransferDone += e => done.Set();
			transfer.Start();
			// Fails the test if OnTransferDone is not raised within 10 seconds.
			Assert.True(done.Wait(10000));
		}

		[Fact]
		public void DownloadedLayerFilesNeverOverwriteAFileOfTheSameName()
		{
			string source = NewFolder(), back = NewFolder();
			File.WriteAllText(Path.Combine(source, "roads.shp"), "shp");
			File.WriteAllText(Path.Combine(source, "roads.dbf"), "dbf");
			// A file already at the target under the name the download would use for its .dbf
			// part.
			File.WriteAllText(Path.Combine(back, "roads.dbf"), "older");
			RunToEnd(FileSystemStorageClient.Instance.Download(source, back, new FileEndingTransferFilter(new[] { "shp", "dbf" }, "roads")));
			// a counter goes before the extension
			Assert.Equal("older", File.ReadAllText(Path.Combine(back, "roads.dbf")));
			Assert.Equal("dbf", File.ReadAllText(Path.Combine(back, "roads0.dbf")));
			Assert.Equal("shp", File.ReadAllText(Path.Combine(back, "roads.shp")));
		}

		// A connection that drops once, on its second write.
		class DroppingStream : MemoryStream
		{
			/// <summary>
			/// Counts every Write call; only the second one throws, and it throws before
			/// base.Write, so no byte of that part reaches the buffer.
			/// </summary>
			int writes;
			public override void Write(byte[] buffer, int offset, int count)
			{
				if (++writes == 2)
					throw new IOException("connection lost");
				base.Write(buffer, offset, count);
			}
		}

		[Fact]
		public void UploadPausedByALostConnectionResumesWhereItStopped()
		{
			string source = Path.Combine(NewFolder(), "survey.zip");
			// The pattern repeats every 251 bytes, and 251 does not divide 512000, so a part
			// written twice or skipped shifts the pattern and fails the final comparison.
			var content = Enumerable.Range(0, 1300000).Select(i => (byte)(i % 251)).ToArray();
			File.WriteAllBytes(source, content);
			var target = new DroppingStream();
			var transfer = new UploadFileTransfer(target, new FileInfo(source), "/exports/survey.zip");
			var paused = new ManualResetEventSlim();
			var done = new ManualResetEventSlim();
			transfer.OnTransferPaused += e => paused.Set();
			transfer.OnTransferDone += e => done.Set();

			transfer.Start();
			Assert.True(paused.Wait(10000));
			// The first write went through and the second threw, so the transfer paused with only
			// its first 512000 bytes counted.
			Assert.Equal(512000, transfer.ProcessedBytes);

			// The user resumes later, once the paused job has ended.
			Assert.True(transfer._threadEndedSync.WaitOne(10000));
			transfer.Resume();
			Assert.True(done.Wait(10000));
			// The stream already holds the first part, so the whole array equals content only if
			// Resume continued at byte 512000 and wrote nothing twice.
			Assert.Equal(content, target.ToArray());
		}

		[Fact]
		public void DownloadPausedAndResumedGivesTheWholeFileOnce()
		{
			string source = NewFolder(), back = NewFolder();
			var content = Enumerable.Range(0, 1300000).Select(i => (byte)(i % 251)).ToArray();
			File.WriteAllBytes(Path.Combine(source, "site.zip"), content);
			PauseAfterTheFirstPartAndResume(FileSystemStorageClient.Instance.Download(source, back, new FileNameTransferFilter("site.zip")));
			Assert.Equal(content, File.ReadAllBytes(Path.Combine(back, "site.zip")));
		}

		/// <summary>
		/// Starts the transfer, pauses it after its first part, as the archive header reader does, resumes it once the
		/// paused job has ended, as the user does, and waits until it is done.
		/// </summary>
		internal static void PauseAfterTheFirstPartAndResume(IFileTransfer transfer)
		{
			// The wait needs two pause reports; Signal is guarded by IsSet because a
			// CountdownEvent throws when signalled below zero.
			var paused = new CountdownEvent(2);
			var done = new ManualResetEventSlim();
			IFileTransfer file = null;
			// Pause is requested on each progress report until the first pause report drops the
			// count below 2.
			transfer.OnTransferProgress += e => { if (paused.CurrentCount == 2) transfer.Pause(); };
			// file keeps the transfer named in the latest pause report, whose private end event is
			// awaited below.
			transfer.OnTransferPaused += e => { file = e.FileTransfer; if (!paused.IsSet) paused.Signal(); };
			transfer.OnTransferDone += e => done.Set();

			transfer.Start();
			Assert.True(paused.Wait(10000));
			// Reads the private AutoResetEvent of that transfer by reflection and waits on it, so
			// Resume runs only after the paused job's thread has ended.
			Assert.True(((AutoResetEvent)file.GetType().GetField("_threadEndedSync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(file)).WaitOne(10000));
			transfer.Resume();
			Assert.True(done.Wait(10000));
		}

		[Fact]
		public void UploadPausedByTheUserResumesWhereItStopped()
		{
			string source = Path.Combine(NewFolder(), "survey.zip"), target = Path.Combine(NewFolder(), "survey.zip");
			var content = Enumerable.Range(0, 1300000).Select(i => (byte)(i % 251)).ToArray();
			File.WriteAllBytes(source, content);
			// CreateNew throws if the file exists; the target folder is new, so the file does not
			// exist yet.
			var transfer = new UploadFileTransfer(new FileStream(target, FileMode.CreateNew), new FileInfo(source), target);
			// Private running flag, polled below to see the pause take effect.
			var running = typeof(UploadFileTransfer).GetField("_isRunning", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			System.Threading.Tasks.Task pausing = null;
			var done = new ManualResetEventSlim();
			// the user pauses while the first part is reported
			transfer.OnTransferProgress += e =>
			{
				// Only the first progress report starts a pause; later reports return at once.
				if (pausing != null)
					return;
				pausing = System.Threading.Tasks.Task.Run(transfer.Pause);
				// Pause runs on a pool task while the handler blocks until the running flag
				// clears, or 10 seconds pass, so no further part is written before the pause
				// holds.
				SpinWait.SpinUntil(() => !(bool)running.GetValue(transfer), 10000);
			};
			transfer.OnTransferDone += e => done.Set();

			transfer.Start();
			// Waits until the handler has started the pause task and that task has finished.
			Assert.True(SpinWait.SpinUntil(() => pausing != null && pausing.Wait(0), 20000));
			Assert.Equal(512000, transfer.ProcessedBytes);
			transfer.Resume();
			Assert.True(done.Wait(10000));
			Assert.Equal(content, File.ReadAllBytes(target));
		}
	}
}
