// Stand-in for DevComponents.DotNetBar's item types: PopupItem, ButtonItem, LabelItem,
// ControlContainerItem, ExplorerBarGroupItem and ComboBoxItem, each shown through the plain
// WinForms strip item that fits it (button, split button, menu item, label, combo box); a
// container's control sits on its bar itself.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// An item whose sub-items can pop up as a context menu.
	/// </summary>
	public class PopupItem : BaseItem
	{
		private ContextMenuStrip menu;

		public PopupItem()
		{
		}

		public PopupItem(string name, string text) : base(name, text)
		{
		}

		internal override void WireView()
		{
			ToolStripSplitButton split = view as ToolStripSplitButton;
			if (split != null)
				split.ButtonClick += new EventHandler(view_Click);
			else
				view.Click += new EventHandler(view_Click);
			ToolStripDropDownItem dropDown = view as ToolStripDropDownItem;
			if (dropDown != null)
				dropDown.DropDownOpening += new EventHandler(view_DropDownOpening);
		}

		private void view_Click(object sender, EventArgs e)
		{
			RaiseClick();
		}

		private void view_DropDownOpening(object sender, EventArgs e)
		{
			FillDropDown(((ToolStripDropDownItem)sender).DropDownItems);
		}

		/// <summary>
		/// Shows the sub-items as a context menu at a point on the screen.
		/// </summary>
		public void PopupMenu(Point screenLocation)
		{
			if (menu == null)
				menu = new ContextMenuStrip();
			FillDropDown(menu.Items);
			menu.Show(screenLocation);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && menu != null)
				menu.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A button, or a menu entry in a menu. On a tool bar a button with sub-items is a split
	/// button: its face raises the click, its arrow opens the sub-items.
	/// </summary>
	public class ButtonItem : PopupItem
	{
		private bool isChecked;
		private Image image;
		private Color foreColor = Color.Empty;
		private eButtonStyle buttonStyle = eButtonStyle.Default;
		private eImagePosition imagePosition = eImagePosition.Left;

		public ButtonItem()
		{
		}

		public ButtonItem(string name, string text) : base(name, text)
		{
		}

		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; UpdateView(); }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; UpdateView(); }
		}

		public eButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set { buttonStyle = value; UpdateView(); }
		}

		public eImagePosition ImagePosition
		{
			get { return imagePosition; }
			set { imagePosition = value; UpdateView(); }
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; UpdateView(); }
		}

		public Color HotForeColor { get; set; }

		public bool HotFontUnderline { get; set; }

		public eHotTrackingStyle HotTrackingStyle { get; set; }

		public Cursor Cursor { get; set; }

		public string OptionGroup { get; set; }

		public eDotNetBarStyle Style { get; set; }

		internal override string ViewKind(bool inMenu)
		{
			if (inMenu)
				return "menu";
			return SubItems.Count > 0 ? "split" : "bar";
		}

		internal override ToolStripItem CreateView(bool inMenu)
		{
			if (inMenu)
				return new ToolStripMenuItem();
			if (SubItems.Count > 0)
				return new ToolStripSplitButton();
			return new ToolStripButton();
		}

		internal override void UpdateView()
		{
			base.UpdateView();
			if (view == null)
				return;
			view.Image = image;
			view.DisplayStyle = (image == null || buttonStyle == eButtonStyle.TextOnlyAlways)
				? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
			view.TextImageRelation = RelationFor(imagePosition);
			if (!foreColor.IsEmpty)
				view.ForeColor = foreColor;
			if (view is ToolStripButton)
				((ToolStripButton)view).Checked = isChecked;
			else if (view is ToolStripMenuItem)
				((ToolStripMenuItem)view).Checked = isChecked;
		}

		private static TextImageRelation RelationFor(eImagePosition position)
		{
			switch (position)
			{
				case eImagePosition.Top: return TextImageRelation.ImageAboveText;
				case eImagePosition.Bottom: return TextImageRelation.TextAboveImage;
				case eImagePosition.Right: return TextImageRelation.TextBeforeImage;
				default: return TextImageRelation.ImageBeforeText;
			}
		}
	}

	/// <summary>
	/// A text on a bar. Stretch makes it as wide as its bar; a Height above zero fixes its height.
	/// A label with sub-items heads a group: they follow it on the bar and are hidden with it.
	/// </summary>
	public class LabelItem : BaseItem
	{
		internal override void UpdateView()
		{
			base.UpdateView();
			foreach (BaseItem item in SubItems)
				item.UpdateView();
		}

		public bool Stretch { get; set; }

		public bool WordWrap { get; set; }

		public int Height { get; set; }

		internal override string ViewKind(bool inMenu)
		{
			return WordWrap ? "wrap" : base.ViewKind(inMenu);
		}

		internal override ToolStripItem CreateView(bool inMenu)
		{
			if (WordWrap)
			{
				// A plain label wraps its text over the height it is given.
				Label label = new Label();
				ToolStripControlHost host = new ToolStripControlHost(label);
				host.AutoSize = false;
				return host;
			}
			ToolStripLabel view = new ToolStripLabel();
			view.TextAlign = ContentAlignment.MiddleLeft;
			return view;
		}
	}

	/// <summary>
	/// Holds a control on a bar: the bar shows it below its strip. The manager raises
	/// ContainerLoadControl for it when it loads the bars, so the form can hand it the control.
	/// </summary>
	public class ControlContainerItem : BaseItem
	{
		private Control control;

		public Control Control
		{
			get { return control; }
			set
			{
				control = value;
				Bar b = ContainerBar;
				if (b != null)
					b.RecalcLayout();
			}
		}
	}

	/// <summary>
	/// A group of an explorer bar: it only holds other items.
	/// </summary>
	public class ExplorerBarGroupItem : BaseItem
	{
	}

	/// <summary>
	/// A drop-down list on a bar. Items holds DevComponents.Editors.ComboItem entries; the user's
	/// choice raises the item's click.
	/// </summary>
	public class ComboBoxItem : BaseItem
	{
		private readonly ToolStripComboBox combo = new ToolStripComboBox();

		public ComboBoxItem()
		{
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.ComboBox.SelectionChangeCommitted += new EventHandler(combo_SelectionChangeCommitted);
		}

		public ComboBox.ObjectCollection Items
		{
			get { return combo.Items; }
		}

		public object SelectedItem
		{
			get { return combo.SelectedItem; }
			set { combo.SelectedItem = value; }
		}

		internal override ToolStripItem CreateView(bool inMenu)
		{
			return combo;
		}

		private void combo_SelectionChangeCommitted(object sender, EventArgs e)
		{
			RaiseClick();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				combo.Dispose();
			base.Dispose(disposing);
		}
	}
}
