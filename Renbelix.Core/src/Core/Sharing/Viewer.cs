/*
 * Pushes list updates to remote subscribers for one relative folder: SetFilter picks the folder,
 * and UpdateList raises ViewChange only when the given path matches it, with both compared after
 * trimming slashes.
 */
using System;
using System.Collections;

using Renbelix.Core.Eventing;

namespace Renbelix.Core.Sharing
{
	public class Viewer : MarshalByRefObject
	{
		public event RemoteEventHandler ViewChange;
		string filter = null;
		public Viewer()
		{
		}
		
		public override object InitializeLifetimeService()
		{
			return null; // singleton, infinite client-registered lifetime
		}
		
		public void SetFilter(string relpath)
		{
			ClearFilter();
			filter = relpath.Trim('/');
		}
		
		public void ClearFilter()
		{
			filter = null;
		}
		
		internal void UpdateList(string relpath, ArrayList list)
		{
			// Example: filter "a/b" matches "/a/b/", while a null filter matches nothing.
			if (filter == relpath.Trim('/'))
			{
				OnViewChange(filter, list);
			}
		}
		
		protected void OnViewChange(string filter, ArrayList changes)
		{
			if (ViewChange != null)
			{
				ViewChange(new RemoteEventArgs(this, "ViewChange", filter, changes.ToArray(typeof(Hashtable))));
			}
		}

	}
}
