/*
 * Runs delegates off the caller's path in four ways: once after a delay on its own timer, once per
 * burst through a Coalescer, synchronously per handler of an event, or later on one background
 * queue thread. Event firing calls each handler separately and, when a remote handler fails,
 * removes it from the source's event by reflection so later firings skip it. QueueFireRemoteEvent
 * wraps the same synchronous firing into a RemoteEvent on a bounded static queue, whose thread
 * starts on the first enqueue and drains it in FIFO order. Failures are handed to the current
 * engine's exception reporting.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Collections;

namespace Renbelix.Core
{
	public class Invoker
	{
		#region Nested types

		/// <summary>
		/// Calls through DynamicInvoke, so an exception thrown by the target arrives wrapped in
		/// TargetInvocationException.
		/// </summary>
		public class RemoteEvent
		{
			private Delegate	method;
			private object[]	args;

			public RemoteEvent(Delegate method, object[] args)
			{
				this.method = method;
				this.args   = args;
			}

			public void Invoke()
			{
				method.DynamicInvoke(args);
			}

			public Delegate Method
			{
				get { return method; }
			}

			public object[] Args
			{
				get { return args; }
			}
		}

		/// <summary>
		/// Merges repeated Coalesce calls into one invocation window milliseconds later. With
		/// settle true each call restarts the wait; with false the first call fixes the time.
		/// Example, window 500, calls at 0, 300 and 600: settle true fires once at 1100; settle
		/// false fires at 500, and the 600 call arms a new round firing at 1100.
		/// </summary>
		public class Coalescer
		{
			private enum State { Idle, Coalescing, Invoking }

			private int			window;
			private RemoteEvent	method;
			private Timer		timer;
			private bool		settle;
			
			private State state = State.Idle;

			public Coalescer(Delegate method, object[] args, int window, bool settle)
			{
				this.window = window;
				this.method = new Invoker.RemoteEvent(method, args);
				this.timer  = new Timer(new TimerCallback(OnTimer), null, Timeout.Infinite, Timeout.Infinite);
				this.settle = settle;
			}

			public void Coalesce()
			{
				if ( this.timer != null )
				{
					// Calls made while the delegate is running are dropped rather than queued for
					// another round.
					if ( state == State.Invoking )
						return;

					lock ( this )
					{
						if ( state == State.Idle || settle )
						{
							this.timer.Change(window, Timeout.Infinite);
							state = State.Coalescing;
						}
					}
				}
				else
					throw new ObjectDisposedException("Coalescer");
			}

			/// <summary>
			/// After Dispose the timer field is null, so Coalesce throws ObjectDisposedException
			/// and a pending tick does nothing.
			/// </summary>
			public void Dispose()
			{
				lock ( this )
				{
					if ( timer != null )
					{
						Cancel();
						timer.Dispose();
						timer = null;
					}
				}
			}

			public void Cancel()
			{
				lock ( this )
				{
					if ( timer != null )
						timer.Change(Timeout.Infinite, Timeout.Infinite);
					state = State.Idle;
				}
			}

			/// <summary>
			/// Holds the lock for the whole invocation, so Cancel, Dispose and Coalesce wait until
			/// the delegate returns; state goes back to Idle even when it threw.
			/// </summary>
			private void OnTimer(object dummy)
			{
				lock ( this )
				{
					if ( timer != null )
					{
						state = State.Invoking;

						timer.Change(Timeout.Infinite, Timeout.Infinite);
						try
						{
							method.Invoke();
						}
						catch ( Exception ex )
						{
							Engine.GetEngine().UnexpectedException(ex);
						}
					}

					state = State.Idle;
				}
			}
		}

		#endregion

		#region Static event firing queue
		/// <summary>
		/// Bounded at MAX_QUEUE items; events arriving while it is full are dropped without notice.
		/// </summary>
		private static Queue	queue = new Queue();
		/// <summary>
		/// Created when the class loads but started only by the first QueueEvent call.
		/// </summary>
		private static Thread	qThread = new Thread(new ThreadStart(EventQueueThread));
		private static int		MAX_QUEUE = 50000;

		private delegate void FireRemoteEventDelegate(object source, string eventName, Delegate eventDel, object[] args);
		#endregion

		#region Delegate types
		public delegate void V();
		public delegate void B(bool b);
		public delegate void I(int i);
		public delegate void S(string s);
		public delegate void SB(string s, bool b);
		public delegate void SS(string s1, string s2);
		public delegate void SSS(string s1, string s2, string s3);
		public delegate void SSSS(string s1, string s2, string s3, string s4);
		public delegate void SI(string s, int i);
		public delegate void SBH(string s, bool b, Hashtable h);
		public delegate void H(Hashtable h); 
		public delegate void U(Protocol.IUserServlet session);
		#endregion

		#region Static methods for invoking local delegates

		// Simple invocation with optional delay

		public static void Invoke(Delegate method)
		{
			Invoke(method, null, 0);
		}

		public static void Invoke(Delegate method, int delay)
		{
			Invoke(method, null, delay);
		}

		public static void Invoke(Delegate method, params object[] args)
		{
			Invoke(method, args, 0);
		}

		public static void Invoke(Delegate method, object[] args, int delay)
		{
			// Each call gets its own Invoker and one-shot timer; delay is in milliseconds, and 0
			// runs it as soon as a pool thread is free.
			Invoker invoker = new Invoker(new RemoteEvent(method, args));
			invoker.Invoke(delay);
		}
		#endregion

		#region Static helper methods for hooking remote methods

		// Fire an event

		public static void FireRemoteEvent(object source, string eventName, Delegate eventDel, params object[] args)
		{
			if ( eventDel != null )
			{
				// Runs on the calling thread despite going through a delegate; only
				// QueueFireRemoteEvent defers the work.
				FireRemoteEventDelegate d = new FireRemoteEventDelegate(FireRemoteEventSynch);
				d(source, eventName, eventDel, args); 
			}
		}

		public static void QueueFireRemoteEvent(object source, string eventName, Delegate eventDel, object[] args)
		{
			if ( eventDel != null )
			{
				String name = eventName;
				FireRemoteEventDelegate d = new FireRemoteEventDelegate(FireRemoteEventSynch);
				// The queued item calls FireRemoteEventSynch later with these four arguments, so
				// queued firings get the same per-handler removal rules.
				QueueEvent(name, d, new object[] { source, eventName, eventDel, args });
			}
		}

		// Fire an event on the current thread
		public static void FireRemoteEventSynch(object source, string eventName, Delegate eventDel, object[] args)
		{
			// Handlers are invoked one by one so a failing handler does not stop the rest from
			// receiving the event.
			Delegate[] handlers = eventDel.GetInvocationList();
			foreach ( Delegate d in handlers )
			{
				try
				{
					d.DynamicInvoke(args);
				}
				catch ( System.Reflection.TargetInvocationException targInv )
				{
					if ( targInv.InnerException is System.Runtime.Remoting.RemotingException )
					{
						// If this happens it means some clinet went ungracefully away without unhooking AND
						// has not made any remote calls since then which would have resulted in a RemotingException
						// being thrown that would allow us to automatically unhook it.  Unhook it
						// ourselves here.
						System.Runtime.Remoting.RemotingException remEx =
							targInv.InnerException as System.Runtime.Remoting.RemotingException;

						// Removal works only if the source's type has a public event whose name
						// equals eventName exactly.
						System.Reflection.EventInfo eventInfo = source.GetType().GetEvent(eventName);
						eventInfo.RemoveEventHandler(source, d);

						Tracer.FormatIf(Tracer.REMOTING, "RemotingException Purged missing handler: {1}.{2} ('{0}')", 
							remEx.Message, d.Target.GetType().Name, d.Method.Name);

						Engine.BenignException(new ApplicationException(String.Format("Remoting exception firing \"{0}\", removing handler: {1}.{2}, Exception={3}",
							eventName, d.Target.GetType().Name, d.Method.Name, remEx)));
					}
					else
					{
						// A handler failing without a remoting cause is called once more; only a
						// second failure removes it.
						try
						{
							// Perform handler a second time; if it fails again it is purged here.
							d.DynamicInvoke(args);
						}
						catch ( Exception ex )
						{
							System.Reflection.EventInfo eventInfo = source.GetType().GetEvent(eventName);
							eventInfo.RemoveEventHandler(source, d);
							Tracer.FormatIf(Tracer.REMOTING, "Purged inoperable event handler: {0} ('{1}')", 
								d, targInv.InnerException.Message);
							Engine.GetEngine().UnexpectedException(ex.InnerException);
						}
					}
				}
				catch ( Exception ex )
				{
					Engine.GetEngine().UnexpectedException(new ApplicationException
						("Exception firing " + eventName, ex));
				}
			}
		}
		#endregion

		#region Member implementation

		private RemoteEvent remoteEvent = null;
		private Timer timer = null;

		private Invoker(RemoteEvent remoteEvent)
		{
			this.remoteEvent = remoteEvent;
		}

		private void Invoke(int delay)
		{          
			timer = new Timer( new TimerCallback(OnTimer), null, delay, Timeout.Infinite);
		}

		/// <summary>
		/// One-shot: the timer is disposed before the delegate runs, and the error report names the
		/// delegate's declaring type and method.
		/// </summary>
		private void OnTimer(object dummy)
		{
			try
			{
				if ( timer != null )
					timer.Dispose();
				if ( remoteEvent != null )
					remoteEvent.Invoke();
			}
			catch ( Exception ex )
			{
				string method = "Method=" + remoteEvent.Method.Method.DeclaringType.FullName + "." + remoteEvent.Method.Method.Name;
				Engine.GetEngine().UnexpectedException(new TargetInvocationException(method, ex));
			}
		}

		private static void QueueEvent(string eventName, Delegate method, object[] args)
		{
			try
			{
				lock ( queue.SyncRoot )
				{
					if ( queue.Count < MAX_QUEUE )
						queue.Enqueue(new RemoteEvent(method, args));
				}

				if ( !qThread.IsAlive )
					qThread.Start();
			}
			catch ( Exception e )
			{
				Engine.SuspiciousException(e);
			}
		}

		private static void EventQueueThread()
		{
			// Set by the thread itself on start; as a background thread it does not keep the
			// process alive.
			qThread.IsBackground = true;
			qThread.Name = "Invoker.EventQueueThread";

			while ( true )
			{
				RemoteEvent item = null;

				try
				{
					lock ( queue.SyncRoot )
					{
						if ( queue.Count > 0 )
							item = (RemoteEvent)queue.Dequeue();
					}

					try
					{
						if ( item != null )
							item.Invoke();
					}
					catch ( TargetInvocationException e )
					{
						Engine.SuspiciousException(e, "error firing remote event, is service running but renbelix.client is not?");
					}

					// Sleeps 100 ms only when the queue is empty, so a backlog is drained without
					// pauses.
					if ( queue.Count == 0 )
						Thread.Sleep(100);
				}
				catch ( Exception e )
				{
					Engine.GetEngine().UnexpectedException(e);
				}
			}
		}
		#endregion
	}
}
