/*
 * Tests the sharing layer without the service. It covers the backup criteria on real folders,
 * FileMover's activity reports for queued operations, and FileOp uploads and downloads against a
 * local HttpListener.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Core.Notification;
using Renbelix.Core.Sharing;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Protocol;
using Renbelix.Util;
using Xunit;

namespace Renbelix.Tests
{
	[Collection("Engine")]
	public class SharingTests
	{
		/// <summary>
		/// Checks one path directly against the backup criteria, the same rules the running service
		/// applies.
		/// </summary>
		static BackupStanding Check(string path)
		{
			return FileTest.CheckAllowedBackup(new FileSystemItem(path), null, null);
		}

		/// <summary>
		/// The rules FileSharing.TestMonitor applies first (ServiceTests asks the running service)
		/// </summary>
		[Fact]
		public void BackupCriteriaRefuseTempNamedHiddenAndMissingFolders()
		{
			// Not under the temp folder, which the criteria rule out
			string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), SecondProcess.App + ".criteria");
			try
			{
				// Refused because of its name, "Temp", even though it is not under the temp
				// folder.
				Assert.Equal(BackupReason.DisallowedDirectoryName, Check(Directory.CreateDirectory(Path.Combine(root, "Temp")).FullName).Reason);
				// The hidden case is identified by its resource name rather than by a
				// BackupReason.
				Assert.Equal("BackupCriteria.HiddenType", Check(Directory.CreateDirectory(Path.Combine(root, ".hidden")).FullName).ResourceName);
				// "gone" is never created, so it fails as missing.
				Assert.Equal(BackupReason.DoesNotExist, Check(Path.Combine(root, "gone")).Reason);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		/// <summary>
		/// What FileSharing sends the appliance as the client's activity
		/// </summary>
		[Fact]
		public void FileMoverReportsTheQueuedOperationsWhenTheyChange()
		{
			// The engine gets a data folder of its own, set before it is constructed.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), SecondProcess.App + ".mover")).FullName);
			Engine engine = new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[] {
				typeof(ActivityMonitor), typeof(Alerts), typeof(ProblemFiles), typeof(FileMover) });
			try
			{
				FileMover mover = (FileMover)engine.GetLocalEntity("FileMover");
				// Synchronized because the handler adds to the list from whatever thread raises
				// the event.
				ArrayList sent = ArrayList.Synchronized(new ArrayList());
				// Each report is recorded as uploads/downloads/tasks.
				mover.ClientActivityChange += delegate(ClientActivityInfo info) { sent.Add(info.Uploads + "/" + info.Downloads + "/" + info.Tasks); };
				// With the mover suspended, the operations queued next stay queued and their
				// counts stay visible.
				mover.Flush();	// suspended, so the operations stay queued
				// QueueFileOp is private, so it is called through reflection.
				MethodInfo queue = typeof(FileMover).GetMethod("QueueFileOp", BindingFlags.NonPublic | BindingFlags.Instance);
				// One upload and one delete are queued, which is expected to report "1/0/1": one
				// upload, no downloads and one task.
				queue.Invoke(mover, new object[] { FileOp.Upload("/nowhere/a", "http://127.0.0.1:1/", "sub") });
				queue.Invoke(mover, new object[] { FileOp.Delete("/nowhere/b", "sub", 0, null) });

				// Polls for up to 50 × 100 ms = 5 s.
				for (int i = 0; i < 50 && !sent.Contains("1/0/1"); i++)
					Thread.Sleep(100);
				Assert.True(sent.Contains("1/0/1"), String.Join(" ", sent.ToArray()));
				// After the expected report arrives, 1.5 s with no change in the queue must add no
				// further reports.
				int count = sent.Count;
				Thread.Sleep(1500);
				Assert.Equal(count, sent.Count);
			}
			finally
			{
				engine.Shutdown("test over");
				Engine.DestroyEngine();
			}
		}

		[Fact]
		public void FileOpUploadsAndDownloadsTheBytesOverHttp()
		{
			string url;
			// A listener on a free loopback port; url ends with "/".
			HttpListener listener = SecondProcess.Listen(out url);

			byte[] bytes = new byte[300000];
			// Seeding Random with 1 gives the same 300000 bytes on each run.
			new Random(1).NextBytes(bytes);
			MemoryStream received = new MemoryStream();
			// The server thread answers exactly three requests in order: it stores the upload
			// body, sends the bytes back for the download, and answers 404 to the last. The
			// FileOps below must run in that order.
			Thread server = new Thread(delegate()
			{
				HttpListenerContext up = listener.GetContext();
				up.Request.InputStream.CopyTo(received);
				up.Response.Close();
				HttpListenerContext down = listener.GetContext();
				down.Response.OutputStream.Write(bytes, 0, bytes.Length);
				down.Response.Close();
				HttpListenerContext missing = listener.GetContext();
				missing.Response.StatusCode = 404;
				missing.Response.Close();
			});
			server.Start();

			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), SecondProcess.App + ".fileop")).FullName;
			string local = Path.Combine(folder, "up.bin"), copy = Path.Combine(folder, "down.bin");
			File.WriteAllBytes(local, bytes);
			FileOp upload = FileOp.Upload(local, url + "liaison/1", "sub");
			upload.Run(new MoverStats());
			Assert.Equal(FileOp.State.Uploaded, upload.CurrentState);
			Assert.Equal(bytes, received.ToArray());

			Hashtable attributes = new Hashtable();
			// 1000000000 seconds after the Unix epoch is 2001-09-09 01:46:40 UTC, which is the
			// last-write time asserted after the download.
			attributes["lastAccessTime"] = 1000000000;
			FileOp download = FileOp.Download(copy, url + "liaison/2", attributes, "sub");
			bool succeeded = false;
			download.SuccessEvent += delegate { succeeded = true; };
			download.Run(new MoverStats());
			// A finished download ends in Added and raises SuccessEvent.
			Assert.Equal(FileOp.State.Added, download.CurrentState);
			Assert.True(succeeded);
			Assert.Equal(bytes, File.ReadAllBytes(copy));
			Assert.Equal(new DateTime(2001, 9, 9, 1, 46, 40), File.GetLastWriteTimeUtc(copy));

			// a failed download leaves the local file as it was
			FileOp failed = FileOp.Download(copy, url + "liaison/3", null, "sub");
			bool network = false;
			failed.NetworkError += delegate(FileOp op, Exception ex, bool isNetwork) { network = isNetwork; };
			failed.Run(new MoverStats());
			Assert.Equal(FileOp.State.Failed, failed.CurrentState);
			// The 404 reaches NetworkError with isNetwork true.
			Assert.True(network);
			Assert.Equal(bytes, File.ReadAllBytes(copy));
			// Only up.bin and down.bin remain, so the failed download left no file of its own in
			// the folder.
			Assert.Equal(2, Directory.GetFiles(folder).Length);

			// Joined only after all three requests have been served, then the listener stops.
			server.Join();
			listener.Stop();
		}
	}
}
