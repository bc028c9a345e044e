// Stand-in for Janus.Windows.GridEX's GridEX, ScrollableBase, GridEXRow and
// GridEXSelectedItemCollection: a grid control whose rows are the items of a plain WinForms
// ListView that it hosts (ListView; a caller may put its own ListView there). It answers the row
// count, the selection and the current row from that list; its style settings are kept.
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	public class ScrollableBase : Control
	{
		private readonly GridEXWatermark watermarkImage = new GridEXWatermark();

		public GridEXWatermark WatermarkImage
		{
			get { return watermarkImage; }
		}
	}

	public class GridEX : ScrollableBase, ISupportInitialize
	{
		private ListView listView;
		private readonly GridEXControlStyle controlStyle = new GridEXControlStyle();
		private readonly GridEXEditorsStyle editorsControlStyle = new GridEXEditorsStyle();
		private readonly GridEXFormatStyle focusCellFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle groupByBoxFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle groupByBoxInfoFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle groupRowFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle headerFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle rowFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle selectedInactiveFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle tableHeaderFormatStyle = new GridEXFormatStyle();
		private readonly GridEXFormatStyle totalRowFormatStyle = new GridEXFormatStyle();

		public GridEX()
		{
			ListView list = new ListView();
			list.View = View.Details;
			list.FullRowSelect = true;
			list.HideSelection = false;
			ListView = list;
		}

		/// <summary>
		/// The list whose items are the grid's rows, filling the grid. Setting another list takes
		/// the old one out of the grid.
		/// </summary>
		[Browsable(false)]
		public ListView ListView
		{
			get { return listView; }
			set
			{
				if (listView != null)
					Controls.Remove(listView);
				listView = value;
				listView.Dock = DockStyle.Fill;
				Controls.Add(listView);
			}
		}

		[Browsable(false)]
		public int RowCount
		{
			get { return listView.Items.Count; }
		}

		[Browsable(false)]
		public GridEXSelectedItemCollection SelectedItems
		{
			get { return new GridEXSelectedItemCollection(listView); }
		}

		/// <summary>
		/// The current row: the list's focused item, else its first selected item; null when there
		/// is neither.
		/// </summary>
		public GridEXRow GetRow()
		{
			ListViewItem item = listView.FocusedItem;
			if (item == null && listView.SelectedItems.Count > 0)
				item = listView.SelectedItems[0];
			return item == null ? null : new GridEXRow(item.Index);
		}

		public GridEXLayout DesignTimeLayout { get; set; }

		public GridEXControlStyle ControlStyle
		{
			get { return controlStyle; }
		}

		public GridEXEditorsStyle EditorsControlStyle
		{
			get { return editorsControlStyle; }
		}

		public GridEXFormatStyle FocusCellFormatStyle
		{
			get { return focusCellFormatStyle; }
		}

		public GridEXFormatStyle GroupByBoxFormatStyle
		{
			get { return groupByBoxFormatStyle; }
		}

		public GridEXFormatStyle GroupByBoxInfoFormatStyle
		{
			get { return groupByBoxInfoFormatStyle; }
		}

		public GridEXFormatStyle GroupRowFormatStyle
		{
			get { return groupRowFormatStyle; }
		}

		public GridEXFormatStyle HeaderFormatStyle
		{
			get { return headerFormatStyle; }
		}

		public GridEXFormatStyle RowFormatStyle
		{
			get { return rowFormatStyle; }
		}

		public GridEXFormatStyle SelectedInactiveFormatStyle
		{
			get { return selectedInactiveFormatStyle; }
		}

		public GridEXFormatStyle TableHeaderFormatStyle
		{
			get { return tableHeaderFormatStyle; }
		}

		public GridEXFormatStyle TotalRowFormatStyle
		{
			get { return totalRowFormatStyle; }
		}

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout(true);
		}
	}

	/// <summary>
	/// A row of the grid, by its position among the rows.
	/// </summary>
	public class GridEXRow
	{
		private readonly int position;

		public GridEXRow(int position)
		{
			this.position = position;
		}

		public int Position
		{
			get { return position; }
		}
	}

	/// <summary>
	/// The selected rows of a grid.
	/// </summary>
	public class GridEXSelectedItemCollection
	{
		private readonly ListView listView;

		internal GridEXSelectedItemCollection(ListView listView)
		{
			this.listView = listView;
		}

		public int Count
		{
			get { return listView.SelectedItems.Count; }
		}
	}
}
