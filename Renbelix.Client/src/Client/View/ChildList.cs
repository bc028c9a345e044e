using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Renbelix;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Res;
using Renbelix.Win32;

namespace Renbelix.Client.View {
public class ChildList : ListView {
	public ChildList() {
		nodePropertyChangeHandler = new ENode.PropertyChangedHandler(Child_PropertyChanged);
		InitializeComponent();
		ListViewItemSorter = new NodeSorter();
		LargeImageList = Resources.ShellImages.LargeIcons;
		SmallImageList = Resources.ShellImages.SmallIcons;
	}

	/// <summary>
	/// The container is the parent node (not necessarily the immediate parent) whose direct children are
	/// listed in this ChildList.
	/// </summary>
	[Browsable(false)]
	public ENode CurrentNode {
		get { return node; }
		set {
			if (node != value) {
				if (node != null) Detach();
				if (value != null) Attach(value);
			}
		}
	}

	[Browsable(false)]
	public string[] ColumnProperties {
		get {
			string[] props = new string[cols.Count];
			cols.CopyTo(props, 0);
			return props;
		}
		set {
			// An empty array is ignored, and the existing columns stay as they are.
			if (value.Length > 0) {
				Columns.Clear();

				StringCollection newCols = new StringCollection();
				foreach (string prop in value) {
					newCols.Add(prop);
					string title = Resources.GetString("ColumnTitle." + prop);

					if (title == null) {
						// A title wrapped in asterisks marks a missing resource string in the UI
						// instead of failing.
						title = "*ColumnTitle." + prop + "*";
					}

					HorizontalAlignment align = HorizontalAlignment.Left;
					// A leading "-" in the resource string means the column is right-aligned. All
					// leading dashes are removed from the shown title.
					if (title.StartsWith("-")) {
						align = HorizontalAlignment.Right;
						title = title.TrimStart(new Char[]{'-'});
					}

					// A width of -2 makes a WinForms column auto-size to fit its header text.
					Columns.Add(title, -2, align);

				}
				cols = newCols;

				foreach (ListViewItem item in Items) {
					UpdateItem(item);
				}
				if (View == System.Windows.Forms.View.Details) {
					foreach (ColumnHeader col in Columns) {
						col.Width = -2;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets the currently selected child nodes.
	/// </summary>
	[Browsable(false)]
	public ENode[] SelectedNodes {
		get {
			var nodes = new System.Collections.ArrayList();
			foreach (ListViewItem item in SelectedItems) {
				ENode node = item.Tag as ENode;

				if (node != null) {
					nodes.Add(node);
				}
			}
			ENode[] nodeArray = new ENode[nodes.Count];
			nodes.CopyTo(nodeArray, 0);
			return nodeArray;
		}
	}

	/// <summary>
	/// The name of the ListView item field ENode property
	/// </summary>
	private string ListViewItemID {
		// The handle is part of the key, so each ChildList keeps its own item on a shared node. If
		// the handle is recreated, the key changes and items stored under the old key are no
		// longer found.
		get { return "ListViewItem:"+Handle; }
	}

	/// <summary>
	/// Handles a child being added.
	/// </summary>
	/// <param name="node"></param>
	/// <param name="child"></param>
	private void OnRosterAdd(ENode node, ENode child) {
        if (InvokeRequired) {
            BeginInvoke(new ENode.RosterHandler(OnRosterAdd), new object[] { node, child });
            return;
        }

        if (node == CurrentNode) {
            UpdateItem(ItemForNode(child, true));
			// The handler is hooked only after the item exists, so Child_PropertyChanged can find
			// it.
			child.PropertyChanged += nodePropertyChangeHandler;
			if (View == System.Windows.Forms.View.Details) {
				foreach (ColumnHeader col in Columns) {
					col.Width = -2;
				}
			}
		}
	}

	private void node_BeginUpdate(object sender, EventArgs e) {
        if (InvokeRequired) {
            BeginInvoke(new EventHandler(node_BeginUpdate), new object[] { sender, e });
            return;
        }

		// Erase messages are swallowed from here until node_EndUpdate, so the list doesn't flicker
		// while items are rebuilt. This pairs with the WM_ERASEBKGND check in WndProc.
		this.disableErase = true;
		BeginUpdate();
		NodeSorter sorter = (NodeSorter)ListViewItemSorter;
		// The current sort order is saved and sorting is switched off, so items added during the
		// update aren't re-sorted one by one. node_EndUpdate restores the saved order.
		sortOrder = sorter.Order;
		sorter.Order = SortOrder.None;
		oldView = this.View;
		this.SetView(System.Windows.Forms.View.List);
	}

	private void node_EndUpdate(object sender, EventArgs e) {
        if (InvokeRequired) {
            BeginInvoke(new EventHandler(node_EndUpdate), new object[] { sender, e });
            return;
        }

		this.SetView(oldView);

		NodeSorter sorter = (NodeSorter)ListViewItemSorter;
		sorter.Order = sortOrder;
		// Without a sort property nothing has been sorted yet, so the first column becomes the
		// sort key in ascending order. If there are no columns, SortColumn does nothing.
		if (sorter.SortProperty == null) {
			this.SortColumn(0);	// Initial sort
		} else {
			Sort();
		}
		EndUpdate();

		this.disableErase = false;
	}

	/// <summary>
	/// Handles a child being removed.
	/// </summary>
	/// <param name="node"></param>
	/// <param name="child"></param>
	private void OnRosterDelete(ENode node, ENode child) {
        if (InvokeRequired) {
            BeginInvoke(new ENode.RosterHandler(OnRosterDelete), new object[] { node, child });
            return;
        }

        if (node == CurrentNode) {
            Items.Remove(ItemForNode(child, false));
			// The cached item is cleared as well, so the node gets a fresh item if it reappears
			// later.
			child[ListViewItemID] = null;
			child.PropertyChanged -= nodePropertyChangeHandler;
        }
    }

	private void Child_PropertyChanged(ENode node, string property, object newValue, bool isPulse) {
		// This check runs before marshalling, so changes on nodes outside this list never post to
		// the UI thread.
		if (node.Parent != CurrentNode) {
			return;
		}

        if (InvokeRequired) {
            BeginInvoke(new ENode.PropertyChangedHandler(Child_PropertyChanged), new object[] { node, property, newValue, isPulse });
            return;
        }

		// IconIndex and ForeColor are properties that don't semantically alter list contents.
		if (property == "ForeColor" || property == "IconIndex" || cols.Contains(property)) {
			UpdateItem(ItemForNode(node, false));
		}
	}

	/// <summary>
	/// Sorts the listview by the specified column number.
	/// </summary>
	/// <param name="colId"></param>
	public void SortColumn(int colId) {
		if (colId >= 0 && colId < cols.Count) {
			NodeSorter sorter = (NodeSorter)ListViewItemSorter;
			sorter.SortProperty = cols[colId];
			sorter.Order = SortOrder.Ascending;
			Sort();
		}
	}

	/// <summary>
	/// Catches column header click events.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnColumnClick(ColumnClickEventArgs e) {
		NodeSorter sorter = (NodeSorter)ListViewItemSorter;
		// Clicking the current sort column flips the order. Clicking any other column starts an
		// ascending sort on that column.
		if (cols[e.Column] == sorter.SortProperty) {
			sorter.Order = sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
		} else {
			sorter.SortProperty = cols[e.Column];
			sorter.Order = SortOrder.Ascending;
		}
		Sort();
	}

	/// <summary>
	/// Catches item activation events.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnItemActivate(EventArgs e) {
		base.OnItemActivate(e);
		// Only the first selected item is reported, and items whose Tag isn't an ENode are
		// skipped.
		if (SelectedItems.Count > 0) {
			ENode node = SelectedItems[0].Tag as ENode;
			if (node != null) {
				OnNodeActivated(node);
			}
		}
	}

    protected override void OnHandleCreated(EventArgs e) {
        base.OnHandleCreated(e);
        try {
            var exstyles    = (LVS_EX)(int)User32.SendMessage(Handle, 0x1037 /*LVM_GETEXTENDEDLISTVIEWSTYLE*/, 0, 0);
            // Existing extended styles are read first, so only these flags are added and the rest
            // are kept. Any failure is reported but doesn't stop handle creation.
            exstyles       |= LVS_EX.DOUBLEBUFFER | LVS_EX.BORDERSELECT;
            User32.SendMessage(Handle, 0x1036 /*LVM_SETEXTENDEDLISTVIEWSTYLE*/, 0, (uint) exstyles);
        } catch (Exception x) {
            Engine.SuspiciousException(x);
        }
    }

    bool disableErase = false;

    protected override void WndProc(ref Message msg) {
        if (disableErase && msg.Msg == (int) WM.ERASEBKGND) {
            msg.Msg = (int) WM.NULL;
        }

        base.WndProc(ref msg);
    }

    public void SetView(System.Windows.Forms.View view) {
        this.View = view;

		if (view == System.Windows.Forms.View.Details) {
			foreach (ColumnHeader col in Columns) {
				col.Width = -2;
			}
		} else if (view == System.Windows.Forms.View.List) {
			if (Columns.Count > 0) {
				// In List view only the first column shows, so it gets a fixed width.
				Columns[0].Width = 180;
			}
		}
	}
    
    #region NodeActivated event

	public event EventHandler NodeActivated;

	/// <summary>
	/// Raises a NodeActivated event.
	/// </summary>
	protected void OnNodeActivated(ENode node) {
		if (NodeActivated != null) {
			// The activated node is passed as the sender, not this control.
			NodeActivated(node, EventArgs.Empty);
		}
	}

    #endregion

	protected override void Dispose(bool disposing) {
		if (disposing) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		this.Name = "ChildList";
		this.Size = new Size(280, 280);
	}

	/// <summary>
	/// Hooks the ChildList into a container node's Roster events.
	/// </summary>
	/// <param name="node"></param>
	private void Attach(ENode node) {
		this.node = node;
		this.node.RosterAdd += new ENode.RosterHandler(OnRosterAdd);
        this.node.RosterDelete += new ENode.RosterHandler(OnRosterDelete);
		this.node.BeginUpdate += new EventHandler(node_BeginUpdate);
		this.node.EndUpdate += new EventHandler(node_EndUpdate);

		// Attach runs the same suspend and restore path as a bulk update on the node: redraw is
		// suspended, the sort is paused and the view is switched to List while every item is
		// added. Sorting is then reapplied once at the end instead of after each insert.
		this.node_BeginUpdate(null, null);

		ENode[] children = node.Children;
		ListViewItem[] items = new ListViewItem[children.Length];
		for (int i = 0; i < children.Length; i++) {
			ListViewItem item = ItemForNode(children[i], false);
			UpdateItem(item);
			items[i] = item;
			children[i].PropertyChanged += nodePropertyChangeHandler;
		}
		this.Items.AddRange(items);

		this.node_EndUpdate(null, null);
	}

	/// <summary>
	/// Unhooks the ChildList from a container node's Roster events.
	/// </summary>
	private void Detach() {
		// Per-child state is unhooked before the roster events and before the item list is
		// cleared.
		foreach (ENode child in node.Children) {
			child[ListViewItemID] = null;
			child.PropertyChanged -= nodePropertyChangeHandler;

		}
		node.RosterAdd -= new ENode.RosterHandler(OnRosterAdd);
        node.RosterDelete -= new ENode.RosterHandler(OnRosterDelete);
		node.BeginUpdate -= new EventHandler(node_BeginUpdate);
		node.EndUpdate -= new EventHandler(node_EndUpdate);

		Items.Clear();
		node = null;
	}

	/// <summary>
	/// Gets the ListViewItem to represent a node.
	/// </summary>
	private System.Windows.Forms.ListViewItem ItemForNode(ENode node, bool add) {
		// The item is cached on the node under ListViewItemID, so repeated lookups return the same
		// ListViewItem. OnRosterDelete and Detach clear the cache so that stale items are dropped.
		ListViewItem item = node[ListViewItemID] as ListViewItem;
		if (item == null) {
			item = new ListViewItem();
			item.Tag = node;
			node[ListViewItemID] = item;
			UpdateItem(item);
		}
		// Items.Add throws ArgumentException when the item already belongs to a ListView. That
		// exception is caught below and the existing item is returned.
		if (add) {
			try {
				Items.Add(item);
			} catch (ArgumentException ax) {
				// Will happen if our node reappears in our list (which is a bad sign, but
				// not unusual with duplicate node IDs caused by reanimation of deleted nodes).
				Engine.BenignException(ax);
			}
		}
		return item;
	}

	/// <summary>
	/// Gets the node object for a ListView item.
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	private ENode NodeForItem(ListViewItem item) {
		return (ENode) item.Tag;
	}

	/// <summary>
	/// Updates the ListViewItem to reflect its node.
	/// </summary>
	/// <param name="item"></param>
	private void UpdateItem(ListViewItem item) {
		ENode node = NodeForItem(item);
		// Subitems are cleared first, so after a column change no stale values from the old column
		// set remain.
		item.SubItems.Clear();

		item.ImageIndex = node.IconIndex;
		// ForeColor is applied only when the node sets it. Otherwise the item keeps its last
		// colour.
		if (node["ForeColor"] != null) {
			item.ForeColor = (Color) node["ForeColor"];
		}

		foreach (string prop in cols) {
			// The index is looked up by value, so a property listed twice maps to its first
			// position. Column 0 becomes the item text, and the rest become subitems in column
			// order.
			int i = cols.IndexOf(prop);
			if (i == 0) {
				// Every listed property must be non-null on the node, or ToString throws.
				item.Text = node[prop].ToString();
			} else {
				item.SubItems.Add(node[prop].ToString());
			}
		}
	}

	#region Instance variables

	private ENode.PropertyChangedHandler nodePropertyChangeHandler;

	/// <summary>
	/// The parent node of the items displayed in this ChildList.
	/// </summary>
	private ENode node = null;

	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Names of the properties to display in the ChildList (if in Details view),
	/// as well as which to sort on when a column header is clicked.
	/// </summary>
	private StringCollection cols = new StringCollection();

	/// <summary>
	/// The sort order of the items.
	/// </summary>
	private System.Windows.Forms.SortOrder sortOrder;

	/// <summary>
	/// The view to restore when the population of the ChildList is complete.
	/// </summary>
	private System.Windows.Forms.View oldView = System.Windows.Forms.View.List;

	#endregion

}
}
