/*
 * Drives the installed Windows service end to end. A stub appliance runs on a thread, and the
 * machine-wide service config is pointed at it on loopback. The starter executable starts the
 * service. The test polls until ConnectionManager reports NeedLicense with the appliance selected,
 * asks FileSharing about two folders, and then stops the service through the starter. Log text
 * written during the run is checked from a saved offset. The finally block closes the appliance,
 * makes sure the service ends up stopped, and puts the config file back as it was.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Renbelix.Core;
using Renbelix.Core.Server;
using Renbelix.Core.Sharing;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Stubs;
using Xunit;

namespace Renbelix.Tests
{
	/// <summary>
	/// Tests in the "Engine" collection do not run in parallel with one another in xUnit.
	/// </summary>
	[Collection("Engine")]
	public class ServiceTests
	{
		/// <summary>
		/// The machine-wide data folder where the service keeps its config and event log.
		/// </summary>
		static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Renbelix");

		[Fact]
		public void StarterStartsTheServiceWhichFindsTheApplianceAndStopsIt()
		{
			Appliance appliance = new Appliance("S0011223344BB", "Attic", 0, TextWriter.Null);
			new Thread(appliance.Run) { IsBackground = true }.Start();
			string file = Path.Combine(Folder, "Renbelix.Service.config");
			// null records that no config existed, so the finally block deletes the file instead
			// of rewriting it.
			string saved = File.Exists(file) ? File.ReadAllText(file) : null;
			Config config = new Config(file);
			config.Set("Discovery.Address", "127.0.0.1");
			// The appliance's Port is read after construction and written into the service config,
			// together with the loopback address.
			config.Set("Discovery.Port", appliance.Port);
			config.Set("ConnectionManager.Selected", "");
			string log = Path.Combine(Folder, "Renbelix.Service.Events.log");
			// The log's length before the start, or 0 if there is no log, so LogSince returns only
			// lines from this run.
			long logged = File.Exists(log) ? new FileInfo(log).Length : 0;

			ServiceController service = new ServiceController("Renbelix.Service");
			try
			{
				Starter("Start");
				service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
				ConnectionManager manager = null;
				// Polls up to 300 × 100 ms = 30 s; GetProcessEntity can throw until the service
				// engine is reachable, so each failure is swallowed and retried.
				for (int i = 0; i < 300 && (manager == null || manager.State != ConnectState.NeedLicense); i++)
				{
					Thread.Sleep(100);
					try { manager = (ConnectionManager)Engine.GetProcessEntity("Renbelix.Service", "ConnectionManager"); }
					catch (Exception) { }
				}
				Assert.Equal(ConnectState.NeedLicense, manager.State);
				Assert.Equal("Attic", manager.Selected.Info.HumanName);
				Assert.Contains(">Started<", LogSince(log, logged));

				// The service's FileSharing tells the client whether a folder can be backed up
				FileSharing sharing = (FileSharing)Engine.GetProcessEntity("Renbelix.Service", "FileSharing");
				// A folder under the user's documents, which the criteria allow; it is deleted
				// once checked.
				string plain = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), SecondProcess.App + ".plain")).FullName;
				Assert.True(sharing.TestMonitor(plain).Success);
				Directory.Delete(plain);
				// The temp folder is refused as DisallowedPath.
				Assert.Equal(BackupReason.DisallowedPath, sharing.TestMonitor(Path.GetTempPath()).Backup.Reason);

				Starter("Stop");
				service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
				Assert.Contains(">Shutdown: Service stopped<", LogSince(log, logged));
			}
			finally
			{
				appliance.Close();
				// Whatever failed, the service does not outlive the test
				service.Refresh();
				// A service that is still starting is first waited on until Running, and only then
				// asked to stop.
				if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
				{
					service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
					service.Stop();
				}
				// Runs on both the success and the failure path, so the config is restored only
				// once the service has stopped.
				service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
				// The machine's service settings are as they were
				if (saved != null)
					File.WriteAllText(file, saved);
				else
					File.Delete(file);
			}
		}

		static string LogSince(string log, long offset)
		{
			// FileShare.ReadWrite lets the log be read while the service still holds it open for
			// writing.
			using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				stream.Seek(offset, SeekOrigin.Begin);
				return new StreamReader(stream).ReadToEnd();
			}
		}

		/// <summary>
		/// The starter beside the tests, as a process of its own, as the client starts it.
		/// </summary>
		static void Starter(string action)
		{
			// The starter executable sits beside the test assembly and runs under mono with Start
			// or Stop as its argument.
			string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ServiceTests).Assembly.CodeBase).LocalPath), "Renbelix.Vista.StarterRT.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + action);
			info.UseShellExecute = false;
			Process starter = Process.Start(info);
			// It must exit within 30 s with code 0.
			Assert.True(starter.WaitForExit(30000));
			Assert.Equal(0, starter.ExitCode);
		}
	}
}
