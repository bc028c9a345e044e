// Stand-in for the db4o object database's queries (com.db4o.query): a query constrains the
// class of the stored objects and the stored values of their fields, and all its constraints
// must hold.
using System;
using System.Collections;

namespace com.db4o.query
{
	public class Query
	{
		FileContainer container;
		Query root;
		string[] path;
		ArrayList constraints = new ArrayList();

		internal Query(FileContainer container)
		{
			this.container = container;
			root = this;
			path = new string[0];
		}

		Query(Query parent, string field)
		{
			container = parent.container;
			root = parent.root;
			path = new string[parent.path.Length + 1];
			parent.path.CopyTo(path, 0);
			path[parent.path.Length] = field;
		}

		/// <summary>
		/// A query on the named field (public or private, of the class or its bases) of the
		/// objects this one looks at.
		/// </summary>
		public Query Descend(string field)
		{
			return new Query(this, field);
		}

		/// <summary>
		/// A Type keeps the objects of that class (or a subclass); any other value keeps the
		/// objects whose field equals it.
		/// </summary>
		public Constraint Constrain(object value)
		{
			Constraint c = new Constraint(path, value);
			root.constraints.Add(c);
			return c;
		}

		public ObjectSet Execute()
		{
			return container.Find(root.constraints);
		}
	}

	public class Constraint
	{
		string[] path;
		object value;
		bool smaller;

		internal Constraint(string[] path, object value)
		{
			this.path = path;
			this.value = value;
		}

		/// <summary>
		/// The field must be less than the value instead of equal to it.
		/// </summary>
		public Constraint Smaller()
		{
			smaller = true;
			return this;
		}

		internal bool Matches(Record record)
		{
			object stored = record;
			foreach(string field in path)
			{
				Record r = stored as Record;
				// an object without the field doesn't match
				if(r == null || !r.Fields.Contains(field))
					return false;
				stored = r.Fields[field];
			}

			if(value is Type)
			{
				Record r = stored as Record;
				Type type = r == null ? null : FileContainer.TypeOf(r.Type);
				return type != null && ((Type)value).IsAssignableFrom(type);
			}
			if(smaller)
				return stored != null && value != null && stored.GetType() == value.GetType()
					&& ((IComparable)stored).CompareTo(value) < 0;
			return object.Equals(stored, value);
		}
	}
}
