using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading.Tasks;
using Xunit;

namespace Renbelix.Tests
{
	/// <summary>
	/// The client as its users run it, in processes of their own (SecondProcess "main" and
	/// "watcher"), with a data folder and a registry of the test's own. The client's names are
	/// fixed, so no other client may run meanwhile.
	/// </summary>
	[Collection("Engine")]
	public class ClientTests
	{
		public ClientTests()
		{
			string folder = Path.Combine(Path.GetTempPath(), SecondProcess.App + "." + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
		}

		static string Line(Process copy)
		{
			Task<string> line = copy.StandardOutput.ReadLineAsync();
			Assert.True(line.Wait(60000));
			return line.Result;
		}

		[Fact]
		public void AClientStartedHiddenShowsWhenASecondCopyForwardsToItAndExits()
		{
			Process first = SecondProcess.Start("main", "-hide");
			try
			{
				Assert.Equal("visible False, trees 1", Line(first));
				Process second = SecondProcess.Start("main");
				Assert.Equal("exited", Line(second));
				Assert.True(second.WaitForExit(30000));
				first.StandardInput.WriteLine();
				Assert.Equal("visible True", Line(first));
				Assert.Equal("exited", Line(first));
			}
			finally
			{
				if (!first.WaitForExit(30000))
					first.Kill();
				// Where the client takes the system for one before Vista, its watcher starts the service
				ServiceController service = new ServiceController("Renbelix.Service");
				if (service.Status != ServiceControllerStatus.Stopped)
					service.Stop();
			}
		}

		[Fact]
		public void TheServiceNodeRestartsTheServiceThroughTheStarterAndStopsItAndTheTreeFollows()
		{
			Process watcher = SecondProcess.Start("watcher");
			Assert.Equal("ServiceRunning True", Line(watcher));
			Assert.Equal("NoService True", Line(watcher));
			watcher.WaitForExit();
			Assert.Equal(ServiceControllerStatus.Stopped, new ServiceController("Renbelix.Service").Status);
		}
	}
}
