using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using Renbelix.Core.Notification;
using Renbelix.Protocol;

namespace Renbelix.Tests
{
	/// <summary>
	/// A second copy of a program beside the one a test runs: this assembly started again by mono.
	/// </summary>
	public static class SecondProcess
	{
		/// <summary>
		/// The name of the program a test runs, one per test run.
		/// </summary>
		public static readonly string App = "Renbelix.Tests." + Process.GetCurrentProcess().Id;

		static SecondProcess()
		{
			// The run's pipes, lock files and data folders in the temp folder go when the tests end
			AppDomain.CurrentDomain.DomainUnload += delegate
			{
				foreach (string pattern in new string[] { "*" + App, "*" + App + ".*" })
					foreach (string entry in Directory.GetFileSystemEntries(Path.GetTempPath(), pattern))
						if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
			};
		}

		public static Process Start(params string[] args)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + new Uri(typeof(SecondProcess).Assembly.CodeBase).LocalPath + "\" " + string.Join(" ", args));
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			return Process.Start(info);
		}

		public static int Main(string[] args)
		{
			if (args[0] == "instance")
			{
				// A client copy: what it sees of the app's locks, and whether it can take over
				Console.WriteLine(Instance.IsAppRunning(args[1]));
				Instance instance = new Instance(args[1], InstanceType.User);
				Console.WriteLine(instance.State);
				if (instance.State == InstanceState.UserPrimary)
					Console.WriteLine(instance.BecomeAppPrimary(20));
				Console.ReadLine();
			}
			else
			{
				// A client engine reaching the engine of app args[1]: it posts an alert there and
				// hears of it through EventClient and through a callback of its own
				Engine engine = new Engine(new Instance(args[1] + ".Client", InstanceType.User), new Type[0]);
				engine.Startup();
				Alerts alerts = (Alerts)Engine.GetProcessEntity(args[1], "Alerts");
				EventClient events = new EventClient((EventServer)Engine.GetProcessEntity(args[1], "EventServer"));
				Listener polled = new Listener(), called = new Listener();
				events.Register(alerts, "NewAlertInfo", new RemoteEventHandler(polled.OnEvent));
				alerts.NewAlertInfo += new RemoteEventHandler(called.OnEvent);
				alerts.PostAlert(new AlertInfo("posted", AlertType.Assert, "by client"));
				Console.WriteLine(polled.Wait() + " " + called.Wait());
				alerts.NewAlertInfo -= new RemoteEventHandler(called.OnEvent);
				events.Dispose();
				engine.Shutdown("done");
			}
			return 0;
		}

		class Listener : MarshalByRefObject
		{
			ManualResetEvent heard = new ManualResetEvent(false);
			string id;

			public void OnEvent(RemoteEventArgs args)
			{
				id = ((AlertInfo)args.Args[0]).ID;
				heard.Set();
			}

			public string Wait()
			{
				heard.WaitOne(20000, false);
				return id;
			}
		}
	}
}
