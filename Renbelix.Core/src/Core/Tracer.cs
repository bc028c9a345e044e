/*
 * Collects trace messages from across the program through static helpers on one shared Tracer.
 * Objects are rendered as text, recursing into maps and lists, and each message is echoed to debug
 * output and a trace log according to engine configuration. Each message is then raised as a
 * remotable event for listeners. The public static bool fields are category switches set by name
 * at run time through SetTraceFlag, or at construction from a comma-separated startup setting;
 * only TIMESTAMPS and THREADING are read in this class. The engine and log are looked up lazily,
 * so tracing works before the engine is configured and reaches the file only once it is.
 */
namespace Renbelix.Core
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Diagnostics;
    using System.Threading;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting.Lifetime;
    using Renbelix.Core.Eventing;

    public class Tracer : MarshalByRefObject
	{

        /// <summary>
        /// All flags start false except TIMESTAMPS, and every public static field is a bool, which
        /// SetTraceFlag and PreEnableFlags rely on when assigning true or false.
        /// </summary>
        public static bool PERIODIC = false;
        public static bool DETAILED = false;
		public static bool PROFILING = false;
        public static bool ACCEPTANCE = false;
        public static bool ALERTS = false;
		public static bool CONNECTION = false;
		public static bool DIAGNOSTIC = false;
		public static bool DISCOVERY = false;
        public static bool DISCOVERY_BROADCAST = false;
        public static bool DISCOVERY_STATE = false;
		public static bool ENGINE = false;
		public static bool ENTITY = false;
        public static bool FILE_MOVER = false;
        public static bool FILE_MOVER_PREVIEWS = false;
        public static bool GUI = false;
        public static bool HEALTH = false;
		public static bool MEMORY = false;
		public static bool MONITOR = false;
        public static bool NAVIGATOR = false;
        public static bool PROBLEM_FILES = false;
        public static bool PROTOCOL_CONFIG = false;
        public static bool PROTOCOL_CLIENT = false;
        public static bool PROTOCOL_USER = false;
        public static bool REMOTING = false;
        public static bool SERVICE = false;
        public static bool SHADOWCOPY = false;
        public static bool SHARING = false;
        public static bool SYNC_DB = false;
        public static bool SYNC_WATCH = false;
        public static bool SYNC_CHANGE = false;
        public static bool SYNC_FILE = false;
        public static bool SYNC_ATTRIBUTE = false;
        public static bool SYNC_SCAN = false;
        public static bool TIMEOUTS = false;
        public static bool TIMESTAMPS = true;
        public static bool THREADING = false;
        public static bool WATCHER = false;
        public static bool WIZARD = false;
        public static bool WORK = false;
        public static bool XMLRPC = false;

        public static bool EXCEPT_BENIGN = false;
        public static bool EXCEPT_SUSPICIOUS = false;

        /// <summary>
        /// Returning null gives the remoting lease an infinite lifetime, so a remote client's proxy
        /// to this tracer does not expire while idle.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Finds the field by exact, case-sensitive name among public fields and sets the static
        /// value through a null target; an unknown name is ignored. For example,
        /// SetTraceFlag("SYNC_DB", true) turns that category on for the whole process.
        /// </summary>
        public void SetTraceFlag(String field, bool newVal)
        {
            FieldInfo info = GetType().GetField(field);
            if (info != null) info.SetValue(null, newVal);
        }

		// singleton instance
		private static Tracer theTracer = new Tracer();

		/// <summary>
		/// Reading startup flags here means they are applied when the shared instance is created
		/// during type initialization.
		/// </summary>
		private Tracer()
        {
            PreEnableFlags();
        }

        public static void Trace(String msg)
		{
			// Re-creates the instance if it is ever null, so the static entry points stay usable.
			if (theTracer==null) theTracer = new Tracer();
			theTracer.OnTrace(msg);
		}

		public static void TraceIf(bool cond, params Object[] items)
		{
			// Items are concatenated only when cond is true, so disabled categories skip the
			// rendering cost.
			if (cond) Trace(items);
		}

        public static void FormatIf(bool cond, String format,
            params Object[] items)
        {
            if (cond) Format(format, items);
        }

        /// <summary>
        /// Each argument is first rendered with ToString at depth 2, so lists and maps expand
        /// inline; Format("{0} items", 3) traces "3 items". Any exception, such as a placeholder
        /// index beyond the argument count, is caught and the message is dropped.
        /// </summary>
        public static void Format(String format, params Object[] items)
        {
            try
            {
                String[] temp = new String[items.Length];
                for (int i = 0; i < items.Length; i++)
                    temp[i] = ToString(items[i]);
                Trace(String.Format(format, temp));
            }
            catch (Exception) { }
        }

		/// <summary>
		/// Concatenates rendered items with no separators: Trace("n=", 5, null) gives
		/// "n=5&lt;null&gt;". Thirty characters per item is only an initial capacity hint.
		/// </summary>
		public static void Trace(params Object[] items)
		{
            StringBuilder sb = new StringBuilder(items.Length * 30);
            foreach (Object current in items)
                sb.Append(ToString(current));
            Trace(sb.ToString());
        }

        public static String ToString(Object obj)
        {
            return ToString(obj, 2);
        }

        public static Tracer GetTracer()
        {
            return theTracer;
        }

        /********************
		 * FILE TRACE
		 ********************/

        // visibility within this class so we can test for being configured yet..
        private Engine _engine;
        /// <summary>
        /// The engine is cached only once GetEngine returns non-null, so the lookup is retried on
        /// each access until the engine exists.
        /// </summary>
        private Engine Engine { get { 
            if (_engine==null) _engine = Engine.GetEngine(); 
            return _engine; } }

        private Log _log;
        /// <summary>
        /// The "Trace" log in the engine's folder is created on first access after the engine
        /// exists; before that it stays null and file output is skipped.
        /// </summary>
        private Log Log { get {
            if (_log==null && Engine!=null)
                _log = new Log(Engine.Folder, "Trace");
                return _log; } }

        public bool EchoToDebug
        {
            get
            {
                // Before the engine or its config is available, messages go to debug output;
                // afterwards the Tracer.EchoToDebug setting decides, defaulting to false.
                if (Engine == null || Engine.Config == null)
                    return true;
                else
                    return Engine.Config.Get("Tracer.EchoToDebug", false);
            }
        }

		public bool EchoToFile
		{
			get
			{
				// File echo stays off until the engine and its config exist and Tracer.EchoToFile
				// is set.
				return Engine!=null && Engine.Config!=null && Engine.Config.Get("Tracer.EchoToFile", false);
			}
		}

        /********************
		 * EVENT SUPPORT
		 ********************/

        public event RemoteEventHandler TraceEvent
        {
            // Synchronized accessors lock on this instance, so concurrent subscribes and
            // unsubscribes don't lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)] add { TraceEvent_ += value; }
            [MethodImpl(MethodImplOptions.Synchronized)] remove { TraceEvent_ -= value; }
        }
        private RemoteEventHandler TraceEvent_;

        protected void OnTrace(String msg)
        {
            // Debug output and the log file receive the undecorated message; the timestamp and
            // thread decoration below apply only to what event listeners see.
            if (EchoToDebug)
            {
                string format = 
                    "Thread({1}/{2}:'{0}') : {3}";
                String temp = String.Format(format,
                    Thread.CurrentThread.Name,
                    AppDomain.GetCurrentThreadId(), Thread.CurrentThread.GetHashCode(),
                    msg);
                Debug.WriteLine(temp);
            }
            // Send to File
            if (EchoToFile && Log != null)
            {
                Log.WriteEntry( msg, 
                    "thread="+Thread.CurrentThread.Name, 
                    "threadID="+AppDomain.GetCurrentThreadId() );
            }
            // Messages starting with one of the four-character markers from
            // ExceptionSeverityPrefix keep the marker first. The UTC timestamp (ddMMMyy HH:mm:ss
            // plus a space) is inserted at index 4 instead of being prepended.
            bool markupMsg = msg.StartsWith("****") || msg.StartsWith("----")
                || msg.StartsWith("~~~~");
            // Add timestamp prefix
            if (TIMESTAMPS)
            {
                String temp = DateTime.UtcNow.ToString("ddMMMyy HH:mm:ss ");
                if (!markupMsg)
                    msg = temp + msg;
                else
                    msg = msg.Insert(4, temp);
            }

            // Wraps the message with the thread id before it and the thread name on a following
            // line.
            if (THREADING)
                msg = String.Format("[Thread {0}] {1}\r\n[Thread Name {2}]",
                    AppDomain.GetCurrentThreadId(),
                    msg, Thread.CurrentThread.Name);

            // Send to Event Listeners (GUI)
            if (TraceEvent_!=null)
				TraceEvent_(new RemoteEventArgs(this, "TraceEvent", msg));
        }

		/// <summary>
		/// depth is the indent width in spaces for entries at this level, and nested collections
		/// get depth+2. Maps are checked before lists, arrays count as lists, and strings fall
		/// through to obj.ToString(). A list holding 7 and a map {k: null}, at depth 2, renders as
		/// "List[2]:\n  [0] = 7\n  [1] = Map[1]:\n    k = &lt;null&gt;".
		/// </summary>
		public static String ToString(Object obj, int depth)
		{
			if (obj==null) return "<null>";
			String indent = new String(' ', depth);

			if (obj is IDictionary)
			{
				IDictionary map = (obj as IDictionary);
				StringBuilder sb = new StringBuilder(String.Format("Map[{0}]:", map.Count));
				foreach (Object key in map.Keys)
					sb.AppendFormat("\n{0}{1} = {2}", indent, key.ToString(), ToString(map[key], depth+2));
				return sb.ToString();
			}
			else if (obj is IList)
			{
				IList list = (obj as IList);
				StringBuilder sb = new StringBuilder(String.Format("List[{0}]:", list.Count));
				int i=0;
				foreach (Object item in list)
					sb.AppendFormat("\n{0}[{1}] = {2}", indent, i++, ToString(item, depth+2));
				return sb.ToString();
			}
			else return obj.ToString();
		}

        /// <summary>
        /// Yields the markers OnTrace recognizes when placing timestamps. Unexpected and Fatal
        /// share "****", and any unlisted severity gets an empty prefix.
        /// </summary>
        public static string ExceptionSeverityPrefix(ExceptionSeverity severity)
        {
            switch (severity)
            {
                default:
                    return "";
                case ExceptionSeverity.Benign:
                    return "~~~~";
                case ExceptionSeverity.Suspicious:
                    return "----";
                case ExceptionSeverity.Unexpected:
                case ExceptionSeverity.Fatal:
                    return "****";
            }
        }

        private void PreEnableFlags()
        {
            try
            {
                if(Engine.GetEngine() != null)
                {
                    // The comma-separated list of flag names comes from the engine's registry
                    // setting; an empty value enables nothing.
                    String list = Engine.GetEngine().Config.GetReg("EnableTraceFlagsAtStartup", String.Empty);
                    if (list.Length > 0)
                    {
                        string[] ThingsToEnable = list.Split(',');

                        foreach (string thingToEnable in ThingsToEnable)
                        {
                            Type type = Type.GetType("Renbelix.Core.Tracer, Renbelix.Core");
                            FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
                            for (int i = 0; i < fields.Length; i++)
                            {
                                // Names match any public static field case-insensitively after
                                // trimming, so "sync_db, Gui" enables SYNC_DB and GUI. Unmatched
                                // names are ignored, and flags are only ever turned on here.
                                if (fields[i].Name.ToLower().Equals(thingToEnable.Trim().ToLower()))
                                {
                                    fields[i].SetValue(null, true);

                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                
                // Any failure while reading or applying the setting is reported as Unexpected
                // rather than thrown, so creating the shared instance still completes.
                Renbelix.Core.Engine.ReportException(e,ExceptionSeverity.Unexpected);
            }
        }

	} // class
} // namespace
