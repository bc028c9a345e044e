using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using Renbelix.Protocol;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// A node of the client's document tree: a bag of named properties and a roster of children
	/// keyed by name. Setting a property raises PropertyChanged on the node and on each of its
	/// ancestors; adding and removing children raise RosterAdd and RosterDelete.
	/// </summary>
	public class ENode
	{
		public delegate void PropertyChangedHandler(ENode node, string property, object newValue, bool isPulse);
		public delegate void RosterHandler(ENode node, ENode child);

		/// <summary>
		/// Raised for a change of this node's properties or of any descendant's; the node passed
		/// is the one that changed.
		/// </summary>
		public event PropertyChangedHandler PropertyChanged;
		public event RosterHandler RosterAdd;
		public event RosterHandler RosterDelete;
		/// <summary>
		/// Bracket a batch of roster changes; nested batches raise only the outer pair.
		/// </summary>
		public event EventHandler BeginUpdate;
		public event EventHandler EndUpdate;

		/// <summary>
		/// The parent, which property changes bubble to. A shared node (a share listed under
		/// several views) is moved to the view that lists it.
		/// </summary>
		protected internal ENode parentNode;
		/// <summary>
		/// The children by name, in the order they were added.
		/// </summary>
		protected readonly OrderedDictionary children = new OrderedDictionary();

		private readonly string name;
		private readonly Hashtable properties = new Hashtable();
		private int updateDepth = 0;
		private bool navigable = true;

		/// <summary>
		/// The node is not added to the parent's roster here: the parent does that with AddChild.
		/// </summary>
		public ENode(ENode parent, string name)
		{
			this.parentNode = parent;
			this.name = name;
			this.properties["DisplayName"] = name;
		}

		/// <summary>
		/// A property by name; null when it was never set.
		/// </summary>
		public object this[string key]
		{
			get { lock (properties) return properties[key]; }
			set
			{
				lock (properties)
				{
					if (value == null)
						properties.Remove(key);
					else
						properties[key] = value;
				}
				OnChanged(this, key, value, false);
			}
		}

		/// <summary>
		/// Raises PropertyChanged here, then passes the change to the parent.
		/// </summary>
		protected virtual void OnChanged(ENode node, string property, object newValue, bool isPulse)
		{
			PropertyChangedHandler handler = PropertyChanged;
			if (handler != null)
				handler(node, property, newValue, isPulse);
			if (parentNode != null)
				parentNode.OnChanged(node, property, newValue, isPulse);
		}

		/// <summary>
		/// Raises every property again with its current value, flagged as a pulse.
		/// </summary>
		public void PulseEvents()
		{
			DictionaryEntry[] entries;
			lock (properties)
			{
				entries = new DictionaryEntry[properties.Count];
				properties.CopyTo(entries, 0);
			}
			foreach (DictionaryEntry entry in entries)
				OnChanged(this, (string) entry.Key, entry.Value, true);
		}

		protected void OnBeginUpdate()
		{
			if (++updateDepth == 1 && BeginUpdate != null)
				BeginUpdate(this, EventArgs.Empty);
		}

		protected void OnEndUpdate()
		{
			if (--updateDepth == 0 && EndUpdate != null)
				EndUpdate(this, EventArgs.Empty);
		}

		#region Children

		public ENode Parent
		{
			get { return parentNode; }
		}

		/// <summary>
		/// A snapshot, so the roster may change while it is walked.
		/// </summary>
		public ENode[] Children
		{
			get
			{
				lock (children)
				{
					ENode[] nodes = new ENode[children.Count];
					children.Values.CopyTo(nodes, 0);
					return nodes;
				}
			}
		}

		public int NumChildren
		{
			get { return children.Count; }
		}

		/// <summary>
		/// A child already listed under the same name is taken out first.
		/// </summary>
		public void AddChild(ENode child)
		{
			ENode old = FindChild(child.Name);
			if (old != null)
				RemoveChild(old);
			lock (children)
				children[child.Name] = child;
			if (RosterAdd != null)
				RosterAdd(this, child);
		}

		/// <summary>
		/// Does nothing for a node that is not listed here.
		/// </summary>
		public void RemoveChild(ENode child)
		{
			lock (children)
			{
				if (child == null || children[child.Name] != child)
					return;
				children.Remove(child.Name);
			}
			if (RosterDelete != null)
				RosterDelete(this, child);
		}

		public ENode FindChild(string name)
		{
			lock (children)
				return children[name] as ENode;
		}

		public void ClearChildren()
		{
			foreach (ENode child in Children)
				RemoveChild(child);
		}

		/// <summary>
		/// Drops every child as ClearChildren does, and detaches each first.
		/// </summary>
		public void ResetChildren()
		{
			foreach (ENode child in Children)
			{
				child.Detach();
				RemoveChild(child);
			}
		}

		#endregion

		#region Identity

		public string Name
		{
			get { return name; }
		}

		public string DisplayName
		{
			get { return this["DisplayName"] as string; }
			set { this["DisplayName"] = value; }
		}

		/// <summary>
		/// The names from the root down, each after a "/"; the root's path is empty.
		/// </summary>
		public virtual string Path
		{
			get { return (parentNode == null ? string.Empty : parentNode.Path) + "/" + Name; }
		}

		/// <summary>
		/// The node at a path that starts with "/" and this node's name, as Path gives it below
		/// this node's parent, and may end in "/"; null when there is none.
		/// </summary>
		public virtual ENode forPath(string path)
		{
			string own = "/" + Name;
			if (path == own || path == own + "/")
				return this;
			if (path.StartsWith(own + "/"))
			{
				string rest = path.Substring(own.Length);
				foreach (ENode child in Children)
				{
					ENode found = child.forPath(rest);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		#endregion

		#region Overridables

		public virtual void Update()
		{
		}

		/// <summary>
		/// Lets go of whatever the node listens to, when it leaves the tree.
		/// </summary>
		public virtual void Detach()
		{
		}

		/// <summary>
		/// The session to the appliance, as the root of the tree holds it.
		/// </summary>
		public virtual IUserServlet Session
		{
			get { return parentNode == null ? null : parentNode.Session; }
		}

		#endregion

		#region Display

		/// <summary>
		/// An index into ShellImages; -1 for none.
		/// </summary>
		public int IconIndex
		{
			get { object index = this["IconIndex"]; return index == null ? -1 : (int) index; }
			set { this["IconIndex"] = value; }
		}

		public Color ForeColor
		{
			get { object color = this["ForeColor"]; return color == null ? SystemColors.WindowText : (Color) color; }
			set { this["ForeColor"] = value; }
		}

		public Color Color
		{
			get { object color = this["Color"]; return color == null ? Color.Empty : (Color) color; }
			set { this["Color"] = value; }
		}

		public FontStyle FontStyle
		{
			get { object style = this["FontStyle"]; return style == null ? FontStyle.Regular : (FontStyle) style; }
			set { this["FontStyle"] = value; }
		}

		/// <summary>
		/// Whether the navigator may show this node as a place of its own.
		/// </summary>
		public bool Navigable
		{
			get { return navigable; }
			set { navigable = value; }
		}

		#endregion
	}
}
