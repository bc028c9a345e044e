/*
 * Gathers timing, payload size and error statistics for XML-RPC calls. The global instance has an
 * empty method name and keeps the totals. Through its indexer it lazily creates one child profile
 * per method name, and each public record call updates both the totals and that child while
 * holding a lock on the global instance. ToString formats the counters; only the global instance
 * prints the header and the method-attribution lines, and with detailed set it appends each
 * child's report.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;

namespace Renbelix.Core.XmlRpc
{
	public partial class XmlRpcProfile
	{
		/// <summary>
		/// An empty name marks the global profile, which is what IsGlobal checks.
		/// </summary>
		private string				method				= string.Empty;
		/// <summary>
		/// Starts at creation time but is printed only once lastErrorText is non-empty.
		/// </summary>
		private DateTime			lastErrorTime		= DateTime.UtcNow;
		private string				lastErrorText		= string.Empty;
		private string				lastErrorMethod		= string.Empty;
		private string				lastErrorIgnored	= string.Empty;

		private string				lastTimeoutMethod	= string.Empty;

		private string				maxElapsedMethod	= string.Empty;

		/// <summary>
		/// RequestRate measures from this moment.
		/// </summary>
		private readonly DateTime	start				= DateTime.UtcNow;
		private TimeSpan			timeElapsed			= TimeSpan.Zero;

		private TimeSpan			maxElapsed			= TimeSpan.Zero;
		private TimeSpan			maxTimeout			= TimeSpan.Zero;

		private DateTime			maxOccurred			= DateTime.UtcNow;

		private int					msgsPosted			= 0;
		private int					msgsReceived		= 0;

		private int					webExceptions		= 0;
		private int					otherExceptions		= 0;

		private int					timeouts			= 0;
		private int					timeoutsIgnored		= 0;

		private long				bytesSent			= 0;
		private long				maxBytes			= 0;

		/// <summary>
		/// Maps method name to child profile; Hashtable compares string keys case-sensitively.
		/// </summary>
		private Hashtable methodData = new Hashtable();

		public XmlRpcProfile()
		{}

		public void ResponseReceived( TimeSpan elapsed, long bytes, string method )
		{
			lock( this )
			{
				ResponseReceived( elapsed, bytes );
				this[method].ResponseReceived( elapsed, bytes );

				// If this call's time equals the stored maximum, the method is credited as
				// slowest; a later call with an equal time takes over that credit.
				if ( this.maxElapsed == elapsed )
				{
					this.maxElapsedMethod = method;
					this.maxOccurred      = DateTime.UtcNow;
				}
			}
		}

		public void ErrorReceived( WebException ex, TimeSpan elapsed, long bytes, string method, 
			bool isTimeout, bool ignoreTimeouts )
		{
			lock( this )
			{
				ErrorReceived( ex, elapsed, bytes, isTimeout, ignoreTimeouts );
				this[method].ErrorReceived( ex, elapsed, bytes, isTimeout, ignoreTimeouts );
                
				// A timeout sets the last timed-out method, and also the last ignored one when
				// ignoreTimeouts is set; any other web error sets lastErrorMethod instead.
				if ( isTimeout )
				{
					lastTimeoutMethod = method;

					if ( ignoreTimeouts )
						lastErrorIgnored = method;
				}
				else
				{
					lastErrorMethod = method;
				}
			}
		}

		public void ErrorReceived( Exception ex, TimeSpan elapsed, long bytes, string method )
		{
			lock( this )
			{
				ErrorReceived( ex, elapsed, bytes );
				this[method].ErrorReceived( ex, elapsed, bytes );

				this.lastErrorMethod = method;
			}
		}

		public string ToString( bool detailed )
		{
			// The initial capacity of 4 KB only avoids regrowth for typical reports.
			StringBuilder sb = new StringBuilder( 4 * 1024 );

			try
			{
				// The child profiles are locked in turn inside this lock while they format.
				lock( this )
				{
					if ( this.IsGlobal )
						sb.Append( "XML RPC Profiling [Thread " ).Append( AppDomain.GetCurrentThreadId() ).Append( "]\r\nGlobal Counts" );

					sb.Append( "\r\n  Requests Posted: " ).Append( msgsPosted ).Append( ", Received: " ).Append( msgsReceived ).Append( ", Rate: " ).Append( RequestRate ).Append( " msg/hour" )
						.Append( "\r\n  Times: Avg: " ).Append( AverageElapsed ).Append( ", Max: " ).Append( this.maxElapsed ).Append( ", Timeout: " ).Append( this.maxTimeout )
						.Append( "\r\n  Longest wait at: " ).Append( this.maxOccurred.ToLocalTime() );

					if ( this.IsGlobal )
						sb.Append( "\r\n  Guilty Methods:  Slowest: " ).Append( this.maxElapsedMethod ).Append( ", Timed Out: " ).Append( this.lastTimeoutMethod );

					sb.Append( "\r\n  Content Bytes: " ).Append( FormatBytes( bytesSent ) ).Append( ", Max: " ).Append( FormatBytes( maxBytes ) )
						.Append( "\r\n  Exceptions: "  ).Append( webExceptions + otherExceptions ).Append( ", Timeouts: " ).Append( this.timeouts ).Append( ", Ignored: " ).Append( this.timeoutsIgnored );

					if ( this.IsGlobal && 0 < this.lastErrorIgnored.Length )
						sb.Append( ", Last: " ).Append( this.lastErrorIgnored );

					sb.Append( ", Web: "   ).Append( webExceptions   ).Append( ", Other: " ).Append( this.otherExceptions );

					if ( 0 < this.lastErrorText.Length )
					{
						sb.Append( "\r\n  Last Error:" ).Append( " Time: " ).Append( this.lastErrorTime.ToLocalTime() );

						if ( this.IsGlobal )
							sb.Append( ", Method: " ).Append( this.lastErrorMethod );

						sb.Append( "\r\n  Error:\r\n  " ).Append( this.lastErrorText );
					}

					// Children have non-empty names, so their ToString(false) output leaves out
					// the header and attribution lines.
					if ( detailed )
					{
						foreach( DictionaryEntry de in this.methodData )
						{
							XmlRpcProfile profile = (XmlRpcProfile) de.Value;
							sb.Append( "\r\nMethod: " ).Append( de.Key ).Append( profile.ToString( false ) );
						}
					}
				}
			}
			catch( Exception ex )
			{
				// Formatting errors are appended to the text, so the caller always gets a string
				// back.
				sb.Append( "Error formatting profiling data: " ).Append( ex );
			}

			return sb.ToString();
		}

		private void ErrorReceived( Exception ex, TimeSpan elapsed, long bytes )
		{
			// A failed call counts as posted but not received, so its elapsed time never enters
			// AverageElapsed.
			msgsPosted++;
			
			bytesSent += bytes;
			maxBytes   = Math.Max( bytes, maxBytes );

			otherExceptions++;
			lastErrorTime = DateTime.UtcNow;

			lastErrorText = ex.ToString();
		}

		private XmlRpcProfile( string method )
		{
			this.method = method;
		}

		/// <summary>
		/// Creates the child on first lookup. The indexer takes no lock itself; the public callers
		/// already hold the lock on this instance.
		/// </summary>
		private XmlRpcProfile this[ string method ]
		{
			get
			{
				XmlRpcProfile profile = (XmlRpcProfile)this.methodData[method];

				if ( profile == null )
				{
					profile = new XmlRpcProfile( method );
					this.methodData[method] = profile;
				}

				return profile;
			}
		}

		private bool IsGlobal
		{
			get
			{
				return this.method.Length == 0;
			}
		}

		private long RequestRate
		{
			get
			{
				long rate = 0;
				TimeSpan duration = DateTime.UtcNow - start;

				if ( duration != TimeSpan.Zero )
					rate = 3600L * TimeSpan.TicksPerSecond * msgsPosted / duration.Ticks;

				return rate;
			}
		}

		private TimeSpan AverageElapsed
		{
			get
			{
				TimeSpan avg = TimeSpan.Zero;

				// Averages only over received responses: 5 s over 4 gives 1.25 s, and zero
				// received gives zero.
				if ( 0 < this.msgsReceived )
					avg = new TimeSpan( this.timeElapsed.Ticks / this.msgsReceived );

				return avg;
			}
		}

		/// <summary>
		/// Shows one truncated decimal digit. For example, 1536 gives kb=1 and 512·10/1024=5, so
		/// "1.5 Kb"; 1100 gives "1.0 Kb"; 3670016 gives kb=3584, mb=3, so "3.5 Mb".
		/// </summary>
		private static string FormatBytes( long bytes )
		{
			string text = "";

			if ( bytes < 1024 )
				text = String.Format( "{0} bytes", bytes );
			else
			{
				long kb = bytes / 1024;
				if ( kb < 1024 )
					text = String.Format( "{0}.{1} Kb", kb, (bytes % 1024) * 10 / 1024 );
				else
				{
					long mb = kb / 1024;
					text = String.Format( "{0}.{1} Mb", mb, (kb % 1024) * 10 / 1024 );
				}
			}

			return text;
		}
	}
}
