// Stand-in for the db4o object database: its entry point and the container and result-set
// interfaces (com.db4o), with only the members that Renbelix.Core calls.
using System;
using System.Collections;

using com.db4o.config;
using com.db4o.query;

namespace com.db4o
{
	public static class Db4o
	{
		static Configuration config = new Configuration();

		/// <summary>
		/// The one configuration that every container opened afterwards uses.
		/// </summary>
		public static Configuration Configure()
		{
			return config;
		}

		/// <summary>
		/// Opens the file, creating it when it doesn't exist; null when the file can't be read.
		/// </summary>
		public static ObjectContainer OpenFile(string path)
		{
			return FileContainer.Open(path, config);
		}
	}

	public interface ObjectContainer
	{
		void Set(object obj);
		ObjectSet Get(object template);
		void Delete(object obj);
		Query Query();
		void Commit();
		void Close();
		void Deactivate(object obj, int depth);
		ExtObjectContainer Ext();
	}

	public interface ExtObjectContainer : ObjectContainer
	{
		void Purge();
		bool IsActive(object obj);
	}

	public interface ObjectSet : IList
	{
		bool HasNext();
		object Next();
		void Reset();
		int Size();
	}

	/// <summary>
	/// The objects a query found, in the order they were first stored.
	/// </summary>
	internal class Result : ArrayList, ObjectSet
	{
		int next;

		public bool HasNext()
		{
			return next < Count;
		}

		public object Next()
		{
			return this[next++];
		}

		public void Reset()
		{
			next = 0;
		}

		public int Size()
		{
			return Count;
		}
	}
}
