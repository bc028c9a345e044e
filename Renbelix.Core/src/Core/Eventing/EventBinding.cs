/*
 * Connects one named event on a source object to an EventProxy. The constructor subscribes
 * OnRemoteEvent to that event. Each raise is stamped with this binding's ID and queued on the
 * proxy, and the subscription is removed once the proxy is collected or no longer holds the ID.
 */
using System;
using System.Reflection;

namespace Renbelix.Core.Eventing
{
    internal class EventBinding : MarshalByRefObject
    {
        private readonly Guid _id ;
        /// <summary>
        /// Weak, so the source's subscription to this binding does not keep the proxy alive.
        /// </summary>
        private WeakReference _proxy  	= null;

        public EventBinding(EventProxy proxy, object source, string eventName) {
			this._id = Guid.NewGuid();
			this._proxy = new WeakReference(proxy);

			try {
				// GetEvent returns null for an unknown name, so the subscribe throws, the error
				// goes to the engine and the binding has no subscription.
				System.Reflection.EventInfo srceEvent = source.GetType().GetEvent(eventName);
				srceEvent.AddEventHandler(source, new RemoteEventHandler(OnRemoteEvent));
			} catch(Exception e) {
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		// Release the event handler
		internal void Release(RemoteEventArgs args) {
			try {
				this._proxy	= null;

				EventInfo srceEvent		= args.Source.GetType().GetEvent(args.EventName);
				srceEvent.RemoveEventHandler(args.Source, new RemoteEventHandler(OnRemoteEvent));
			} catch(Exception e) {
				Engine.GetEngine().UnexpectedException(e);
			}
		} 

        public void OnRemoteEvent(RemoteEventArgs args) {
			bool 		safe	= false;

			args.BindingID		= ID;
			EventProxy	eproxy	= Proxy;
			if (eproxy != null) {
				safe	= eproxy.DispatchEvent(args);
			}

			// A collected proxy or a false DispatchEvent detaches this binding from the source.
			if (!safe) {
				Release(args);
			}
		}

        #region Properties
		
		public Guid ID {
			get { return this._id; }
		}

		private EventProxy Proxy {
			get {
				EventProxy ret = null;
				if (_proxy!=null && _proxy.IsAlive) {
					ret = _proxy.Target as EventProxy;
				}
				return ret;
			}
		}

		#endregion
    }
}
