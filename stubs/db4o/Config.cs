// Stand-in for the db4o object database's configuration (com.db4o.config): the settings
// SyncEngine makes and the translator interface SyncState implements. The translators change
// how objects are stored and WeakReferences how long handed-out instances are held; the other
// settings are kept and change nothing.
using System;
using System.Collections;

using j4o.io;
using j4o.lang;

namespace com.db4o.config
{
	public class Configuration
	{
		Hashtable classes = new Hashtable();
		bool automaticShutDown;
		bool exceptionsOnNotStorable;
		int messageLevel;
		PrintStream output;
		bool flushFileBuffers;
		internal bool weakReferences = true;

		internal Configuration()
		{
		}

		public void AutomaticShutDown(bool flag)
		{
			automaticShutDown = flag;
		}

		public void ExceptionsOnNotStorable(bool flag)
		{
			exceptionsOnNotStorable = flag;
		}

		public void MessageLevel(int level)
		{
			messageLevel = level;
		}

		public void SetOut(PrintStream stream)
		{
			output = stream;
		}

		public void FlushFileBuffers(bool flag)
		{
			flushFileBuffers = flag;
		}

		public void WeakReferences(bool flag)
		{
			weakReferences = flag;
		}

		public ObjectClass ObjectClass(Type type)
		{
			lock(classes)
			{
				ObjectClass oc = classes[type] as ObjectClass;
				if(oc == null)
					classes[type] = oc = new ObjectClass();
				return oc;
			}
		}

		internal ObjectTranslator TranslatorFor(Type type)
		{
			lock(classes)
			{
				ObjectClass oc = classes[type] as ObjectClass;
				return oc == null ? null : oc.translator;
			}
		}
	}

	public class ObjectClass
	{
		internal ObjectTranslator translator;
		bool cascadeOnActivate;
		bool cascadeOnDelete;
		bool cascadeOnUpdate;
		Hashtable fields = new Hashtable();

		internal ObjectClass()
		{
		}

		/// <summary>
		/// Objects of this class are stored as what the translator's OnStore returns, and
		/// filled again from it with OnActivate.
		/// </summary>
		public void Translate(ObjectTranslator translator)
		{
			this.translator = translator;
		}

		public void CascadeOnActivate(bool flag)
		{
			cascadeOnActivate = flag;
		}

		public void CascadeOnDelete(bool flag)
		{
			cascadeOnDelete = flag;
		}

		public void CascadeOnUpdate(bool flag)
		{
			cascadeOnUpdate = flag;
		}

		public ObjectField ObjectField(string name)
		{
			lock(fields)
			{
				ObjectField field = fields[name] as ObjectField;
				if(field == null)
					fields[name] = field = new ObjectField();
				return field;
			}
		}
	}

	public class ObjectField
	{
		bool indexed;

		internal ObjectField()
		{
		}

		public void Indexed(bool flag)
		{
			indexed = flag;
		}
	}

	public interface ObjectTranslator
	{
		Class StoredClass();
		object OnStore(ObjectContainer container, object obj);
		void OnActivate(ObjectContainer container, object obj, object stored);
	}
}
