// Stand-in for Janus.Windows.GridEX's style types and enumerations: the format styles, control
// styles, watermark and layout the client's designer code sets on a grid. They are kept, not
// drawn.
using System.Drawing;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX
{
	public enum TriState
	{
		Empty,
		True,
		False
	}

	public enum BackgroundGradientMode
	{
		Solid,
		Horizontal,
		Vertical,
		ForwardDiagonal
	}

	public enum Appearance
	{
		Normal,
		Flat,
		FlatBorder3D,
		Raised,
		Trim
	}

	public enum ButtonAppearance
	{
		Regular,
		Flat
	}

	public enum WashMode
	{
		LeaveOpaque,
		Light,
		Lighten,
		LighterGrayscale
	}

	public class GridEXFormatStyle
	{
		public Color BackColor { get; set; }

		public Color BackColorGradient { get; set; }

		public BackgroundGradientMode BackgroundGradientMode { get; set; }

		public Color ForeColor { get; set; }

		public TriState FontBold { get; set; }

		public TriState FontItalic { get; set; }

		public float FontSize { get; set; }

		public Appearance Appearance { get; set; }
	}

	public class GridEXControlStyle
	{
		public Color ControlColor { get; set; }
	}

	public class GridEXEditorsStyle
	{
		public ButtonAppearance ButtonAppearance { get; set; }
	}

	public class GridEXWatermark
	{
		public int Alpha { get; set; }

		public Image Image { get; set; }

		public ContentAlignment ImageAlign { get; set; }

		public WashMode WashMode { get; set; }
	}

	/// <summary>
	/// A grid's column layout as designed: the layout string and the objects it names.
	/// </summary>
	public class GridEXLayout
	{
		private readonly JanusLayoutReferenceCollection layoutReferences = new JanusLayoutReferenceCollection();

		public string LayoutString { get; set; }

		public JanusLayoutReferenceCollection LayoutReferences
		{
			get { return layoutReferences; }
		}
	}
}
