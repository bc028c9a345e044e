using System;
using System.Collections;
using System.Threading;
using Renbelix.Core; 
using Renbelix.Core.Server;
using Renbelix.Core.XmlRpc;
using Renbelix.Protocol;


namespace Renbelix.Core.Work
{
	/// <summary>
	/// A poller is an class that send XML-RPC request messages to authenticate clients.  The poller doesn't actually send request
	/// messages, instead the request is sent by an underling call to the session.
	/// </summary>
    public class JobPoller
    {
		private Thread					getWorkThread;
		private ManualResetEvent		wakeEvent;
		private Thread					activityThread;
		private ManualResetEvent		activityEvent;
		private Thread					supportThread;
		private ManualResetEvent		supportEvent;
		private Queue					activityQueue;
		private Queue					supportQueue;
		private PCSession				session;
		/// <summary>
		/// Flag used the check if the user has initiated a stop on the poller thread.
		/// </summary>
		private bool					keepRunning = true;
		private bool					activityKeepRunning = true;
		private bool					supportKeepWorking = true;
		
		/// <summary>
		/// Constructor for a polling object. The Poller creates a thread that sends XML-RPC request 
		/// messages, using a static configutation from Period and a static value for SleepUnit.
		/// </summary>
		/// <param name="session"></param>
		public JobPoller( Core.Server.PCSession session )
		{
			getWorkThread = new Thread( new ThreadStart(GetWorkThread));
			getWorkThread.Name = "PCSession.JobPoller.GetWorkThread";
			getWorkThread.IsBackground = true;
			wakeEvent = new ManualResetEvent(false);

			activityThread = new Thread(new ThreadStart(ActivityThread));
			activityThread.Name = "PCSession.JobPoller.ActivityThread";
			activityThread.IsBackground = true;
			activityEvent = new ManualResetEvent(false);
			
			supportThread = new Thread(new ThreadStart(SupportThread));
			supportThread.Name = "PCSession.JobPoller.SupportThread";
			supportThread.IsBackground = true;
			supportEvent = new ManualResetEvent(false);

			activityQueue = Queue.Synchronized ( new Queue() );
			supportQueue = Queue.Synchronized ( new Queue() );
			
			this.session = session;

		} // end constructor
		/// <summary>
		/// Start the pollers execution
		/// </summary>
		public void Start()
		{
			// A Thread object can be started only once, so calling Start again after the threads
			// have ended throws rather than restarting them.
			if ( !getWorkThread.IsAlive ) {
				keepRunning = true;
				getWorkThread.Start();
			} // end if

			if ( !activityThread.IsAlive ) {
				activityKeepRunning = true;
				activityThread.Start();
			} // end if

			if ( !supportThread.IsAlive ) {
				supportKeepWorking = true;
				supportThread.Start();
			} // end if
		} // end start

		/// <summary>
		/// Stop the polling executable. First use the keeprunning flag internally to stopped internal thread.  If the thread
		/// doesn't stop within 5 seconds abort the thread.
		/// </summary>
		public void Stop()
		{
			// lets kick down the doors with the all powerfull flag
			keepRunning = false;
			// give the thread the chance to cleanup and break
			InterruptWait();
			// Each worker gets up to 5 seconds to see its flag and leave its loop; a worker still
			// busy inside a handler call is aborted, and its ThreadAbortException is swallowed by
			// the worker.
			if ( getWorkThread.IsAlive && !getWorkThread.Join(5000) ) {
				getWorkThread.Abort(); 
			}
			
			activityKeepRunning = false;
			InterruptActivityWait();
			if ( activityThread.IsAlive && !activityThread.Join(5000) ) 
			{
				activityThread.Abort();
			} // end if

			supportKeepWorking = false;
			InterruptSupportWait();
			if ( supportThread.IsAlive && !supportThread.Join(5000) ) {
				supportThread.Abort();
			} // end if
			// Once session is null, any code still running on a worker that was not stopped would
			// throw on session access; Start is not meant to be called again after Stop.
			session = null ;

		} // end stop

		/// <summary>
		/// The method that is the sole thread of this object. This thread sends XML-RPC request messages by making a call to the session. 
		/// The sleepUnit static is used to determine sleep times.
		/// </summary>
		private void GetWorkThread()
		{
			bool tr = Tracer.PROTOCOL_CLIENT;
			Tracer.TraceIf ( tr, "PCSession.JobPoller.GetWorkThread starting" );
			try {
				Thread.CurrentThread.Priority = ThreadPriority.Lowest;
				int sleepUnit = Engine.GetEngine().SleepUnit;
				while ( keepRunning ) 
				{
					// WorkingBreak is read on every pass, so a changed config value applies from
					// the next cycle, for example 5000 × SleepUnit by default.
					int waitTime = WorkingBreak * sleepUnit;

					try {
						// No work is fetched until the session has been connected for more than 2
						// seconds; before that, or while LastConnected is DateTime.MaxValue, the
						// loop just waits the WorkingBreak period.
						if ( IsStablized == true ) {
							ClientWorkInfo info = GetWork();

							if ( null == info ) {
								// A null reply skips the wait below, so GetWork is called again at
								// once with no pause.
								continue;
							} // end if
							if ( !"sleep".Equals(info.Method) ) {
								QueueWork( info );
								// After queueing real work the poller checks again after 5 units
								// instead of WorkingBreak units, so a busy server is drained
								// quickly.
								waitTime = ( 5 * sleepUnit ); // 5 seconds at default
							}
							else {
								// A "sleep" reply sets the wait directly from its first argument,
								// which is not scaled by SleepUnit; a non-int first argument
								// throws here and is passed to UnexpectedException.
								waitTime = ((int) info.Args[0]); // use the specified sleep time from
							}    // the xsd document method sleep
						}  // end if
					} catch ( Exception e ) {
						Engine.GetEngine().UnexpectedException(e);
					}

					// Reset comes before the wait so a Set left over from an earlier Stop or
					// signal does not end this wait at once; a Set that arrives between Reset and
					// WaitOne still wakes it.
					wakeEvent.Reset();
					wakeEvent.WaitOne ( waitTime, false ); // break if signalled
				} // end while
			} // end try
			catch ( ThreadAbortException )
			{
				// exit silently iff called to abort
			} catch ( Exception e ) {
				Engine.GetEngine().UnexpectedException(e);
			} finally {
				bool trr = Tracer.PROTOCOL_CLIENT;
				Tracer.TraceIf( trr, "PCSession.JobPoller.GetWorkThread finished" );
			}
		} // end getWorkThread
		/// <summary>
		/// Break the wake event to prevent unwanted singals
		/// </summary>
		private void InterruptWait()
		{
			wakeEvent.Set();
		} // end interruptWait
		/// <summary>
		/// Flag used to determine if the connection with the server has been sustained for long enough.  
		/// If this values returns true, the session has been connected for the specified time and as estalblized.
		/// </summary>
		private bool IsStablized
		{
			get
			{
				bool	isStablized = false;
				if ( session.Slurpee.LastConnected != DateTime.MaxValue ) {
					double duration = Math.Abs( ( DateTime.Now - session.Slurpee.LastConnected ) . TotalSeconds );
					if ( 2 < duration ) {
						isStablized = true;
					} // end if
				}
				
				return isStablized;
			}
		}  // end isStablized
		
		/// <summary>
		/// How long the connection should be sustained before sigalling the poller to check for work 
		/// </summary>
		int WorkingBreak
		{
			get {
				return Core.Engine.GetEngine().Config.Get ( "PCSession.JobPoller.WorkingBreak", 5000 );
				
			} set {
				Core.Engine.GetEngine ().Config.Set ( "PCSession.JobPoller.WorkingBreak", value );
			}
		} // end period
		
		/// <summary>
		/// Stores the work from the XML-RPC request messages into the relevant queue.
		/// </summary>
		/// <param name="work"></param>
		private void QueueWork( ClientWorkInfo work )
		{
			// These method names go to the activity thread; any other name, including unknown
			// ones, goes to the support queue and fails there in DoSupport's default branch.
			switch ( work.Method )
			{
				case "syncagent.fileGet":
				case "syncagent.filesGet":
				case "syncagent.filePut":
				case "syncagent.filesPut":
				case "syncagent.monitorAvailable":
				case "syncagent.monitorDeleted":
				case "syncagent.fileSetAttrs":
				case "syncagent.fileDelete":
				case "syncagent.setShareInfo":
				case "syncagent.setSubscriptionInfo":
					// Each queue holds at most 500 items; further work of that kind is traced and
					// dropped with no reply to the server, even when Confirm is set.
					if ( 500 > activityQueue.Count ) {
						activityQueue.Enqueue( work );
						InterruptActivityWait();
					} else {
						bool trr = Tracer.WORK;
						Tracer.TraceIf ( trr, "Activity queue overflow, call {0} discarded", work.Method ); 
					} // end if
					break;
				default:
					if ( 500 > supportQueue.Count ) {
						supportQueue.Enqueue(work);
						InterruptSupportWait();
					} else {
						bool trr = Tracer.WORK;
						Tracer.TraceIf( trr, "Support queue overflow, call {0} discarded", work.Method );
					} // ed if
					break;
			} // end switch on the name of the message
		} // end 
		
		/// <summary>
		/// A wrapper method for calling the session to send an XML-RPC reqyuest message.
		/// </summary>
		/// <returns>ClientWorkInfo - An object that contains an XML-RPC method invokation for the slurpee handler to deal with.</returns>
		private ClientWorkInfo GetWork ()
		{
			return session.GetWork(); 
		} // end getWork
		/// <summary>
		/// A method for the activity thread to operate on. This thread is used for sending Activity XML-RPC request messages.
		/// </summary>
		private void ActivityThread() 
		{
			bool trr = Tracer.PROTOCOL_CLIENT;
			Tracer.TraceIf ( trr, "PCSession.JobPoller.ActivityThread starting" );
			try {
				Thread.CurrentThread.Priority = ThreadPriority.Lowest;
				while ( activityKeepRunning == true ) {
					try {
						ClientWorkInfo clientWorkInfo = null;
						// The whole queue is drained before the next wait, and Count is checked
						// again on each pass; this thread is the only one that dequeues, so
						// Dequeue never finds the queue empty.
						while ( 0 < activityQueue.Count ) {
							clientWorkInfo = activityQueue.Dequeue() as ClientWorkInfo;
							// This value is only a placeholder; it is replaced by DoActivity's
							// result before it is ever reported.
							object result = 0;
							if ( null != clientWorkInfo ) {
								result = DoActivity ( clientWorkInfo.Method, clientWorkInfo.Args );
								// Only work marked Confirm is reported back; DoActivity passes
								// handler failures on, so failed work is never confirmed.
								if ( true == clientWorkInfo.Confirm ) {
									clientWorkInfo.Result = result;
									PutWork( clientWorkInfo );
								} // end if on confirm
							}  // end if null clientWorkInfo test
						}  // end while
					} catch ( Exception e ) {
						Engine.GetEngine().UnexpectedException(e);
					}
					activityEvent.Reset();
					activityEvent.WaitOne ( ActivityPeriod * Engine.GetEngine().SleepUnit, false ); // break if signalled
				} // end while
			} // end try
			catch ( ThreadAbortException )
			{
				// exit silently iff called to abort
			} catch ( Exception e ) {
				Engine.GetEngine().UnexpectedException(e);
			} finally {
				bool tr = Tracer.SHARING;
				Tracer.TraceIf( tr, "PCSession.JobPoller.ActivityThread finished" );
			}
		} // end activityThread
		
		/// <summary>
		/// The method responsbile for working the XML-RPC calls into slurpee code using a switch statement.
		/// </summary>
		/// <param name="method">The name of the XML-RPC call</param>
		/// <param name="parameters">The parameters recieved by the xml-rpc call</param>
		/// <returns>True is the XML-RPC method executed OK.  Otherwise throw an exception.</returns>
		private object DoActivity( string method, ArrayList parameters )
		{
			bool tr = Tracer.PROTOCOL_CLIENT;
			Tracer.FormatIf ( tr, "<== {0} ARGS={1}", method, parameters );
			object result = true;
			// The missing-handler exception is thrown outside the try block below, so it reaches
			// the worker loop's catch and the item is dropped without being confirmed.
			if ( null == session.Slurpee.Handler )  // handler might be null?
			{
				throw new XmlRpcException ( -1, "Not Handled", null );
			} // end if no handler
			try {
				switch ( method ) {
					case "sleep" : // nothing
						break;
					case "syncagent.fileGet" :
						session.Slurpee.Handler.FileGet (     parameters[0] as string, parameters[1] as string, parameters[2] as string );
						break;
					case "syncagent.filesGet" :
						session.Slurpee.Handler.FilesGet ( parameters[0] as ArrayList );
						break;
					case "syncagent.filesPut" :
						session.Slurpee.Handler.FilesPut ( parameters[0] as ArrayList );
						break;
					case "syncagent.filePut" :
						session.Slurpee.Handler.FilePut ( parameters[0] as string, parameters[1] as string, parameters[2] as Hashtable, parameters[3] as string );
						break;
					case "syncagent.monitorAvailable" :
						session.Slurpee.Handler.MonitorAvailable ( new MonitorInfo( parameters[0] as Hashtable ) );
						break;
					case "syncagent.monitorDeleted" :
						session.Slurpee.Handler.MonitorDeleted ( parameters[0] as string );
						break;
					case "syncagent.fileSetAttrs" :
						session.Slurpee.Handler.FileSetAttrs ( parameters[0] as string, parameters[1] as string, parameters[2] as Hashtable );
						break;
					case "syncagent.fileDelete" :
						// The third argument must be a boxed int, or the cast throws; the other
						// arguments turn into null through "as" when their types do not match.
						session.Slurpee.Handler.FileDelete ( parameters[0] as string, parameters[1] as string, (int) parameters[2], parameters[3] as Hashtable );
						break;
					case "syncagent.setShareInfo" :
						session.Slurpee.Handler.SetShareInfo ( new ShareInfo ( parameters[0] as Hashtable ) );
						break;
					case "syncagent.setSubscriptionInfo" :
						session.Slurpee.Handler.SetSubscriptionInfo ( new SubscriptionInfo ( parameters[0] as Hashtable ) );
						break;
					default :
						throw new XmlRpcException ( -1, String.Format(" '{0}' Not Implemented", method), null );
				} // end switch
			} catch ( Exception e ) {
				Engine.GetEngine().UnexpectedException(e);
				throw;
			}
			return result;
		} // end DoActivity
		
		/// <summary>
		/// This method is a wrapper around the session.PutWork method, which sends the
		/// results of a slurpee operation to the Server.
		/// </summary>
		/// <param name="info">The the ClientWorkInfo which triggered the slurpee operation</param>
		private void PutWork ( ClientWorkInfo info )
		{
			session.PutWork ( info );
		} // end method put work
		/// <summary>
		/// Breaks the wait on the activityEvent before making a call to the server.
		/// </summary>
		private void InterruptActivityWait()
		{
			activityEvent.Set();
		} // end interrupt activity wait
		/// <summary>
		/// How long the should be allowed between a call to the server for an activity operation
		/// </summary>
		int ActivityPeriod
		{
			get {
				return Core.Engine.GetEngine().Config.Get(  "PCSession.JobPoller.ActivityPeriod", 1000 );
				
			} set {
				Core.Engine.GetEngine().Config.Set( "PCSession.JobPoller.ActivityPeriod", value );
			}
		} // end period

		/// <summary>
		/// This method is responsible for processing suport tasks.  A support task is deemed to be less critical then an activity taks.
		/// This thread used the supportQueue to process XML-RPC request messages that have been returned from Server, before spawning off a 
		/// slurpee task.
		/// </summary>
		private void SupportThread()
		{
			bool tr = Tracer.PROTOCOL_CLIENT;
			Tracer.TraceIf( tr, "PCSession.JobPoller.SupportThread starting" );
			try
			{
				Thread.CurrentThread.Priority = ThreadPriority.Lowest;
				while ( supportKeepWorking == true ) {
					try {
						ClientWorkInfo clientWorkInfo = null;
						while ( 0 < supportQueue.Count ) {
							clientWorkInfo = supportQueue.Dequeue() as ClientWorkInfo;
							object result = 0;
							if ( null != clientWorkInfo ) {
								result = DoSupport ( clientWorkInfo.Method, clientWorkInfo.Args );
								if ( true == clientWorkInfo.Confirm ) {
									clientWorkInfo.Result = result;
									PutWork( clientWorkInfo );
								} // end if on confirm
							}  // end if null clientWorkInfo test
						}  // end while
					} catch ( Exception e ) {
						Engine.GetEngine().UnexpectedException(e);
					}
					supportEvent.Reset();
					supportEvent.WaitOne ( SupportPeriod * Engine.GetEngine().SleepUnit, false ); // break if signalled
				} // end while
			} // end try
			catch ( ThreadAbortException )
			{
				// exit silently iff called to abort
			} catch ( Exception e ) {
				Engine.GetEngine().UnexpectedException(e);
			} finally {
				bool tr1 = Tracer.SHARING;
				Tracer.TraceIf( tr1, "PCSession.JobPoller.SupportThread finished" );
			}

		} // end support thread 

		/// <summary>
		/// Like the DoActivity, the DoSupport method is used to execute the XML-RPC method invokation received from the ClientWorkInfo object.  It sends this content
		/// to a local method which executes slurpee on the General Information data.
		/// </summary>
		/// <param name="method">The name of the method to be executed.</param>
		/// <param name="parameters">Parameters that the switch need to send along with the slurpee method calls</param>
		/// <returns>True if successful, otherwise throw an exception</returns>
		private object DoSupport( string method, ArrayList parameters )
		{

			bool tr = Tracer.WORK;
			if ( tr ) {
				// getChanges is traced only when periodic tracing is on, which keeps frequent
				// polling calls out of the work trace.
				bool trr = ( Tracer.PERIODIC || method != "syncagent.getChanges" );
				Tracer.FormatIf ( trr, "<== {0}, ARGS={1}", method, parameters );
			}
			object result = true;
			if ( null == session.Slurpee.Handler )  // handler might be null?
			{
				throw new XmlRpcException ( -1, "Not Handled", null );
			} // end if no handler
			try {
				switch ( method ) {
					case "syncagent.getChanges" :
						session.Slurpee.Handler.GetChanges ( (int) parameters[0] );
						break;
					case "syncagent.clientCreated" :
						ClientInfo clientInfo =  new ClientInfo ( (Hashtable) parameters[0] );
						session.Slurpee.Handler.ClientCreated ( clientInfo );
						break;
					case "syncagent.localUserCreated" :
						UserInfo localUserInfo =  new UserInfo ( (Hashtable) parameters[0] );
						session.Slurpee.Handler.LocalUserCreated ( localUserInfo );
						break;
					case "syncagent.remoteUserCreated" :
						Hashtable hashtable = (Hashtable)parameters[0];

						// The guid must arrive as an XML-RPC int and serviceAccountId as a string
						// of digits; any other form throws and is logged by the catch below.
						UserInfo userInfo = new UserInfo(Convert.ToString((int)hashtable["guid"]));
						userInfo.Email = (string)hashtable["email"];
						userInfo.ServiceAccountID = int.Parse((string)hashtable["serviceAccountId"]);
						session.Slurpee.Handler.RemoteUserCreated ( userInfo );
						break;

					case "syncagent.setAlertInfo" :
						session.Slurpee.Handler.SetAlertInfo ( new AlertInfo ( parameters[0] as Hashtable ) );
						break;
					case "syncagent.setApplianceInfo" :
						session.Slurpee.Handler.SetApplianceInfo ( new ApplianceInfo ( (Hashtable) parameters[0] ) );
						break;
					case "syncagent.setAlertList" :
						session.Slurpee.Handler.SetAlertList ( parameters[0] as ArrayList );
						break;
					case "syncagent.setCompletedFiles" :
						// setCompletedFiles has two forms, chosen by argument count; any other
						// count does nothing and still returns true.
						if ( 2 == parameters.Count ) { // two parameter set
							session.Slurpee.Handler.SetCompletedFiles ( parameters[0] as string, parameters[1] as ArrayList );
						} // end if
						if ( 1 == parameters.Count ) // one parameter set
							session.Slurpee.Handler.SetCompletedFiles ( parameters[0] as ArrayList );
						break;
					case "syncagent.fileList" :
						session.Slurpee.Handler.FileList ( parameters[0] as string, parameters[1] as string, parameters[2] as string, parameters[3] as ArrayList );
						break;
					// Accepted and acknowledged with no action taken.
					case "syncagent.monitorListChangedFiles" :
						break;
					case "syncagent.setSubscriptionInfo" :
						session.Slurpee.Handler.SetSubscriptionInfo ( new SubscriptionInfo ( parameters[0] as Hashtable ) );
						break;

					case "sleep" :  // do nothing 
						break;
					default :
						throw new XmlRpcException ( -1, String.Format(" '{0}' Not Implemented", method), null );
				} // end switch
			} catch ( Exception e ) {
				Engine.GetEngine().UnexpectedException(e);
				throw;
			}

			return result;
		} // end the do support method
		
		/// <summary>
		/// Breaks the wait on the supportEvent before making a call to the server.
		/// </summary>
		private void InterruptSupportWait()
		{
			supportEvent.Set();
		} // end interrupt activity wait
		/// <summary>
		/// How long the should be allowed between a call to the server for a support operation
		/// </summary>
		int SupportPeriod
		{
			get {
				return Core.Engine.GetEngine().Config.Get( "PCSession.JobPoller.SupportPeriod", 1000 );
				
			} set {
				Core.Engine.GetEngine().Config.Set( "PCSession.JobPoller.SupportPeriod", value );
			}
		} // end period
    }
}
