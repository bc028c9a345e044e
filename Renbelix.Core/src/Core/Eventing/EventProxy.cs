/*
 * Buffers events for one client. Register creates an EventBinding on the source and records its
 * ID, and DispatchEvent queues an event only while its ID is recorded. GetEvents hands over
 * everything queued and empties the buffer. Unregister forgets an ID and drops its pending events;
 * the binding's next dispatch then returns false and the binding detaches itself.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Lifetime;

using Renbelix.Core;
using Renbelix.Core.Eventing;

namespace Renbelix.Core.Eventing
{
    public class EventProxy : MarshalByRefObject
    {

		ArrayList eventList = new ArrayList();
        ArrayList bindings 	= new ArrayList();

		public EventProxy() {}

		#region .NET Remoting Lifetime Service
		//-----------------------------------------------------------------------
		// NOTE: This is called by the .NET Remoting when the MarshalByRefObject
		//	is first registered with the remoting infrastructure
		//-----------------------------------------------------------------------
		public override object InitializeLifetimeService() {
			ILease lease = null;

			try
			{
                lease = base.InitializeLifetimeService() as ILease;
                // Lease times are set here, while the lease is still in its initial state, from
                // the two config settings below.
                lease.InitialLeaseTime = this.InitialLeaseTime;
				lease.RenewOnCallTime =  this.RenewOnCallTime;
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}

			return lease;
		}
		#endregion

        #region Register
		public Guid Register(object source, string eventName) {
			lock(this) {

				EventBinding	binding = new EventBinding(this, source, eventName);
				bindings.Add(binding.ID);
				return binding.ID;
			}
		}
		#endregion

        #region Un-Register
        public void Unregister(Guid id)
        {
			lock(this) {
				// remove any bound references

				bindings.Remove(id);

				// remove any events remaining for release
				ArrayList purgedEvents = new ArrayList();
				// Two passes, because removing from eventList while enumerating it would throw
				// InvalidOperationException.
				foreach (RemoteEventArgs e in eventList)
				{
					if (e.BindingID == id)
					{
						purgedEvents.Add(e);
					}
				}
				foreach (RemoteEventArgs e in purgedEvents)
				{
					eventList.Remove(e);
				}
			}
		}
		#endregion

		#region Dispatch
        public RemoteEventArgs[] GetEvents() {
			lock(this) {

				RemoteEventArgs[] ret = eventList.ToArray(typeof(RemoteEventArgs)) as RemoteEventArgs[];
				
				// Capacity is trimmed to the count just drained before clearing; e.g. 1500 queued
				// items leave capacity 1500 rather than the 2048 the list grew to.
				eventList.Capacity  = ret.Length;
				eventList.Clear();

				return ret;
			}
		}
        
        /// <summary>
        /// Returns true when the event was queued and false when its ID is no longer recorded,
        /// which makes EventBinding release its subscription.
        /// </summary>
        internal bool DispatchEvent(RemoteEventArgs args) {
			bool	unboundEvent;

			lock(this) {
				if (!bindings.Contains(args.BindingID)) {
					// not an active binding - purge
					unboundEvent		= false;
				} else {
					eventList.Add(args);
					// Traces at every 500th buffered item, e.g. at 500, 1000 and 1500, while the
					// client has not drained them.
					if (eventList.Count % 500 == 0)	// Check for and log, a growing event list.
						Tracer.Format("***** EventProxy#eventList at {0} items!", eventList.Count);
					unboundEvent		= true;
				}
			}

			return unboundEvent;
		}

		#endregion

		#region Settings

		/// <summary>
		/// Stored as whole seconds, so setting 90.7 s stores 90; defaults are 240 s for the initial
		/// lease and 300 s renewed on each call.
		/// </summary>
		public TimeSpan InitialLeaseTime
		{
			get { return TimeSpan.FromSeconds((double)Engine.GetEngine().Config.Get("EventProxy.InitialLeaseTime", 240)); }
			set { Engine.GetEngine().Config.Set("EventProxy.InitialLeaseTime", (int)value.TotalSeconds); }
		}

        public TimeSpan RenewOnCallTime
        {
            get { return TimeSpan.FromSeconds((double)Engine.GetEngine().Config.Get("EventProxy.RenewOnCallTime", 300)); }
            set { Engine.GetEngine().Config.Set("EventProxy.RenewOnCallTime", (int)value.TotalSeconds); }
        }
		#endregion
    }
}
