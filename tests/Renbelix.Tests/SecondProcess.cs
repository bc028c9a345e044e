using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;
using Renbelix.Client;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Core.Contacts;
using Renbelix.Core.Eventing;
using Renbelix.Core.Notification;
using Renbelix.Core.Server;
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

		/// <summary>
		/// An HTTP server on a free port of 127.0.0.1, started; url is its root.
		/// </summary>
		public static HttpListener Listen(out string url)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			return listener;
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
			else if (args[0] == "service")
			{
				// The service's entities that the client's tree reaches, under the service's name
				TextWriter told = Console.Out;
				Console.SetOut(TextWriter.Null);
				Engine engine = new Engine(new Instance("Renbelix.Service", InstanceType.User), new Type[] { typeof(EventServer),
					typeof(Slurpee), typeof(Discovery), typeof(ConnectionManager), typeof(ActivityMonitor), typeof(Alerts), typeof(AddressBook) });
				engine.Config.Set("Discovery.Address", "127.0.0.1");
				engine.AutoStart = true;
				engine.Startup();
				told.WriteLine("started");
				Console.ReadLine();
				engine.Shutdown("done");
			}
			else if (args[0] == "tree")
			{
				// The client's tree over that service, as the main window builds it (its watcher is
				// not started, so it starts no service): it does job args[1] and tells what it saw
				TextWriter seen = Console.Out;
				Console.SetOut(TextWriter.Null);
				Engine engine = new Engine(new Instance(App, InstanceType.User), new Type[] { typeof(ServiceWatcher) });
				engine.Startup();
				RootNode root = new RootNode(engine.GetLocalEntity("ServiceWatcher"));
				// as the watcher reports it once the service answers
				root.ServiceNode["ServiceState"] = ServiceState.ServiceRunning;
				for (int i = 0; i < 100 && root.AlertsNode == null; i++)
					Thread.Sleep(100);
				if (args[1] == "contact")
				{
					AddressBook book = (AddressBook)Engine.GetProcessEntity("Renbelix.Service", "AddressBook");
					root.AddressBookNode.AddContact("Ann", "ann@example.com");
					for (int i = 0; i < 100 && root.AddressBookNode.NumChildren == 0; i++)
						Thread.Sleep(100);
					ContactNode ann = (ContactNode)root.AddressBookNode.Children[0];
					seen.WriteLine(ann.DisplayName + ", " + string.Join<ContactInfo>(", ", book.Contacts));
					root.AddressBookNode.ClearContact(ann);
					seen.WriteLine(root.AddressBookNode.NumChildren + " " + book.Contacts.Length);
				}
				else
				{
					AlertInfo raised = null;
					ManualResetEvent heard = new ManualResetEvent(false);
					root.EventClient.Register(Engine.GetProcessEntity("Renbelix.Service", "Alerts"), "NewAlertInfo",
						delegate(RemoteEventArgs e) { raised = (AlertInfo)e.Args[0]; heard.Set(); });
					root.AlertsNode.AssertAlert(args[2], args[3], args[4]);
					heard.WaitOne(10000, false);
					AlertNode alert = new AlertNode(root, raised);
					seen.WriteLine(alert.DisplayName + ": " + alert.Message + " " + alert.ShowBalloon);
					alert.ShowBalloon = false;
					seen.WriteLine(new AlertNode(root, raised).ShowBalloon);
					heard.Reset();
					root.ReleaseAlert(args[2]);
					heard.WaitOne(10000, false);
					seen.WriteLine("removed " + (raised.Action == InfoAction.Remove));
				}
				root.ServiceNode["ServiceState"] = ServiceState.NoService;
				engine.Shutdown("done");
			}
			else if (args[0] == "main")
			{
				// A copy of the client from its Main with args[1..]. One given -hide after its first
				// run tells whether its window is hidden, how many trees watch the service, and,
				// once told, whether a second copy showed the window; then it exits by fileExit
				TextWriter seen = Console.Out;
				Console.SetOut(TextWriter.Null);
				if (args.Length > 1)
				{
					string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Renbelix");
					Directory.CreateDirectory(data);
					new Config(Path.Combine(data, "Renbelix.Client.config")).Set("Client.ShownOnce", true);
					new Thread(delegate()
					{
						ClientEntity client = null;
						while (client == null || client.MainForm == null || client.MainForm.RootNode == null)
						{
							Thread.Sleep(100);
							try { client = (ClientEntity)Engine.GetEngine().GetLocalEntity("ClientEntity"); }
							catch (Exception) { }
						}
						// until its message loop runs
						Thread.Sleep(2000);
						Func<object> visible = delegate { return client.MainForm.Visible; };
						Func<object> trees = delegate { return ((Delegate)typeof(ServiceWatcher).GetField("StateChange", BindingFlags.Instance | BindingFlags.NonPublic)
							.GetValue(client.Engine.GetLocalEntity("ServiceWatcher"))).GetInvocationList().Length; };
						seen.WriteLine("visible " + client.MainForm.Invoke(visible) + ", trees " + client.MainForm.Invoke(trees));
						Console.ReadLine();
						seen.WriteLine("visible " + client.MainForm.Invoke(visible));
						client.Die();
					}) { IsBackground = true }.Start();
				}
				typeof(ClientApp).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args.Skip(1).ToArray() });
				seen.WriteLine("exited");
			}
			else if (args[0] == "watcher")
			{
				// The client's tree over the service itself: the service panel's restart starts it
				// through the starter in the install folder and the support menu stops it; the
				// service's nodes come and go with it
				TextWriter seen = Console.Out;
				Console.SetOut(TextWriter.Null);
				Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Renbelix\Renbelix Client", "InstallDir", Path.GetDirectoryName(new Uri(typeof(SecondProcess).Assembly.CodeBase).LocalPath));
				Engine engine = new Engine(new Instance(App, InstanceType.User), new Type[] { typeof(ServiceWatcher) });
				engine.AutoStart = true;
				engine.Startup();
				RootNode root = new RootNode(engine.GetLocalEntity("ServiceWatcher"));
				root.ServiceNode.RestartService();
				for (int i = 0; i < 600 && root.AlertsNode == null; i++)
					Thread.Sleep(100);
				seen.WriteLine(root.ServiceNode.ServiceState + " " + (root.DiscoveryNode != null));
				root.ServiceNode.StopService();
				for (int i = 0; i < 600 && root.DiscoveryNode != null; i++)
					Thread.Sleep(100);
				ServiceWatcher watcher = (ServiceWatcher)engine.GetLocalEntity("ServiceWatcher");
				seen.WriteLine(root.ServiceNode.ServiceState + " " + watcher.WaitForServiceState(ServiceControllerStatus.Stopped, 60));
				engine.Shutdown("done");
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
