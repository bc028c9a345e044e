/*
 * Tests the sync layer against real temp folders. It covers SyncState persisting a watched folder
 * and a file's unreported change across a close and reopen, FolderState zeroing its count when it
 * goes idle, and Watch finding a file, reporting it through GetChanges and counting it synched
 * once confirmed.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using Renbelix.Core;
using Renbelix.Core.Sync;
using Renbelix.Protocol;
using Renbelix.Util;
using Xunit;

namespace Renbelix.Tests
{
	[Collection("Engine")]
	public class SyncTests
	{
		/// <summary>
		/// The per-run name from SecondProcess.
		/// </summary>
		static readonly string App = SecondProcess.App;

		static string NewFolder(string name)
		{
			// A unique folder named App.name.guid under the temp folder; SecondProcess's cleanup
			// removes it by the "*App.*" pattern when the tests end.
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), App + "." + name + "." + Guid.NewGuid().ToString("N"))).FullName;
		}

		[Fact]
		public void SyncStateKeepsFoldersAndFilesAcrossACloseAndReopen()
		{
			string folder = NewFolder("state");
			FPath docs = FPath.For(Path.Combine(folder, "Docs"));
			FPath file = docs.ForRelpath("a.txt");
			// The same folder and name "w" are used again on reopen to read back what was saved.
			SyncState state = new SyncState(folder, "w");
			state.WatchFolder(docs);
			WatchedFile watched = state.WatchFile(file);
			watched.UnreportedState = FileChangeType.Add;
			watched.ScheduleReport();
			// SaveIfModified writes the file's state before Dispose.
			watched.SaveIfModified(state);
			state.Dispose();

			state = new SyncState(folder, "w");
			Assert.NotNull(state.LookupFolder(docs));
			Assert.Equal(FileChangeType.Add, state.LookupFile(file).UnreportedState);
			// The one file with an unreported Add counts as unsynched after the reopen.
			Assert.Equal(1, state.UnsynchCount);
			state.Dispose();
		}

		[Fact]
		public void AFolderStateWithUnsyncedItemsGoesIdleWithACountOfZero()
		{
			string folder = NewFolder("idle");
			FolderState state = FolderState.GetFolderState(FPath.For(Path.Combine(folder, "Docs")), folder);
			state.UnsynchCount = 3;
			// Setting Idle drops the count from 3 to 0.
			state.Idle = true;
			Assert.True(state.Idle);
			Assert.Equal(0, state.UnsynchCount);
			state.Dispose();
		}

		[Fact]
		public void WatchReportsAFileItFindsUntilTheServerConfirmsIt()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder("data"));
			// An engine is constructed, but not started, for the duration of the test and
			// destroyed in finally.
			new Engine(new Instance(App, InstanceType.User), new Type[0]);
			try
			{
				string docs = NewFolder("docs");
				FPath file = FPath.For(Path.Combine(docs, "a.txt"));
				File.WriteAllText(file.FullPath, "a");
				Watch watch = new Watch(FPath.For(docs));
				// CheckFolder scans the folder, and ProcessEvents(10) handles the events it found.
				watch.CheckFolder();
				watch.ProcessEvents(10);

				// the SyncState's query thread hands the change on after a few seconds
				ArrayList changes = new ArrayList();
				// Polls up to 100 times, sleeping 100 ms after each empty result.
				for (int i = 0; i < 100 && changes.Count == 0; i++, Thread.Sleep(100))
					changes = watch.GetChanges(10, "sub");
				Hashtable change = (Hashtable)Assert.Single(changes);
				// The id is the path relative to the watched folder with a leading slash;
				// changeType is the enum as an int, and subscriptionId echoes the argument passed
				// in.
				Assert.Equal("/a.txt", change["id"]);
				Assert.Equal((int)FileChangeType.Add, change["changeType"]);
				Assert.Equal("sub", change["subscriptionId"]);
				// A file is not synched while its change is only reported.
				Assert.False(watch.IsSynched(file));

				// Confirming the Add marks the file synched and brings the count to 0.
				watch.ConfirmFile(file, FileChangeType.Add);
				Assert.True(watch.IsSynched(file));
				Assert.Equal(0, watch.UnsynchCount);
				watch.Dispose();
			}
			finally
			{
				Engine.DestroyEngine();
			}
		}
	}
}
