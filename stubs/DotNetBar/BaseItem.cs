// Stand-in for DevComponents.DotNetBar's BaseItem and SubItemsCollection: an item of a bar or
// menu (name, category, text, state, sub-items). It shows itself through a plain WinForms
// ToolStripItem, and a click on that raises the item's Click and its manager's ItemClick.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class BaseItem : Component
	{
		private string name = "";
		private string text = "";
		private string tooltip = "";
		private bool enabled = true;
		private bool visible = true;
		private readonly SubItemsCollection subItems;

		internal BaseItem parent;
		// Set on the top-level items of a bar; sub-items find their bar through their parents.
		internal Bar bar;
		// The strip item that shows this item now, and whether it was made for a menu.
		internal ToolStripItem view;
		private string viewKind;

		public BaseItem()
		{
			subItems = new SubItemsCollection(this, null);
		}

		public BaseItem(string name, string text) : this()
		{
			this.name = name;
			this.text = text;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Category { get; set; }

		public object Tag { get; set; }

		public string Text
		{
			get { return text; }
			set { text = value; UpdateView(); }
		}

		public string Tooltip
		{
			get { return tooltip; }
			set { tooltip = value; UpdateView(); }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; UpdateView(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; UpdateView(); }
		}

		[Browsable(false)]
		public BaseItem Parent
		{
			get { return parent; }
		}

		public SubItemsCollection SubItems
		{
			get { return subItems; }
		}

		/// <summary>
		/// Where the item is shown, relative to the dock site that holds its bar.
		/// </summary>
		[Browsable(false)]
		public Rectangle DisplayRectangle
		{
			get
			{
				if (view == null || view.Owner == null)
					return Rectangle.Empty;
				Bar b = ContainerBar;
				Control site = (b != null && b.Parent != null) ? b.Parent : view.Owner;
				Point p = site.PointToClient(view.Owner.PointToScreen(view.Bounds.Location));
				return new Rectangle(p, view.Bounds.Size);
			}
		}

		public event EventHandler Click;

		/// <summary>
		/// Runs the item as a user click does: its Click, then its manager's ItemClick.
		/// </summary>
		public void RaiseClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
			DotNetBarManager manager = Manager;
			if (manager != null)
				manager.OnItemClick(this);
		}

		internal Bar ContainerBar
		{
			get
			{
				BaseItem top = this;
				while (top.parent != null)
					top = top.parent;
				return top.bar;
			}
		}

		internal DotNetBarManager Manager
		{
			get
			{
				Bar b = ContainerBar;
				return b == null ? null : b.Owner;
			}
		}

		/// <summary>
		/// The strip item that shows this item in a menu (inMenu) or on a tool bar; it is made anew
		/// only when the kind of strip item the item needs has changed.
		/// </summary>
		internal ToolStripItem GetView(bool inMenu)
		{
			string kind = ViewKind(inMenu);
			if (view == null || viewKind != kind)
			{
				DropView();
				view = CreateView(inMenu);
				viewKind = kind;
				WireView();
			}
			DropView();
			ToolStripDropDownItem owner = view as ToolStripDropDownItem;
			if (owner != null)
				FillDropDown(owner.DropDownItems);
			UpdateView();
			return view;
		}

		/// <summary>
		/// Takes the item's strip item out of the strip that shows it.
		/// </summary>
		internal void DropView()
		{
			if (view != null && view.Owner != null)
				view.Owner.Items.Remove(view);
		}

		internal virtual string ViewKind(bool inMenu)
		{
			return inMenu ? "menu" : "bar";
		}

		internal virtual ToolStripItem CreateView(bool inMenu)
		{
			if (inMenu)
				return new ToolStripMenuItem();
			return new ToolStripButton();
		}

		/// <summary>
		/// Hooks the user's actions on a new strip item; items that take no clicks hook nothing.
		/// </summary>
		internal virtual void WireView()
		{
		}

		internal virtual void UpdateView()
		{
			if (view == null)
				return;
			view.Name = name;
			view.Text = text;
			view.ToolTipText = tooltip;
			view.Enabled = enabled;
			// Items under a group label are shown on the bar after it, and only while it is.
			view.Available = visible && !(parent is LabelItem && !parent.visible);
		}

		internal void FillDropDown(ToolStripItemCollection items)
		{
			items.Clear();
			foreach (BaseItem item in subItems)
				items.Add(item.GetView(true));
		}

	}

	/// <summary>
	/// The items of a bar, or the sub-items of an item; it keeps each item's Parent.
	/// </summary>
	public class SubItemsCollection : CollectionBase
	{
		private readonly BaseItem owner;
		private readonly Bar bar;

		internal SubItemsCollection(BaseItem owner, Bar bar)
		{
			this.owner = owner;
			this.bar = bar;
		}

		public BaseItem this[int index]
		{
			get { return (BaseItem)List[index]; }
		}

		public int Add(BaseItem item)
		{
			return List.Add(item);
		}

		public void AddRange(BaseItem[] items)
		{
			foreach (BaseItem item in items)
				Add(item);
		}

		public void Insert(int index, BaseItem item)
		{
			List.Insert(index, item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			BaseItem item = (BaseItem)value;
			item.parent = owner;
			item.bar = bar;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Release((BaseItem)value);
		}

		protected override void OnClear()
		{
			foreach (BaseItem item in InnerList)
				Release(item);
		}

		private static void Release(BaseItem item)
		{
			item.DropView();
			item.parent = null;
			item.bar = null;
		}
	}
}
