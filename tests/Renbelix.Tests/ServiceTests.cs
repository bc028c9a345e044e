using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using Xunit;

namespace Renbelix.Tests
{
	public class ServiceTests
	{
		[Fact]
		public void StarterStartsAndStopsTheService()
		{
			ServiceController service = new ServiceController("Renbelix.Service");
			try
			{
				Starter("Start");
				service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
				Starter("Stop");
				service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
			}
			finally
			{
				// Whatever failed, the service does not outlive the test
				service.Refresh();
				if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
				{
					service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
					service.Stop();
				}
				service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
			}
		}

		/// <summary>
		/// The starter beside the tests, as a process of its own, as the client starts it.
		/// </summary>
		static void Starter(string action)
		{
			string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ServiceTests).Assembly.CodeBase).LocalPath), "Renbelix.Vista.StarterRT.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + action);
			info.UseShellExecute = false;
			Process starter = Process.Start(info);
			Assert.True(starter.WaitForExit(30000));
			Assert.Equal(0, starter.ExitCode);
		}
	}
}
