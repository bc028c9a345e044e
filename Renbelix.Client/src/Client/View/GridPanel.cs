using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Renbelix.Client.Doc;
using Renbelix.Res;

namespace Renbelix.Client.View
{
	/// <summary>
	/// Base of the navigator's panels: shows one node, listing its children in the grid (a
	/// ChildList, one row per child and a column per property in Columns) under a top panel the
	/// derived panel fills. Changes to the node reach the derived panel on the UI thread through
	/// OnPropertyChanged, OnRosterAdd and OnRosterDelete; the navigator asks it for the state of
	/// each task (QueryContext) and hands it the commands (ExecuteCommand).
	/// </summary>
	public class GridPanel : UserControl
	{
		public enum TaskState { Normal, Selected, Disabled, Hidden }

		protected Panel topPanel;
		protected GridEX grid;
		private ChildList list;

		private ENode node = null;
		private RootNode rootNode = null;
		private string title = string.Empty;
		private string description = string.Empty;
		private string groupBy = string.Empty;
		private string[] groupByColumns = new string[0];
		private bool viewList = true;
		private Color startColor = Resources.BackgroundStartColor;
		private Color endColor = Resources.BackgroundEndColor;

		private readonly ENode.PropertyChangedHandler propertyChangedHandler;
		private readonly ENode.RosterHandler rosterAddHandler;
		private readonly ENode.RosterHandler rosterDeleteHandler;

		/// <summary>
		/// Asks the navigator to show a node; the sender is that node.
		/// </summary>
		public event EventHandler Navigate;
		/// <summary>
		/// The tasks' states may have changed.
		/// </summary>
		public event EventHandler ContextChange;

		public GridPanel()
		{
			propertyChangedHandler = new ENode.PropertyChangedHandler(node_PropertyChanged);
			rosterAddHandler = new ENode.RosterHandler(node_RosterAdd);
			rosterDeleteHandler = new ENode.RosterHandler(node_RosterDelete);
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.topPanel = new Panel();
			this.grid = new GridEX();
			this.list = new ChildList();
			((ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			this.topPanel.BackColor = Color.Transparent;
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Height = 80;
			this.topPanel.Name = "topPanel";
			this.list.View = System.Windows.Forms.View.Details;
			this.list.FullRowSelect = true;
			this.list.HideSelection = false;
			this.list.NodeActivated += new EventHandler(this.list_NodeActivated);
			this.list.SelectedIndexChanged += new EventHandler(this.list_SelectedIndexChanged);
			this.grid.ListView = this.list;
			this.grid.Dock = DockStyle.Fill;
			this.grid.Name = "grid";
			// The last control added docks first, so the top panel takes the top and the grid fills
			// the rest.
			this.Controls.Add(this.grid);
			this.Controls.Add(this.topPanel);
			this.Name = "GridPanel";
			((ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);
		}

		#region Node

		[Browsable(false)]
		public ENode Node
		{
			get { return node; }
		}

		/// <summary>
		/// The root of the attached node's tree; kept after Detach.
		/// </summary>
		[Browsable(false)]
		public RootNode RootNode
		{
			get { return rootNode; }
		}

		/// <summary>
		/// Shows node: lists its children and follows its changes.
		/// </summary>
		public virtual void Attach(ENode node)
		{
			this.node = node;
			if (node == null)
				return;
			rootNode = RootNode.Of(node);
			list.CurrentNode = node;
			node.PropertyChanged += propertyChangedHandler;
			node.RosterAdd += rosterAddHandler;
			node.RosterDelete += rosterDeleteHandler;
			ApplyGroups();
		}

		/// <summary>
		/// Lets go of the node, leaving it the selection (as "SelectedSnapshot") for the
		/// navigator's history.
		/// </summary>
		public virtual void Detach()
		{
			if (node == null)
				return;
			node["SelectedSnapshot"] = SelectedSnapshot;
			Unhook();
		}

		private void Unhook()
		{
			node.PropertyChanged -= propertyChangedHandler;
			node.RosterAdd -= rosterAddHandler;
			node.RosterDelete -= rosterDeleteHandler;
			list.CurrentNode = null;
			node = null;
		}

		#endregion

		#region Tasks

		/// <summary>
		/// The state of a navigator tab ("welcome...") or task. Tabs stay as the application's
		/// state leaves them; a task the panel does not offer is hidden.
		/// </summary>
		public virtual TaskState QueryContext(string element)
		{
			return element.StartsWith("welcome") ? TaskState.Normal : TaskState.Hidden;
		}

		/// <summary>
		/// Refreshes the node on "viewRefresh"; any other command the panel does not handle goes
		/// to the main window through the root node.
		/// </summary>
		public virtual void ExecuteCommand(string command)
		{
			if (command == "viewRefresh")
			{
				if (node != null)
					node.Update();
			}
			else if (rootNode != null)
			{
				rootNode.OnCommandRequest(command);
			}
		}

		protected void OnNavigate(ENode node)
		{
			if (Navigate != null)
				Navigate(node, EventArgs.Empty);
		}

		protected void OnContextChange()
		{
			if (ContextChange != null)
				ContextChange(this, EventArgs.Empty);
		}

		#endregion

		#region Overridables

		/// <summary>
		/// A row was double-clicked or entered: by default the panel moves to its node.
		/// </summary>
		protected virtual void OnNodeActivated(ENode node)
		{
			OnNavigate(node);
		}

		/// <summary>
		/// A property of the node or of one below it changed (node is the one that changed).
		/// </summary>
		protected virtual void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
		{
		}

		protected virtual void OnRosterAdd(ENode child)
		{
			if (AutoSelectLastAddedRow)
			{
				foreach (ListViewItem item in list.Items)
				{
					item.Selected = (item.Tag == child);
					if (item.Selected)
						item.EnsureVisible();
				}
			}
			OnContextChange();
		}

		protected virtual void OnRosterDelete(ENode child)
		{
			OnContextChange();
		}

		/// <summary>
		/// Whether a row just added becomes the selection.
		/// </summary>
		[Browsable(false)]
		protected virtual bool AutoSelectLastAddedRow
		{
			get { return false; }
		}

		#endregion

		#region Grid

		[Browsable(false)]
		public GridEX Grid
		{
			get { return grid; }
		}

		/// <summary>
		/// The node properties shown as columns, the first as the row's text.
		/// </summary>
		[Browsable(false)]
		public string[] Columns
		{
			get { return list.ColumnProperties; }
			set { list.ColumnProperties = value; }
		}

		/// <summary>
		/// The columns the rows may be grouped by.
		/// </summary>
		[Browsable(false)]
		public string[] GroupByColumns
		{
			get { return groupByColumns; }
			set { groupByColumns = value; }
		}

		/// <summary>
		/// The property the rows are grouped by; empty (or null) for no grouping.
		/// </summary>
		[Browsable(false)]
		public string GroupBy
		{
			get { return groupBy; }
			set
			{
				groupBy = value == null ? string.Empty : value;
				ApplyGroups();
			}
		}

		/// <summary>
		/// The property the rows are sorted by, ascending.
		/// </summary>
		[Browsable(false)]
		public string SortBy
		{
			get { return ((NodeSorter) list.ListViewItemSorter).SortProperty; }
			set
			{
				NodeSorter sorter = (NodeSorter) list.ListViewItemSorter;
				sorter.SortProperty = value;
				sorter.Order = SortOrder.Ascending;
				list.Sort();
			}
		}

		/// <summary>
		/// Whether the grid shows.
		/// </summary>
		public bool ViewList
		{
			get { return viewList; }
			set
			{
				viewList = value;
				grid.Visible = value;
			}
		}

		[Browsable(false)]
		public ENode[] SelectedNodes
		{
			get { return list.SelectedNodes; }
		}

		[Browsable(false)]
		public int SelectedNodeCount
		{
			get { return list.SelectedItems.Count; }
		}

		[Browsable(false)]
		public bool SelectedSingle
		{
			get { return SelectedNodeCount == 1; }
		}

		[Browsable(false)]
		public bool SelectedSome
		{
			get { return SelectedNodeCount > 0; }
		}

		/// <summary>
		/// The selected nodes, held weakly; setting it selects the rows of those still listed.
		/// </summary>
		[Browsable(false)]
		public WeakReference[] SelectedSnapshot
		{
			get
			{
				ENode[] nodes = SelectedNodes;
				WeakReference[] snapshot = new WeakReference[nodes.Length];
				for (int i = 0; i < nodes.Length; i++)
					snapshot[i] = new WeakReference(nodes[i]);
				return snapshot;
			}
			set
			{
				if (value == null)
					return;
				foreach (ListViewItem item in list.Items)
				{
					bool selected = false;
					foreach (WeakReference reference in value)
						selected |= (reference.Target == item.Tag);
					item.Selected = selected;
				}
			}
		}

		/// <summary>
		/// Puts each row in the group of its GroupBy value, or takes the groups away.
		/// </summary>
		private void ApplyGroups()
		{
			list.BeginUpdate();
			list.Groups.Clear();
			list.ShowGroups = (groupBy.Length > 0);
			if (groupBy.Length > 0)
			{
				foreach (ListViewItem item in list.Items)
					GroupItem(item);
			}
			list.EndUpdate();
		}

		private void GroupItem(ListViewItem item)
		{
			object value = ((ENode) item.Tag)[groupBy];
			string key = (value == null) ? string.Empty : value.ToString();
			ListViewGroup group = list.Groups[key];
			if (group == null)
				group = list.Groups.Add(key, key);
			item.Group = group;
		}

		#endregion

		#region Look

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		/// <summary>
		/// The text under the title in the navigator's task bar.
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		[Category("Appearance")]
		public Color BackgroundStartColor
		{
			get { return startColor; }
			set { startColor = value; }
		}

		[Category("Appearance")]
		public Color BackgroundEndColor
		{
			get { return endColor; }
			set { endColor = value; }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, endColor, startColor, LinearGradientMode.Vertical))
					e.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}

		#endregion

		#region Event handlers

		private void node_PropertyChanged(ENode changed, string property, object newValue, bool isPulse)
		{
			if (InvokeRequired)
			{
				BeginInvoke(propertyChangedHandler, new object[] { changed, property, newValue, isPulse });
				return;
			}
			if (node == null)
				return;
			if (groupBy.Length > 0 && property == groupBy && changed.Parent == node)
				ApplyGroups();
			OnPropertyChanged(changed, property, newValue, isPulse);
		}

		private void node_RosterAdd(ENode parent, ENode child)
		{
			if (InvokeRequired)
			{
				BeginInvoke(rosterAddHandler, new object[] { parent, child });
				return;
			}
			if (parent != node)
				return;
			if (groupBy.Length > 0)
			{
				foreach (ListViewItem item in list.Items)
				{
					if (item.Tag == child)
						GroupItem(item);
				}
			}
			OnRosterAdd(child);
		}

		private void node_RosterDelete(ENode parent, ENode child)
		{
			if (InvokeRequired)
			{
				BeginInvoke(rosterDeleteHandler, new object[] { parent, child });
				return;
			}
			if (parent != node)
				return;
			OnRosterDelete(child);
		}

		private void list_NodeActivated(object sender, EventArgs e)
		{
			OnNodeActivated((ENode) sender);
		}

		private void list_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnContextChange();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && node != null)
				Unhook();
			base.Dispose(disposing);
		}
	}
}
