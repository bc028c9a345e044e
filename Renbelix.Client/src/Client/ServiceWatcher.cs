/*
 * Tracks the state of the Windows service "Renbelix.Service" on a background thread and reports
 * each change through the StateChange event. The thread polls the ServiceController and moves
 * between Unknown, NoService, ServiceStarting and ServiceRunning. Before it reports ServiceRunning
 * from the starting state, it checks that the service's ConnectionManager is running. The
 * connection is cached in a shared field and cleared whenever the service is seen as gone or is
 * stopped. On OS major version 6, starting and stopping go through a starter executable found
 * under the install directory instead of the ServiceController.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Renbelix.Core;
using Renbelix.Core.Server;
using Microsoft.Win32;

namespace Renbelix.Client
{
	/// <summary>
	/// Check if the service is started and track its state.
	/// </summary>
	public class ServiceWatcher : Entity
	{
		private const string ClientKey	= "SOFTWARE\\Renbelix\\Renbelix Client";
		
		/// <summary>
		/// Initialize ServiceWatcher and start state machine thread.
		/// </summary>
		public ServiceWatcher(Engine engine) : base(engine)
		{
			// The thread is created here but only started in Start, so constructing the watcher
			// does not begin polling.
			Export();
			serviceWatcher = new Thread(new ThreadStart(StateMachine));
			serviceWatcher.Name = "ServiceWatcher State Machine";
			serviceWatcher.IsBackground = true;
			controller = new ServiceController("Renbelix.Service");
		}

		public override void Start()
		{
			base.Start();
			// The IsAlive check lets Start be called again without starting the same thread twice,
			// which would throw.
			if (!serviceWatcher.IsAlive)
				serviceWatcher.Start();

			// Under Vista the service is not started from here; only its state is checked.
			if(IsVista)
			{
				try 
				{
					controller.Refresh();
					// On version 6 the service is never started from here, so the watcher is only
					// moved to NoService when the service is neither running nor starting.
					if (!(controller.Status == ServiceControllerStatus.Running || controller.Status == ServiceControllerStatus.StartPending))
						ChangeState(ServiceState.NoService);
				}
				catch(Exception e)
				{
					Engine.UnexpectedException(e);
				}
				return;
			}
				

			StartService();
		}
		
		public override void Stop()
		{
			base.Stop();
			if (serviceWatcher.IsAlive)
			{
				// Interrupting wakes the thread from a WaitForStatus or Sleep, so it can recheck
				// Running instead of finishing its current wait; Join then waits at most 2.5
				// seconds.
				serviceWatcher.Interrupt();
				serviceWatcher.Join(2500);
			}
		}

		public bool IsVista
		{
			get
			{
				if(osV == null)
					osV = Environment.OSVersion;

				// Only major version 6 counts; a major version of 5 or 10 returns false and takes
				// the ServiceController path.
				return (osV.Version.Major == 6);
			}
		}

		public ServiceState State
		{
			get { return serviceState; }
		}

		public ConnectionManager ConnectionManager
		{
			get { return connection; }
		}

		#region ServiceState events

		/// <summary>
		/// Event args for ServiceState.
		/// </summary>
		public class StateChangeEventArgs : EventArgs
		{
			private	ServiceState	was;
			private	ServiceState	now;
			/// <returns>Old ServiceState</returns>
			public ServiceState			OldState	{ get { return was; }}
			/// <returns>New ServiceState</returns>
			public ServiceState			NewState	{ get { return now; }}
			internal StateChangeEventArgs(ServiceState was, ServiceState now)
			{
				this.was	= was;
				this.now	= now;
			}
		}
		/// <summary>
		/// Event signature
		/// </summary>
		public delegate void StateChangeEventHandler(object sender, StateChangeEventArgs e);
		/// <summary>
		/// Fired when ServiceState changes.
		/// </summary>
		public event StateChangeEventHandler StateChange;
		/// <summary>
		/// Change state and fire event.
		/// </summary>
		protected void ChangeState(ServiceState now)
		{
			// The lock makes the compare-and-set atomic between the watcher thread and callers
			// such as Start; the event is raised while the lock is still held. Setting the same
			// state again does nothing and fires no event.
			lock(this)
			if (serviceState != now) 
			{
				Tracer.FormatIf(Tracer.SERVICE, "ServiceState: {0}->{1}", serviceState, now);
				ServiceState was = serviceState;
				serviceState = now;
				
				if (StateChange != null)
					Invoker.FireRemoteEvent(this, "StateChange", StateChange, this, new StateChangeEventArgs(was, now));
			}
		}
		#endregion
		#region Helper

		public void StartService()
		{
			try 
			{
				controller.Refresh();
				// Only a fully Stopped service is started; Running, pending and other states are
				// left alone.
				if (!(controller.Status == ServiceControllerStatus.Running) && controller.Status == ServiceControllerStatus.Stopped)
				{
					// Use starter app under Vista
					if(IsVista)
					{
						try
						{
							RegistryKey key = Registry.LocalMachine.OpenSubKey(ClientKey);
							// The starter receives the argument "Start"; a missing key or value
							// ends up in the catch and is shown to the user instead of going to
							// Engine.
							Process.Start(System.IO.Path.Combine(key.GetValue("InstallDir").ToString(), "Renbelix.Vista.StarterRT.exe"), "Start");
						}
						catch(Exception e)
						{
							MessageBox.Show("There was a problem starting Renbelix.Service application :" + e.Message, "Renbelix Client Software", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else
					{
						controller.Start();
					}
				}
			} 
			catch(Exception e)
			{
				Engine.UnexpectedException(e);
			}
		}
		public void StopService()
		{
			try 
			{
				controller.Refresh();
				if (controller.Status != ServiceControllerStatus.Stopped)
				{
					// Use starter app under Vista
					if(IsVista)
					{
						try
						{
							RegistryKey key = Registry.LocalMachine.OpenSubKey(ClientKey);
							Process.Start(System.IO.Path.Combine(key.GetValue("InstallDir").ToString(), "Renbelix.Vista.StarterRT.exe"), "Stop");
						}
						catch(Exception e)
						{
							MessageBox.Show("There was a problem stopping Renbelix.Service application :" + e.Message, "Renbelix Client Software", MessageBoxButtons.OK, MessageBoxIcon.Error);
							// On failure this returns early, so the cached connection is kept;
							// every other path clears it below.
							return;
						}
					}
					else
					{
						controller.Stop();
					}
				}
				connection = null;
			} 
			catch(Exception e)
			{
				Engine.UnexpectedException(e);
			}
		}
		#endregion

		private void StateMachine()
		{
			try
			{
				ChangeState(ServiceState.Unknown);
				Tracer.TraceIf(Tracer.SERVICE, "ServiceWatcher State machine started");
				// Each handler blocks in WaitForServiceState for up to 3 seconds or sleeps for 1
				// second, which sets the polling rate. An interrupt only ends the current pass,
				// and the loop then rechecks Running.
				while (Running) try
				{
					controller.Refresh();
					if (controller.Status == ServiceControllerStatus.Paused || controller.Status == ServiceControllerStatus.Continuing || controller.Status == ServiceControllerStatus.PausePending) 
						throw new ApplicationException("Got pause/continue state from service?");
					switch (serviceState) 
					{
						case ServiceState.Unknown:
						case ServiceState.NoService: 
							DoStateNoService();
							break;
						case ServiceState.ServiceStarting: 
							DoStateServiceStarting();
							break;
						case ServiceState.ServiceRunning: 
							DoStateServiceRunning();
							break;
					}
				} 
					catch (ThreadInterruptedException) {}
			} 
			catch(Exception e) 
			{
				Engine.FatalException(e);
			}
		}

		#region States and Helpers

		private void DoStateNoService()
		{
			// Dropping the connection here makes CheckService fetch a new ConnectionManager the
			// next time the service runs.
			connection		= null;
			switch (controller.Status)
			{
				case ServiceControllerStatus.Running: 
					// A service that is already Running goes straight to ServiceRunning without
					// checking the connection first.
					ChangeState(ServiceState.ServiceRunning);
					break;
				case ServiceControllerStatus.Stopped: 
					WaitForServiceState(ServiceControllerStatus.StartPending);
					break;
				case ServiceControllerStatus.StartPending: 
					ChangeState(ServiceState.ServiceStarting);
					break;
				case ServiceControllerStatus.StopPending: 
					WaitForServiceState(ServiceControllerStatus.Stopped);
					break;
			}
		}

		private void DoStateServiceStarting()
		{
			switch (controller.Status)
			{
				case ServiceControllerStatus.Running: 
					// If the ConnectionManager is not running yet, the state stays ServiceStarting
					// and the check is retried about once a second.
					if (CheckService())
						ChangeState(ServiceState.ServiceRunning);
					else
						Thread.Sleep(1000);
					break;
				case ServiceControllerStatus.StartPending: 
					WaitForServiceState(ServiceControllerStatus.Running);
					break;
				case ServiceControllerStatus.Stopped: 
				case ServiceControllerStatus.StopPending: 
					ChangeState(ServiceState.NoService);
					break;
			}
		}

		private void DoStateServiceRunning()
		{
			if (controller.Status != ServiceControllerStatus.Running)
				ChangeState(ServiceState.NoService);
			else 
			{
				// The result is ignored; the call keeps the connection field filled, and the wait
				// for StopPending limits this state to one poll every 3 seconds.
				CheckService();
				WaitForServiceState(ServiceControllerStatus.StopPending);
			}
		}

		public bool WaitForServiceState(ServiceControllerStatus state, int seconds)
		{
			try 
			{ 
				// A timeout is not an error: the caller gets false from the fresh status read
				// below.
				controller.WaitForStatus(state, new TimeSpan(0, 0, seconds)); 
			} 
				catch (System.ServiceProcess.TimeoutException) {}
			controller.Refresh();
			return controller.Status == state;
		}

		public void WaitForServiceState(ServiceControllerStatus state)
		{
			WaitForServiceState(state, 3);
		}
		private bool CheckService()
		{
		    try 
			{
				if (connection == null)
					connection = (ConnectionManager)Engine.GetProcessEntity("Renbelix.Service", "ConnectionManager");
				return connection.Running;
			} 
				catch (Exception e)
			{
				Engine.SuspiciousException(e);
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Starts as NoService, but the watcher thread sets Unknown first, so its first pass always
		/// runs DoStateNoService.
		/// </summary>
		private ServiceState			serviceState		= ServiceState.NoService;
		private ServiceController		controller;
		private ConnectionManager		connection;
		private Thread					serviceWatcher;
		private OperatingSystem osV;
	}
}
