// Stand-in for the Java-style runtime types that the db4o object database brings along
// (j4o.lang, j4o.io), with only what Renbelix.Core uses.
using System;
using System.IO;

namespace j4o.lang
{
	/// <summary>
	/// A class, as a translator names the class of its stored form.
	/// </summary>
	public class Class
	{
		internal readonly Type type;

		public Class(Type type)
		{
			this.type = type;
		}
	}

	/// <summary>
	/// Thrown by the database, e.g. when a closed container is used.
	/// </summary>
	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message)
		{
		}
	}
}

namespace j4o.io
{
	/// <summary>
	/// An output stream over a TextWriter, as the database's message output.
	/// </summary>
	public class PrintStream
	{
		internal readonly TextWriter writer;

		public PrintStream(TextWriter writer)
		{
			this.writer = writer;
		}
	}
}
