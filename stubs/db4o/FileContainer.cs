// Stand-in for the db4o object database's file container: each stored object is kept as a
// record of its fields' values under an id, queries are answered from the records, and Commit
// writes them all to the file (BinaryFormatter), which OpenFile reads back. While it is open the
// container hands out the same instance for the same stored object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using com.db4o.config;
using com.db4o.query;
using j4o.lang;

namespace com.db4o
{
	/// <summary>
	/// A stored object: its class and the stored values of its fields by name.
	/// </summary>
	[Serializable]
	internal class Record
	{
		public string Type;
		public Hashtable Fields = new Hashtable();
	}

	/// <summary>
	/// The stored form of an object whose class has a translator.
	/// </summary>
	[Serializable]
	internal class Translated
	{
		public string Type;
		public object Stored;
	}

	internal class FileContainer : ExtObjectContainer
	{
		static Hashtable types = new Hashtable();

		string path;
		Configuration config;
		int lastId;
		// committed and uncommitted records; null once closed
		SortedDictionary<int, Record> records;
		// the instances handed out, by id and by object; with weak references those the caller no
		// longer holds go, else they stay until they are deactivated or the container closes
		Dictionary<int, WeakReference> live = new Dictionary<int, WeakReference>();
		Dictionary<int, object> held = new Dictionary<int, object>();
		ConditionalWeakTable<object, object> ids = new ConditionalWeakTable<object, object>();

		internal static FileContainer Open(string path, Configuration config)
		{
			FileContainer fc = new FileContainer();
			fc.path = path;
			fc.config = config;
			if(!File.Exists(path))
			{
				fc.records = new SortedDictionary<int, Record>();
				fc.Commit();
				return fc;
			}

			try
			{
				using(Stream s = File.OpenRead(path))
				{
					object[] state = (object[])new BinaryFormatter().Deserialize(s);
					fc.lastId = (int)state[0];
					fc.records = (SortedDictionary<int, Record>)state[1];
				}
				return fc;
			}
			catch(Exception)
			{
				return null;
			}
		}

		#region ObjectContainer
		/// <summary>
		/// Stores a new object, or the current field values of one stored or handed out before.
		/// </summary>
		public void Set(object obj)
		{
			lock(this)
			{
				Check();
				if(obj == null)
					return;

				object id;
				if(!ids.TryGetValue(obj, out id))
				{
					id = ++lastId;
					Remember((int)id, obj);
				}
				records[(int)id] = (Record)Store(obj, true);
			}
		}

		/// <summary>
		/// Query by example: the objects of the template's class whose fields equal each field
		/// the template sets; a Type gives all of that class, null gives all.
		/// </summary>
		public ObjectSet Get(object template)
		{
			Query q = Query();
			if(template is Type)
				q.Constrain(template);
			else if(template != null)
			{
				q.Constrain(template.GetType());
				foreach(FieldInfo f in Fields(template.GetType()))
				{
					object v = f.GetValue(template);
					if(v != null && IsPlain(v.GetType()) && (v is string || !v.Equals(Activator.CreateInstance(v.GetType()))))
						q.Descend(f.Name).Constrain(v);
				}
			}
			return q.Execute();
		}

		public void Delete(object obj)
		{
			lock(this)
			{
				Check();
				object id;
				if(obj != null && ids.TryGetValue(obj, out id))
				{
					records.Remove((int)id);
					Forget(obj);
				}
			}
		}

		public Query Query()
		{
			return new Query(this);
		}

		public void Commit()
		{
			lock(this)
			{
				Check();
				using(Stream s = File.Create(path))
					new BinaryFormatter().Serialize(s, new object[] { lastId, records });
			}
		}

		/// <summary>
		/// Closes without committing: what was not committed is lost.
		/// </summary>
		public void Close()
		{
			lock(this)
			{
				records = null;
				live.Clear();
				held.Clear();
				ids = new ConditionalWeakTable<object, object>();
			}
		}

		/// <summary>
		/// The container lets go of the object; it stays stored.
		/// </summary>
		public void Deactivate(object obj, int depth)
		{
			lock(this)
			{
				if(obj != null)
					Forget(obj);
			}
		}

		public ExtObjectContainer Ext()
		{
			return this;
		}
		#endregion

		#region ExtObjectContainer
		/// <summary>
		/// Drops the entries of handed-out objects that have been collected.
		/// </summary>
		public void Purge()
		{
			lock(this)
			{
				foreach(int id in new List<int>(live.Keys))
					if(!live[id].IsAlive)
						live.Remove(id);
			}
		}

		/// <summary>
		/// Whether this open container holds the object as one of its stored objects.
		/// </summary>
		public bool IsActive(object obj)
		{
			object id;
			lock(this)
				return obj != null && ids.TryGetValue(obj, out id);
		}
		#endregion

		internal ObjectSet Find(IList constraints)
		{
			lock(this)
			{
				Check();
				Result result = new Result();
				foreach(KeyValuePair<int, Record> entry in records)
				{
					bool match = true;
					foreach(Constraint c in constraints)
						match = match && c.Matches(entry.Value);
					if(match)
						result.Add(Instance(entry.Key));
				}
				return result;
			}
		}

		internal static Type TypeOf(string name)
		{
			lock(types)
			{
				if(!types.Contains(name))
					types[name] = Type.GetType(name);
				return (Type)types[name];
			}
		}

		void Check()
		{
			if(records == null)
				throw new RuntimeException("The database " + path + " is closed.");
		}

		object Instance(int id)
		{
			WeakReference r;
			object obj = live.TryGetValue(id, out r) ? r.Target : null;
			if(obj == null)
			{
				obj = Load(records[id]);
				Remember(id, obj);
			}
			return obj;
		}

		void Remember(int id, object obj)
		{
			live[id] = new WeakReference(obj);
			if(!config.weakReferences)
				held[id] = obj;
			ids.Add(obj, id);
		}

		void Forget(object obj)
		{
			object id;
			if(ids.TryGetValue(obj, out id))
			{
				live.Remove((int)id);
				held.Remove((int)id);
				ids.Remove(obj);
			}
		}

		/// <summary>
		/// The stored form of a value: plain values as they are, a translated class as its
		/// translator's form, other serializable values as a copy, any other object (and the
		/// stored object itself) as a record of its fields.
		/// </summary>
		object Store(object value, bool whole)
		{
			if(value == null || IsPlain(value.GetType()))
				return value;

			ObjectTranslator translator = config.TranslatorFor(value.GetType());
			if(translator != null)
			{
				Translated t = new Translated();
				t.Type = NameOf(value.GetType());
				t.Stored = Store(translator.OnStore(this, value), false);
				return t;
			}

			if(!whole && value.GetType().IsSerializable)
				return Copy(value);

			Record record = new Record();
			record.Type = NameOf(value.GetType());
			foreach(FieldInfo f in Fields(value.GetType()))
				record.Fields[f.Name] = Store(f.GetValue(value), false);
			return record;
		}

		/// <summary>
		/// A new object from its stored form; fields the record lacks keep their default.
		/// </summary>
		object Load(object stored)
		{
			Translated t = stored as Translated;
			if(t != null)
			{
				Type type = TypeOf(t.Type);
				object obj = FormatterServices.GetUninitializedObject(type);
				ObjectTranslator translator = config.TranslatorFor(type);
				if(translator != null)
					translator.OnActivate(this, obj, Load(t.Stored));
				return obj;
			}

			Record record = stored as Record;
			if(record == null)
				return stored == null || IsPlain(stored.GetType()) ? stored : Copy(stored);

			object o = FormatterServices.GetUninitializedObject(TypeOf(record.Type));
			foreach(FieldInfo f in Fields(o.GetType()))
				if(record.Fields.Contains(f.Name))
					f.SetValue(o, Load(record.Fields[f.Name]));
			return o;
		}

		static bool IsPlain(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
				|| type == typeof(decimal) || type == typeof(TimeSpan) || type == typeof(Guid);
		}

		static object Copy(object value)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream m = new MemoryStream();
			formatter.Serialize(m, value);
			m.Position = 0;
			return formatter.Deserialize(m);
		}

		static string NameOf(Type type)
		{
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		/// <summary>
		/// The stored fields: those of the class and its bases, except [NonSerialized] ones.
		/// </summary>
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			Hashtable names = new Hashtable();
			for(Type t = type; t != null && t != typeof(object) && t != typeof(MarshalByRefObject); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!f.IsNotSerialized && !names.Contains(f.Name))
					{
						names[f.Name] = f;
						fields.Add(f);
					}
				}
			}
			return fields;
		}
	}
}
