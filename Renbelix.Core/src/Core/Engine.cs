/*
 * Runs one engine per process that owns a data folder, a config, an event log and a set of
 * entities, and exposes them to other processes over named-pipe remoting. The constructor
 * publishes the engine in a static field, prepares folder, config and log, then builds each entity
 * by reflection with the engine as its argument. Startup registers the server pipe channel, starts
 * entities when AutoStart is set, fires Started and records the version; Shutdown stops entities
 * in reverse order, withdraws them from remoting and fires Stopped. Exceptions are routed by
 * severity to the engine log, the system event log and the tracer, and FatalException ends in
 * Shutdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Reflection;
using Renbelix.Channels.Pipe;
using Renbelix.Util;

namespace Renbelix.Core
{
	public class Engine : MarshalByRefObject
	{
        /// <summary>
        /// Holds the single engine of the process; GetEngine returns it to static reporters and to
        /// Invoker, and DestroyEngine clears it.
        /// </summary>
        private static Engine theEngine = null;

        public enum LogType { Success, Fail, Info, Warning, Error }

        /// <summary>
        /// Cached across calls: Startup and GetRemoteEntity for non-client apps share this field,
        /// so whichever runs first creates the channel and the other reuses it.
        /// </summary>
        private static PipeChannel _remotingChannel = null;
        /// <summary>
        /// Only used by GetRemoteEntity when the app name matches the client application name it
        /// tests for.
        /// </summary>
        private static PipeChannel _clientChannel = null;

		private Instance	instance;
		private DirectoryInfo folder;
		private Config		appConfig;
		private Log			eventLog;
		private Entity[]	entities;
		private bool		autoStart = false;
		private Exception	lastError = null;

		#region Constructor and destructor

		/// <summary>
		/// Each entity type needs a constructor whose single parameter type is exactly this
		/// object's runtime type, because GetType() is used for the lookup rather than
		/// typeof(Engine).
		/// </summary>
		public Engine(Instance instance, Type[] entities)
		{
			this.instance = instance;

			// Throws before the static field is assigned, so an engine already published stays the
			// one GetEngine returns.
			if ( this.instance.State != InstanceState.Idle )
				throw new ApplicationException("Another instance");

			// Assigned before the try block so that exception reporting during construction can
			// find this engine through GetEngine.
			theEngine = this;

			try
			{
				// Machine-wide instances keep their files under the common application data
				// folder; any other type uses the per-user local folder.
				if ( this.Instance.Type == InstanceType.Machine )
					folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Renbelix"));
				else
					folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Renbelix"));
				
				if ( ! folder.Exists )
					folder.Create();

				appConfig = new Config(folder, this.Instance);
				
                eventLog = new Log(folder, this.Instance.Name + ".Events");

				// Entities keep the order of the given types, which Startup uses when starting
				// them and Shutdown reverses when stopping them.
				this.entities = new Entity[entities.Length];
				for ( int i=0; i<entities.Length; i++ )
				{
					// A type without the matching constructor yields null here, so the Invoke call
					// below throws and construction is handled as fatal.
					ConstructorInfo ctor = entities[i].GetConstructor( new Type[] { GetType() } );
					this.entities[i] = (Entity)ctor.Invoke( new Object[] { this } );
				}
			}
			catch ( Exception ex )
			{
				// Failures do not reach the caller: the constructor returns an engine that has
				// already run Shutdown, and LastException holds the cause.
				FatalException(ex);
			}
		}

        public static Engine GetEngine()
        {
            return theEngine;
        }

        /// <summary>
        /// Disposes the instance so a new engine can pass the idle-state check, then forces a
        /// collection and waits for finalizers before returning.
        /// </summary>
        public static void DestroyEngine()
        {
            if (theEngine != null)
            {
                theEngine.Instance.Dispose();
                theEngine = null;

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
		#endregion

		#region Startup and shutdown

		public void Startup()
		{
			try
			{
				Tracer.FormatIf(true, "Starting {0} Engine...", Name);

                // Start the remoting server
                CreateChannel(ref _remotingChannel, Name);

                // Start entities
                if ( AutoStart )
				{
					// Entities are started only when AutoStart was set before Startup; otherwise
					// they exist but stay stopped.
					for ( int i=0; i<entities.Length; i++ )
					{
						Tracer.FormatIf(Tracer.ENGINE, "Starting {0} Entity", entities[i].Name);
						entities[i].Start();
					}
				}

                OnStarted();

				LogEvent(LogType.Success, Name, "Started");
				
				// Stored under the key Name + ".Version", taken from the file version of the
				// process's main module.
				Config.Set(Name + ".Version", Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion);
			}
			catch ( Exception ex )
			{
				FatalException(ex);
			}
		}

		public void Shutdown(string reason)
		{
			Tracer.FormatIf(Tracer.ENGINE, "Engine.Shutdown('{0}')", reason);

			if ( entities != null )
			{
				// Walks backwards so the last-constructed entity stops first; each entity's
				// failure is reported as benign and the loop goes on to the next.
				for ( int i=entities.Length-1; i>=0; i-- )
				{
					try
					{
						entities[i].Stop();
						// Withdrawn from remoting only here, so an entity that stops and starts
						// itself stays reachable, and a later engine in this process can export its own.
						RemotingServices.Disconnect(entities[i]);
					}
					catch ( Exception ex )
					{
						BenignException(ex);
					}
				}
			}

			try
			{
				// Runs even when every entity failed to stop, so Stopped is always fired and
				// logged.
				OnStopped();
				LogEvent(LogType.Success, Name, "Shutdown: " + reason);
			}
			catch ( Exception e )
			{
				BenignException(e);
			}
		}

		#endregion

        #region Logging and exception handling

        public string LogFilename
		{
			get { return eventLog.Filename;}
		}
		
		/// <summary>
		/// Writing is controlled by the config key Name + ".LogEvents", which defaults to true when
		/// absent.
		/// </summary>
		public void LogEvent(LogType type, string source, string text)
		{
            if ( Config.Get(Name + ".LogEvents", true) )
                eventLog.WriteEntry(text, "type=" + type, "source=" + source);
		}

        /// <summary>
        /// The event source is the engine's name when an engine exists; it is registered under the
        /// Application log on first use, and any failure, such as lacking rights to create the
        /// source, is written to the engine's own log instead.
        /// </summary>
        public static void SystemLogEvent(System.Diagnostics.EventLogEntryType type, string sEvent, int eventID)
        {
            try
            {
                string appName = "Renbelix";
                if ( GetEngine() != null )
                    appName = GetEngine().Name;

                string logName = "Application";

                if ( !EventLog.SourceExists(appName) )
                    EventLog.CreateEventSource(appName, logName);

                EventLog.WriteEntry(appName, sEvent, type);
            }
            catch ( Exception ex )
            {
                Engine engine = GetEngine();
                if ( engine != null )
                    engine.LogEvent(LogType.Error, engine.Name,
                        "Unable to write event '" + type + " - " + sEvent + "' to System Event Log: \n" + ex);
            }
        }

        /// <summary>
        /// Order matters: the error is recorded before Error fires so handlers can read
        /// LastException, and the report is written before Shutdown tears entities down.
        /// </summary>
        public void FatalException(Exception ex)
        {
            lastError = ex;
            OnError();
            ReportException(ex, ExceptionSeverity.Fatal);
			Shutdown("Fatal Exception: " + ex);
		}

        /// <summary>
        /// Benign and Suspicious become Information, Fatal becomes Error, and Unexpected or any
        /// other value becomes Warning.
        /// </summary>
        private static System.Diagnostics.EventLogEntryType SystemEventEntryTypeForSeverity(ExceptionSeverity severity)
        {
            switch ( severity )
            {
            case ExceptionSeverity.Benign:
            case ExceptionSeverity.Suspicious:
                return EventLogEntryType.Information;

            case ExceptionSeverity.Fatal:
                return EventLogEntryType.Error;

            case ExceptionSeverity.Unexpected:
            default:
                return EventLogEntryType.Warning;
            }
        }

        private static LogType LogTypeForSeverity(ExceptionSeverity severity)
        {
            switch ( severity )
            {
            case ExceptionSeverity.Benign:
            case ExceptionSeverity.Suspicious:
                return LogType.Info;

            case ExceptionSeverity.Unexpected:
                return LogType.Warning;

            case ExceptionSeverity.Fatal:
            default:
                return LogType.Error;
            }
        }

        /// <summary>
        /// Only Fatal and Unexpected reach the engine log; for example a Suspicious exception is
        /// traced at most and never written there.
        /// </summary>
        private static bool SendToEventLog(ExceptionSeverity severity)
        {
            return severity == ExceptionSeverity.Fatal || severity == ExceptionSeverity.Unexpected;
        }

        private static bool SendToSystemEventLog(ExceptionSeverity severity)
        {
            return severity == ExceptionSeverity.Fatal;
        }

        /// <summary>
        /// Does nothing while no engine exists; a null description becomes "N/A", and every failure
        /// inside is swallowed so reporting cannot throw into the caller.
        /// </summary>
        public static void ReportException(Exception ex, ExceptionSeverity severity, string extraDescription)
        {
            try
            {
                if ( extraDescription == null )
                    extraDescription = "N/A";

                string message = String.Format(
                    "{0}{1} Exception.  Details:{2}\nDescription:{3}\nThreadName='{4}' SysThreadID={5}",
                    Tracer.ExceptionSeverityPrefix(severity),
                    severity.ToString(),
                    ex,
                    extraDescription,
                    Thread.CurrentThread.Name,
                    AppDomain.GetCurrentThreadId()
                    );

                string eventMsg = severity.ToString()
                    + " Exception: " + ex + " Description=" + extraDescription;

                Engine engine = GetEngine();
                if ( engine != null )
                {
                    if ( SendToEventLog(severity) )
                        engine.LogEvent(LogTypeForSeverity(severity), engine.Name, eventMsg);

                    if ( SendToSystemEventLog(severity) )
                        SystemLogEvent(SystemEventEntryTypeForSeverity(severity), eventMsg, 0);

                    // Benign and Suspicious exceptions are traced only when their tracer flags are
                    // on; Unexpected and Fatal are always traced.
                    bool trace =
                        (severity == ExceptionSeverity.Benign ? Tracer.EXCEPT_BENIGN :
                         severity == ExceptionSeverity.Suspicious ? Tracer.EXCEPT_SUSPICIOUS : true);

                    Tracer.TraceIf(trace, message);
                }
            }
            catch (Exception )
            {
                // Nowhere else we can go with this.
            }
        }

        public static void ReportException(Exception ex, ExceptionSeverity severity)
        {
            ReportException(ex, severity, null);
        }

        /// <summary>
        /// Severity defaults to Unexpected, which logs a Warning entry but skips the system event
        /// log.
        /// </summary>
        public static void ReportException(Exception ex)
        {
            ReportException(ex, ExceptionSeverity.Unexpected);
        }

        public static void SuspiciousException(Exception ex)
        {
            ReportException(ex, ExceptionSeverity.Suspicious);
        }

        public static void SuspiciousException(Exception ex, string extraInfo)
        {
            ReportException(ex, ExceptionSeverity.Suspicious, extraInfo);
        }

        public static void BenignException(Exception ex)
        {
            ReportException(ex, ExceptionSeverity.Benign);
        }

        public static void BenignException(Exception ex, string extraInfo)
        {
            ReportException(ex, ExceptionSeverity.Benign, extraInfo);
        }

        public void UnexpectedException(Exception ex)
        {
            ReportException(ex, ExceptionSeverity.Unexpected);
        }

        #endregion

        #region Remote events

        public event EventHandler Started;
        /// <summary>
        /// Handlers run synchronously on the calling thread through Invoker, which removes any
        /// remote handler that keeps failing.
        /// </summary>
        protected void OnStarted()
        {
            if ( Started != null )
                Invoker.FireRemoteEvent(this, "Started", Started, new object[] { this, EventArgs.Empty });
        }

        public event EventHandler Stopped;
        protected void OnStopped()
        {
            if ( Stopped != null )
                Invoker.FireRemoteEvent(this, "Stopped", Stopped, new object[] { this, EventArgs.Empty });
        }

        public event EventHandler Error;
        protected void OnError()
        {
            if ( Error != null )
                Invoker.FireRemoteEvent(this, "Error", Error, new object[] { this, EventArgs.Empty });
        }

        public event EventHandler Suspending;
        
        public event EventHandler Resuming;

        /// <summary>
        /// QuerySuspend raises Suspending; a failed suspend query or a resume raises Resuming, and
        /// other statuses are ignored. Handlers are called directly, so an exception in one reaches
        /// the caller.
        /// </summary>
        public void OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            switch ( powerStatus )
            {
            case PowerBroadcastStatus.QuerySuspend:
                if ( Suspending != null )
                    Suspending(this, EventArgs.Empty);
                break;

            case PowerBroadcastStatus.QuerySuspendFailed:
            case PowerBroadcastStatus.ResumeSuspend:
                if ( Resuming != null )
                    Resuming(this, EventArgs.Empty);
                break;

            }
        }

		#endregion

		#region Entities

        /// <summary>
        /// Matches names with a case-sensitive Equals and returns the first match, or null when
        /// none matches.
        /// </summary>
        public Entity GetLocalEntity(string name)
        {
            foreach ( Entity entity in entities )
            {
                if ( entity.Name.Equals(name) )
                    return entity;
            }

            return null;
        }

        /// <summary>
        /// Returns null without touching remoting when the target app is not running.
        /// </summary>
        public static Entity GetProcessEntity(string appName, string name)
        {
            if ( !Instance.IsAppRunning(appName) )
                return null;

            string uri = String.Format("pipe://{0}/{1}", appName, name);
            return GetRemoteEntity(appName, uri);
        }


        /// <summary>
        /// A channel must be registered before the proxy is used; the client app gets its own
        /// channel named "ClientPipe", other apps share the server channel.
        /// </summary>
        public static Entity GetRemoteEntity(string appName, string uri)
        {
            if ( appName == "Renbelix.Client" )
                CreateChannel(ref _clientChannel, "ClientPipe");
            else
                CreateChannel(ref _remotingChannel, "ServerPipe");

            // Mono casts the proxy of a well-known object only to the class it was made for, so the
            // entity is asked for its reference, whose proxy knows the entity's own class
            Entity entity = Activator.GetObject(typeof(Entity), uri) as Entity;
            // The proxy from GetObject does not contact the server; the CreateObjRef call is the
            // first remote call, so an unreachable entity fails here.
            return RemotingServices.Unmarshal(entity.CreateObjRef(typeof(Entity))) as Entity;
        }
		#endregion

        #region Utility functions

        /// <summary>
        /// Both a missing framework component and a check that cannot run produce a warning in the
        /// engine log and trace; neither stops the engine.
        /// </summary>
        private void CheckForProblemEnvironment()
        {
            try
            {
                if ( ! GenUtil.IsNetfx11SP1Installed() )
                {
                    string warning = "Required component .NET Framework 1.1 SP1 not detected - please advise user to upgrade system.";
                    LogEvent(LogType.Warning, Name, warning);
                    Tracer.Trace(warning);
                }
            }
            catch ( Exception ex )
            {
                Engine.SuspiciousException(ex, "Checking for NET 1.1 SP1");
                string warning = "Could not confirm .NET Framework 1.1 SP1 is present - please advise user to confirm.";
                LogEvent(LogType.Warning, Name, warning);
                Tracer.Trace(warning);
            }
        }

        /// <summary>
        /// Returns at once if the field already holds a channel or one is registered under this
        /// name; otherwise builds a pipe channel whose pipe name is the given name.
        /// </summary>
        private static void CreateChannel(ref PipeChannel channel, string name)
        {
            if ( channel == null )
                channel = ChannelServices.GetChannel(name) as PipeChannel;

            if ( channel != null )
                return;

            IDictionary properties = new Hashtable();
            properties["name"] = "Pipe";
            properties["pipe"] = name;

            BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
            // Full filter level lets the server deserialize delegates and object references, which
            // remote clients send when they hook events.
            serverFormatter.TypeFilterLevel = TypeFilterLevel.Full;

            // At most three attempts with a two-second pause after each failure, so a persistent
            // failure costs about six seconds before being treated as fatal.
            for ( int retries=0; channel == null && retries < 3; retries++ )
            {
                try
                {
                    channel = new PipeChannel(
                        properties,
                        new BinaryClientFormatterSinkProvider(),
                        serverFormatter);
                }
                catch ( Exception e )
                {
                    Engine.ReportException(e, ExceptionSeverity.Suspicious, "Exception creating PipeChannel");
                    Thread.Sleep(2000);
                }
            }

            // With no engine yet, nothing is reported and the field stays null, so the next call
            // tries again.
            if ( channel == null )
            {
                Engine engine = GetEngine();
                if ( engine != null )
                    engine.FatalException(new ApplicationException("Unable to acquire remoting channel"));
                return;
            }

            try
            {
                // A registration failure is only reported; the field keeps the channel, so later
                // calls return early and do not retry registration.
                ChannelServices.RegisterChannel(channel);
            }
            catch ( RemotingException re )
            {
                Engine.ReportException(re, ExceptionSeverity.Suspicious, "Exception registering remoting channel");
            }
        }
        #endregion

        #region Properties

        public bool AutoStart
		{
			get { return autoStart; }
			set { autoStart = value; }
		}

		public DirectoryInfo Folder
		{
			get { return folder; }
		}

		public Config Config
		{
			get { return appConfig; }
		}
		
		public Instance Instance
		{
			get { return instance; }
		}

		public string Name
		{
			get { return Instance.Name; }
		}

		public int SleepUnit
		{
			get { return 1; }
		}

		public Exception LastException
		{
			get { return lastError; }
		}
		#endregion
	}
}
