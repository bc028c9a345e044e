using System;
using System.Net;

namespace Renbelix.Core.XmlRpc
{
	/// <summary>
	/// The counting half of XmlRpcProfile: what each reply or web error adds to a profile.
	/// </summary>
	public partial class XmlRpcProfile
	{
		/// <summary>
		/// A reply counts as posted and received, and its wait goes into the average and the
		/// maximum.
		/// </summary>
		private void ResponseReceived( TimeSpan elapsed, long bytes )
		{
			msgsPosted++;
			msgsReceived++;

			bytesSent += bytes;
			maxBytes   = Math.Max( bytes, maxBytes );

			timeElapsed += elapsed;
			if ( maxElapsed <= elapsed )
			{
				maxElapsed  = elapsed;
				maxOccurred = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// A web error counts as posted but not received; a timeout is also counted, with the
		/// longest one kept, and so is a timeout that the caller ignores.
		/// </summary>
		private void ErrorReceived( WebException ex, TimeSpan elapsed, long bytes, bool isTimeout, bool ignoreTimeouts )
		{
			msgsPosted++;

			bytesSent += bytes;
			maxBytes   = Math.Max( bytes, maxBytes );

			webExceptions++;
			if ( isTimeout )
			{
				timeouts++;
				if ( ignoreTimeouts )
					timeoutsIgnored++;
				if ( maxTimeout < elapsed )
					maxTimeout = elapsed;
			}

			lastErrorTime = DateTime.UtcNow;
			lastErrorText = ex.ToString();
		}
	}
}
