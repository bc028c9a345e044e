// Stand-in for System.ServiceProcess.ServiceController, Windows' service control manager as the
// starter and the client use it (Mono's throws NotImplementedException on Linux). A service is
// the Mono program <name>.exe beside the calling program, hosted by Debian's mono-service: Start
// launches it with the lock file <temp folder>/<name>.lock, in which mono-service writes its pid
// and which it deletes when it ends. The status is read from that lock file, whether its process
// lives and whether it catches SIGTERM yet. Stop marks the lock file, so that every controller
// reads StopPending, and sends SIGTERM, on which mono-service runs the service's OnStop and ends.
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.ServiceProcess
{
	public class ServiceController
	{
		string name;
		string lockFile;
		ServiceControllerStatus status;
		bool read;

		public ServiceController(string name)
		{
			this.name = name;
			lockFile = Path.Combine(Path.GetTempPath(), name + ".lock");
		}

		/// <summary>
		/// The status as read the first time it is asked for, or by the last Refresh.
		/// </summary>
		public ServiceControllerStatus Status
		{
			get
			{
				if (!read)
					Refresh();
				return status;
			}
		}

		public void Refresh()
		{
			int pid;
			status = Read(out pid);
			read = true;
		}

		public void Start()
		{
			int pid;
			if (Read(out pid) != ServiceControllerStatus.Stopped)
				throw new InvalidOperationException("Service " + name + " is already running");
			string exe = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), name + ".exe");
			if (!File.Exists(exe))
				throw new InvalidOperationException("Service " + name + " was not found: " + exe);
			// mono-service does not start while its lock file stands: one whose process is gone is
			// left from a host that did not end cleanly
			File.Delete(lockFile);
			ProcessStartInfo info = new ProcessStartInfo("mono-service", "\"-l:" + lockFile + "\" \"" + exe + "\"");
			info.UseShellExecute = false;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// The script returns once it has sent the host to the background
			Process.Start(info).WaitForExit();
		}

		public void Stop()
		{
			int pid;
			ServiceControllerStatus now = Read(out pid);
			if (now != ServiceControllerStatus.Running)
				throw new InvalidOperationException("Service " + name + " cannot be stopped while " + now);
			File.AppendAllText(lockFile, "\nstop");
			kill(pid, SIGTERM);
		}

		public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
		{
			DateTime end = DateTime.UtcNow + timeout;
			for (Refresh(); status != desiredStatus; Refresh())
			{
				if (DateTime.UtcNow >= end)
					throw new TimeoutException("Service " + name + " did not reach " + desiredStatus + " within " + timeout);
				Thread.Sleep(250);
			}
		}

		/// <summary>
		/// Stopped unless the pid in the lock file is a live mono-service (a zombie has an empty
		/// command line); StopPending once Stop has marked the lock file; StartPending until the
		/// host catches SIGTERM, before which that signal would end it without OnStop.
		/// </summary>
		ServiceControllerStatus Read(out int pid)
		{
			pid = 0;
			try
			{
				string[] lines = File.ReadAllLines(lockFile);
				if (lines.Length == 0 || !int.TryParse(lines[0], out pid) || File.ReadAllText("/proc/" + pid + "/cmdline").IndexOf("mono-service") < 0)
					return ServiceControllerStatus.Stopped;
				if (lines.Length > 1)
					return ServiceControllerStatus.StopPending;
				foreach (string line in File.ReadAllLines("/proc/" + pid + "/status"))
					if (line.StartsWith("SigCgt:") && (Convert.ToUInt64(line.Substring(7).Trim(), 16) & 1UL << SIGTERM - 1) != 0)
						return ServiceControllerStatus.Running;
				return ServiceControllerStatus.StartPending;
			}
			catch (IOException)
			{
				return ServiceControllerStatus.Stopped;
			}
		}

		const int SIGTERM = 15;

		[DllImport("libc", SetLastError = true)]
		static extern int kill(int pid, int sig);
	}
}
