using System;
using System.IO;

namespace Renbelix.Channels.Pipe
{
	/// <summary>
	/// A pipe could not be opened.
	/// </summary>
	public class PipeIOException : IOException
	{
		public PipeIOException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
