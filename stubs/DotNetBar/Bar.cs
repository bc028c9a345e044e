// Stand-in for DevComponents.DotNetBar's Bar, ColorScheme and DockSite: a bar shows its items on
// a plain WinForms ToolStrip (a MenuStrip for a menu bar) and the controls of its container items
// below it, under a caption that shows the bar's Text; a dock site stacks the bars docked to one
// side of a form or control and sizes itself to them.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class Bar : Control
	{
		private readonly ToolStrip strip;
		private readonly bool menu;
		private readonly SubItemsCollection items;
		private readonly ColorScheme colorScheme = new ColorScheme();
		// A bar that holds controls is a tool window: its Text is shown above them.
		private readonly Label caption = new Label();
		// Whether the bar is meant to be shown; Visible also reads the parent's state.
		internal bool shown = true;

		internal DotNetBarManager Owner;

		internal Bar(string name, string text, DockStyle side, bool menu)
		{
			Name = name;
			Text = text;
			this.menu = menu;
			items = new SubItemsCollection(null, this);
			strip = menu ? new MenuStrip() : new ToolStrip();
			strip.Dock = DockStyle.Top;
			strip.AutoSize = false;
			strip.GripStyle = ToolStripGripStyle.Hidden;
			if (side == DockStyle.Left || side == DockStyle.Right)
				strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
			Controls.Add(strip);
			caption.AutoSize = false;
			caption.Height = caption.Font.Height + 6;
			caption.TextAlign = ContentAlignment.MiddleLeft;
			caption.BackColor = SystemColors.ActiveCaption;
			caption.ForeColor = SystemColors.ActiveCaptionText;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			caption.Text = Text;
			base.OnTextChanged(e);
		}

		public SubItemsCollection Items
		{
			get { return items; }
		}

		public ColorScheme ColorScheme
		{
			get { return colorScheme; }
		}

		/// <summary>
		/// The item of this bar, or of its items' sub-items, with the given name.
		/// </summary>
		public BaseItem GetItem(string name)
		{
			return DotNetBarManager.Find(items, name, true);
		}

		/// <summary>
		/// Shows the bar's items as they are now: items added, removed or given sub-items since the
		/// last call appear after it. The controls of container items sit below the strip.
		/// </summary>
		public void RecalcLayout()
		{
			ArrayList controls = new ArrayList();
			strip.SuspendLayout();
			strip.Items.Clear();
			foreach (BaseItem item in items)
			{
				ControlContainerItem container = item as ControlContainerItem;
				if (container != null)
				{
					if (container.Control != null)
						controls.Add(container.Control);
					continue;
				}
				strip.Items.Add(item.GetView(menu));
				if (item is LabelItem)
				{
					foreach (BaseItem member in item.SubItems)
						strip.Items.Add(member.GetView(menu));
				}
			}
			strip.ResumeLayout(true);

			bool vertical = strip.LayoutStyle == ToolStripLayoutStyle.VerticalStackWithOverflow;
			if (vertical)
				Width = Math.Max(strip.GetPreferredSize(Size.Empty).Width, Width);
			int width = Width - strip.Padding.Horizontal - 2;
			if (vertical)
			{
				// Items of a vertical bar take its full width, their text on the left.
				foreach (ToolStripItem view in strip.Items)
				{
					if (view is ToolStripControlHost)
						continue;
					int height = Math.Max(view.Height, TextRenderer.MeasureText(view.Text, view.Font).Height + 8);
					view.AutoSize = false;
					view.Size = new Size(width, height);
					view.TextAlign = ContentAlignment.MiddleLeft;
					view.ImageAlign = ContentAlignment.MiddleLeft;
				}
			}
			foreach (BaseItem item in items)
			{
				LabelItem label = item as LabelItem;
				if (label != null && label.view != null && (label.Stretch || label.Height > 0))
				{
					label.view.AutoSize = false;
					label.view.Size = new Size(label.Stretch ? width : label.view.Width,
						label.Height > 0 ? label.Height : label.view.Height);
				}
			}
			int stripHeight = strip.Items.Count > 0 ? strip.GetPreferredSize(Size.Empty).Height : 0;
			if (vertical && stripHeight > 0)
			{
				// Summed here: the strip's own measure leaves out items resized above.
				stripHeight = strip.Padding.Vertical + 4;
				foreach (ToolStripItem view in strip.Items)
				{
					if (view.Available)
						stripHeight += view.Height + view.Margin.Vertical;
				}
			}
			strip.Height = stripHeight;
			strip.Visible = stripHeight > 0;

			if (controls.Count > 0)
				controls.Insert(0, caption);
			SuspendLayout();
			foreach (Control control in new ArrayList(Controls))
			{
				if (control != strip && !controls.Contains(control))
					Controls.Remove(control);
			}
			int barHeight = stripHeight;
			foreach (Control control in controls)
			{
				control.Dock = DockStyle.Top;
				Controls.Add(control);
				// In front of the strip and the controls before it, so it docks below them.
				control.BringToFront();
				barHeight += control.Height;
				if (vertical)
					Width = Math.Max(Width, control.Width);
			}
			Height = barHeight;
			ResumeLayout(true);

			DockSite site = Parent as DockSite;
			if (site != null)
				site.Arrange();
		}

		protected override void SetVisibleCore(bool value)
		{
			shown = value;
			base.SetVisibleCore(value);
			DockSite site = Parent as DockSite;
			if (site != null)
				site.Arrange();
		}
	}

	/// <summary>
	/// The colours a bar is drawn with; panels read them to match their backgrounds to the bars.
	/// </summary>
	public class ColorScheme
	{
		public ColorScheme()
		{
			BarBackground = SystemColors.ControlLightLight;
			BarBackground2 = SystemColors.Control;
			BarBackgroundGradientAngle = 90;
		}

		public Color BarBackground { get; set; }

		public Color BarBackground2 { get; set; }

		public int BarBackgroundGradientAngle { get; set; }
	}

	/// <summary>
	/// A side of a form or control that holds bars: it stacks them in the order they were docked
	/// and takes their height (top, bottom) or the widest bar's width (left, right).
	/// </summary>
	public class DockSite : Control
	{
		private readonly ArrayList bars = new ArrayList();

		public byte BackgroundImageAlpha { get; set; }

		public int BackColorGradientAngle { get; set; }

		internal void AddBar(Bar bar)
		{
			bars.Add(bar);
			// The bar starts as wide as the site, so its items are laid out in the room they get.
			bar.Width = Width;
			Controls.Add(bar);
			bar.RecalcLayout();
		}

		internal void Arrange()
		{
			bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
			int size = 0;
			SuspendLayout();
			foreach (Bar bar in bars)
			{
				bar.Dock = DockStyle.Top;
				// Each bar goes in front of those before it, so WinForms docks it below them.
				bar.BringToFront();
				if (bar.shown)
					size = vertical ? Math.Max(size, bar.Width) : size + bar.Height;
			}
			if (vertical)
				Width = size;
			else
				Height = size;
			ResumeLayout(true);
		}
	}
}
