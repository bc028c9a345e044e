/*
 * Client side of remote eventing. It gets an EventProxy from an EventServer, registers remote
 * events through it, and maps each binding ID to a local handler. A background thread polls the
 * proxy every PollingPeriod milliseconds, drains the queued events and invokes the handler whose
 * ID each event carries. Dispose stops the polling thread.
 */
using System;
using System.Threading;
using System.Collections;
using Renbelix.Core;

namespace Renbelix.Core.Eventing
{
    public class EventClient : MarshalByRefObject, IDisposable {
		#region Instance Fields
        private	readonly EventProxy	_proxy;
        private ManualResetEvent wakeEvent ;
        private Thread _eventThread ;
        /// <summary>
        /// Binding ID to handler delegate; Register, Unregister and the poller also take lock(this)
        /// around it.
        /// </summary>
        private Hashtable bindingMap = Hashtable.Synchronized(new Hashtable());
        private bool runEventThread = true;
		#endregion

		public EventClient(EventServer server)
        {
			this._proxy = server.CreateProxy();

			// Startup event thread that polls for remote events
			//
			this._eventThread = new Thread(new ThreadStart(this.EventThread));
			this._eventThread.Name = "EventClient#PollEventsThread";
			this._eventThread.IsBackground = true;
			this._eventThread.Priority = ThreadPriority.AboveNormal;
			this.wakeEvent	= new System.Threading.ManualResetEvent(false);

			this._eventThread.Start();
		}

		//-----------------------------------------------------------------------
		// Explicit shutdown method
		//-----------------------------------------------------------------------
		#region Shutdown Client
		public void Dispose() {
			// Clearing the flag and waking the thread lets the loop exit at its next check; Join
			// waits up to one second, after which the thread is dropped even if still running.
			if (this._eventThread != null) {
				this.runEventThread	= false;
				this.InterruptWait();
				this._eventThread.Join(1000);
				this._eventThread = null;
			}
		}
		#endregion	// Shutdown client preemptively
        
		#region Register
		public Guid Register(object remoteSource, string eventName, RemoteEventHandler target)
        {
			// Holding the lock also holds back the poller's handler lookup until the handler is
			// stored, so an event raised during registration still finds it.
			lock(this)
			{
				Guid eventid = this.Proxy.Register(remoteSource, eventName);
				bindingMap[eventid] = target;
				return eventid;
			}
		}
        
		#endregion
        
		#region Un-Register
		/// <summary>
		/// Only IDs known here are passed to the proxy, which then drops the binding and its
		/// pending events; a RemotingException from the proxy is treated as benign.
		/// </summary>
		public void Unregister(Guid id)
        {
			lock(this)
			{
				if (bindingMap.ContainsKey(id))
				{
					bindingMap.Remove(id);

					try
					{
						this.Proxy.Unregister(id);
					}
					catch(System.Runtime.Remoting.RemotingException e)
					{
						Engine.BenignException(e);
                    }
				}
			}
		}

		public void UnregisterAll(object target) {
			lock(this) {
				ArrayList removeThese = new ArrayList();

				// IDs are gathered first because removing from bindingMap while enumerating its
				// Keys would throw InvalidOperationException.
				foreach(Guid eventid in bindingMap.Keys)
				{
					if (Object.ReferenceEquals(((Delegate)bindingMap[eventid]).Target, target))
					{
						removeThese.Add(eventid);
					}
				}

				foreach(Guid eventid in removeThese)
				{
					this.Unregister(eventid);
				}
			}
		}

		#endregion

		#region Listen
		private void EventThread() {
			Tracer.TraceIf(Tracer.ENTITY, "EventClient polling thread starting");
			try {
				while (this.runEventThread)
				{
					RemoteEventArgs[] events = null;
					try
					{
						// A failed GetEvents ends polling for good; the thread exits and no later
						// events reach any handler.
						events = this.Proxy.GetEvents();
					} catch(Exception e)
					{
						Engine.SuspiciousException(e);
						break;
					}

					DateTime renewOnCall = DateTime.UtcNow;
			
					foreach(RemoteEventArgs e in events) {

						RemoteEventHandler recipient;
						lock(this) recipient = bindingMap[e.BindingID] as RemoteEventHandler;
						if(recipient != null)
						{
							try
							{
								// A handler's exception is reported to the engine and the
								// remaining events are still delivered.
								recipient.DynamicInvoke(new object[] {e});
							}
							catch(Exception x)
							{
								Engine.GetEngine().UnexpectedException(x);
							}
						}
						else
						{
							this.Unregister(e.BindingID);
						}

						// For diagnostics, just monitor the client's behavior.  The time taken to dispatch the events counts against the lease
						//	time; if the client's own processing takes longer than the lease renewal time, the server-side lease may time out.
						if (DateTime.UtcNow > renewOnCall.Add(this.Proxy.RenewOnCallTime))
						{	// Service is dictating that the eventing processing is consuming too much time.
							string exceptionMsg = "Client took too long to poll service.";
							Engine.GetEngine().UnexpectedException(new ApplicationException(exceptionMsg));
						}
					}

					// Sleep
					//
					this.wakeEvent.Reset();
					// Reset comes first so an earlier InterruptWait does not cut every later wait
					// short; Dispose sets the event to end the wait at once.
					this.wakeEvent.WaitOne(this.PollingPeriod, false);
				}
			} catch(ThreadAbortException)
			{
			} catch(Exception x)
			{
				Engine.GetEngine().UnexpectedException(x);
			} finally
			{
				Tracer.TraceIf(Tracer.ENTITY, "EventClient thread finished");
			}
		}
        
		private void InterruptWait()
		{
			this.wakeEvent.Set();
		}
		#endregion

        #region Properties

        private EventProxy Proxy
        {
            get { return this._proxy; }
        }
        #endregion

        #region Settings

        private int PollingPeriod
        {	// default = 50 milliseconds
			// Kept in the engine config, default 50 milliseconds between polls.
			get { return Engine.GetEngine().Config.Get("EventClient.PollingPeriod", 50); }
            set { Engine.GetEngine().Config.Set("EventClient.PollingPeriod", value); }
        }
        #endregion
    }
}
