/*
 * Carries one event's source, name and arguments by value across remoting. It also carries a
 * binding ID that EventBinding stamps before queueing and that EventClient uses to find the
 * handler.
 */
using System;

namespace Renbelix.Core.Eventing
{    
    /// <summary>
    /// Segregated thread-safe event messages
    /// </summary>
    [Serializable]
    public class RemoteEventArgs : EventArgs
    {
        //
        // Immutable
        private readonly string		_eventName;
        private readonly object		_source;
        private readonly object[]	_args;
        
		//
		// Transient data
		private Guid	_bindingID	= Guid.Empty;
        /// <summary>
        /// The args array is stored as given, not copied; the binding ID stays Guid.Empty until a
        /// binding stamps it.
        /// </summary>
        public RemoteEventArgs(object source, string eventName, params object[] args)
        {
            this._source = source;
            this._eventName = eventName;
            this._args = args;
        }
        
        #region Properties

        public object Source
        {
            get { return this._source; }
        }

        public string EventName
        {
			get { return this._eventName; }
        }
        
        public object[] Args
        {
            get { return this._args; }
        }

		/// <summary>
		/// Internal setter: only EventBinding sets it, just before the event is queued on the
		/// proxy.
		/// </summary>
		internal Guid BindingID
        {
            get { return this._bindingID; }
            set { this._bindingID = value; }
		}
		#endregion
    }
}
