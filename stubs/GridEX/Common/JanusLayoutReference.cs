// Stand-in for Janus.Windows.Common.Layouts' JanusLayoutReference and its collection: an object
// (an image) that a grid layout string refers to by name. They are kept with the layout.
using System.Collections;

namespace Janus.Windows.Common.Layouts
{
	public class JanusLayoutReference
	{
		public readonly string Name;
		public readonly object Instance;

		public JanusLayoutReference(string name, object instance)
		{
			Name = name;
			Instance = instance;
		}
	}

	public class JanusLayoutReferenceCollection : CollectionBase
	{
		public void AddRange(JanusLayoutReference[] references)
		{
			foreach (JanusLayoutReference reference in references)
				List.Add(reference);
		}
	}
}
