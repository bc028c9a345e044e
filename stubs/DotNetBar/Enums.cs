// Stand-in for DevComponents.DotNetBar's enumerations: the values the client's designer code
// sets. They are kept by the items and controls that take them; only eImagePosition,
// eButtonStyle and eTabStripAlignment change what is shown.
using System;

namespace DevComponents.DotNetBar
{
	public enum eShortcut
	{
		F1,
		CtrlA,
		CtrlC,
		CtrlV,
		CtrlX,
		CtrlZ,
		Del,
		Ins
	}

	public enum eDotNetBarStyle
	{
		OfficeXP,
		Office2003
	}

	public enum eButtonStyle
	{
		Default,
		TextOnlyAlways,
		ImageAndText
	}

	public enum eHotTrackingStyle
	{
		Default,
		None,
		Color
	}

	public enum eImagePosition
	{
		Left,
		Right,
		Top,
		Bottom
	}

	public enum eTabItemColor
	{
		Default
	}

	public enum eTabLayoutType
	{
		FitContainer,
		FixedWithNavigationBox
	}

	public enum eTabStripAlignment
	{
		Top,
		Bottom,
		Left,
		Right
	}

	public enum eTabStripStyle
	{
		Flat,
		Office2003
	}

	public enum eBorderType
	{
		None,
		SingleLine,
		RaisedInner
	}

	[Flags]
	public enum eBorderSide
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8
	}

	public enum eColorSchemePart
	{
		None,
		PanelBackground,
		PanelBackground2,
		ItemPressedBorder,
		ItemText
	}

	public enum eBackgroundImagePosition
	{
		Stretch,
		Tiled
	}

	public enum eBallonStyle
	{
		Balloon,
		Alert
	}
}
