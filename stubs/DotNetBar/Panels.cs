// Stand-in for DevComponents.DotNetBar's PanelEx and SideBarPanelItem and their style objects:
// a PanelEx is a plain WinForms Panel; the styles set on it and on a side-bar panel are kept, not
// drawn.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class PanelEx : Panel
	{
		private readonly ItemStyle style = new ItemStyle();

		public ItemStyle Style
		{
			get { return style; }
		}
	}

	/// <summary>
	/// A panel of a side bar, holding items under a header.
	/// </summary>
	public class SideBarPanelItem : BaseItem
	{
		private readonly ItemStyle backgroundStyle = new ItemStyle();
		private readonly ItemStyle headerStyle = new ItemStyle();
		private readonly ItemStyle headerHotStyle = new ItemStyle();
		private readonly ItemStyle headerSideStyle = new ItemStyle();

		public eDotNetBarStyle Style { get; set; }

		public ItemStyle BackgroundStyle
		{
			get { return backgroundStyle; }
		}

		public ItemStyle HeaderStyle
		{
			get { return headerStyle; }
		}

		public ItemStyle HeaderHotStyle
		{
			get { return headerHotStyle; }
		}

		public ItemStyle HeaderSideStyle
		{
			get { return headerSideStyle; }
		}
	}

	public class ItemStyle
	{
		private readonly StyleColor backColor1 = new StyleColor();
		private readonly StyleColor backColor2 = new StyleColor();
		private readonly StyleColor borderColor = new StyleColor();
		private readonly StyleColor foreColor = new StyleColor();

		public StyleColor BackColor1
		{
			get { return backColor1; }
		}

		public StyleColor BackColor2
		{
			get { return backColor2; }
		}

		public StyleColor BorderColor
		{
			get { return borderColor; }
		}

		public StyleColor ForeColor
		{
			get { return foreColor; }
		}

		public StringAlignment Alignment { get; set; }

		public eBackgroundImagePosition BackgroundImagePosition { get; set; }

		public eBorderType Border { get; set; }

		public eBorderSide BorderSide { get; set; }

		public int GradientAngle { get; set; }

		public Font Font { get; set; }
	}

	/// <summary>
	/// A colour given either outright or as a part of the colour scheme.
	/// </summary>
	public class StyleColor
	{
		public Color Color { get; set; }

		public eColorSchemePart ColorSchemePart { get; set; }
	}
}
