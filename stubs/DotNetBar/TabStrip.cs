// Stand-in for DevComponents.DotNetBar's TabStrip, TabItem and TabStripTabChangedEventArgs: a
// strip of tabs, drawn on a plain WinForms control (stacked when aligned left or right), that
// raises SelectedTabChanged when a click or the code selects another tab.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class TabStrip : Control
	{
		public delegate void SelectedTabChangedEventHandler(object sender, TabStripTabChangedEventArgs e);

		public event SelectedTabChangedEventHandler SelectedTabChanged;

		private readonly TabsCollection tabs;
		private TabItem selectedTab;
		private Font selectedTabFont;
		private eTabStripAlignment tabAlignment = eTabStripAlignment.Top;

		public TabStrip()
		{
			tabs = new TabsCollection(this);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public TabsCollection Tabs
		{
			get { return tabs; }
		}

		/// <summary>
		/// Setting another tab raises SelectedTabChanged.
		/// </summary>
		public TabItem SelectedTab
		{
			get { return selectedTab; }
			set
			{
				if (value == selectedTab)
					return;
				TabItem old = selectedTab;
				selectedTab = value;
				Invalidate();
				if (SelectedTabChanged != null)
					SelectedTabChanged(this, new TabStripTabChangedEventArgs(old, value));
			}
		}

		public Font SelectedTabFont
		{
			get { return selectedTabFont != null ? selectedTabFont : Font; }
			set { selectedTabFont = value; Invalidate(); }
		}

		public eTabStripAlignment TabAlignment
		{
			get { return tabAlignment; }
			set { tabAlignment = value; Invalidate(); }
		}

		public int ScrollOffset { get; set; }

		/// <summary>
		/// CanReorderTabs is only stored in this stub, so no tab can be dragged to a new place,
		/// unlike DotNetBar, where it lets the user reorder tabs by dragging them.
		/// </summary>
		public bool CanReorderTabs { get; set; }

		/// <summary>
		/// CloseButtonVisible is only stored here and no close button is ever drawn, unlike
		/// DotNetBar, which shows a close button on the strip when it is true.
		/// </summary>
		public bool CloseButtonVisible { get; set; }

		public eTabStripStyle Style { get; set; }

		public eTabLayoutType TabLayoutType { get; set; }

		private bool Stacked
		{
			get { return tabAlignment == eTabStripAlignment.Left || tabAlignment == eTabStripAlignment.Right; }
		}

		/// <summary>
		/// Where each visible tab is drawn: stacked tabs take the full width, others their text's.
		/// </summary>
		private Hashtable TabBounds(Graphics g)
		{
			Hashtable bounds = new Hashtable();
			int offset = 0;
			foreach (TabItem tab in tabs)
			{
				if (!tab.Visible)
					continue;
				Font font = tab == selectedTab ? SelectedTabFont : Font;
				Size text = TextRenderer.MeasureText(g, tab.Text, font);
				int imageSize = tab.Image != null ? tab.Image.Width + 4 : 0;
				Rectangle r = Stacked
					? new Rectangle(0, offset, ClientSize.Width, Math.Max(text.Height, tab.Image != null ? tab.Image.Height : 0) + 12)
					: new Rectangle(offset, 0, text.Width + imageSize + 16, ClientSize.Height);
				bounds[tab] = r;
				offset += Stacked ? r.Height : r.Width;
			}
			return bounds;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Hashtable bounds = TabBounds(e.Graphics);
			foreach (TabItem tab in tabs)
			{
				if (!bounds.ContainsKey(tab))
					continue;
				Rectangle r = (Rectangle)bounds[tab];
				bool selected = tab == selectedTab;
				using (Brush back = new SolidBrush(selected ? SystemColors.Window : BackColor))
					e.Graphics.FillRectangle(back, r);
				e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
				int x = r.X + 6;
				if (tab.Image != null)
				{
					e.Graphics.DrawImage(tab.Image, x, r.Y + (r.Height - tab.Image.Height) / 2);
					x += tab.Image.Width + 4;
				}
				Rectangle textBounds = new Rectangle(x, r.Y, r.Right - x, r.Height);
				TextRenderer.DrawText(e.Graphics, tab.Text, selected ? SelectedTabFont : Font, textBounds, ForeColor,
					TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			using (Graphics g = CreateGraphics())
			{
				Hashtable bounds = TabBounds(g);
				foreach (TabItem tab in tabs)
				{
					if (bounds.ContainsKey(tab) && ((Rectangle)bounds[tab]).Contains(e.Location))
					{
						SelectedTab = tab;
						return;
					}
				}
			}
		}
	}

	public class TabItem : Component
	{
		private string text = "";
		private Image image;
		private bool visible = true;

		internal TabStrip strip;

		public TabItem()
		{
		}

		public TabItem(IContainer container) : this()
		{
			container.Add(this);
		}

		public string Name { get; set; }

		/// <summary>
		/// Whatever the code keeps with the tab.
		/// </summary>
		public object ItemData { get; set; }

		public eTabItemColor PredefinedColor { get; set; }

		public string Text
		{
			get { return text; }
			set { text = value; Redraw(); }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; Redraw(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; Redraw(); }
		}

		private void Redraw()
		{
			if (strip != null)
				strip.Invalidate();
		}
	}

	public class TabsCollection : CollectionBase
	{
		private readonly TabStrip strip;

		internal TabsCollection(TabStrip strip)
		{
			this.strip = strip;
		}

		public int Add(TabItem tab)
		{
			return List.Add(tab);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((TabItem)value).strip = strip;
			strip.Invalidate();
		}
	}

	public class TabStripTabChangedEventArgs : EventArgs
	{
		public readonly TabItem OldTab;
		public readonly TabItem NewTab;

		public TabStripTabChangedEventArgs(TabItem oldTab, TabItem newTab)
		{
			OldTab = oldTab;
			NewTab = newTab;
		}
	}
}
