/*
 * Declares the user32 calls used for window messages, drawing contexts, menu items and icons, with
 * the structs and flag values they take.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbelix.Win32
{
	public class User32
	{
		/// <summary>
		/// SendMessage waits for the window to handle the message, while PostMessage only queues it
		/// and returns at once.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SendMessage", CharSet=CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

		[DllImport("user32.dll", EntryPoint="PostMessage", CharSet=CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hWnd, WM msg, uint wParam, uint lParam);

		[DllImport("user32.dll", EntryPoint="GetClientRect", ExactSpelling=true)]
		public static extern bool GetClientRect(IntPtr hWnd, ref RECT rect);

		/// <summary>
		/// A device context from GetDC is handed back with ReleaseDC on the same window.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetDC", ExactSpelling=true)]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="ReleaseDC", ExactSpelling=true)]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		// A nonzero fByPosition makes item a position rather than a command id.
		[DllImport("user32.dll", EntryPoint="InsertMenuItem", CharSet=CharSet.Auto)]
		public static extern bool InsertMenuItem(IntPtr hMenu, uint item, int fByPosition, ref MENUITEMINFO mii);

		/// <summary>
		/// GetIconInfo fills hMask and hColor with bitmaps that the caller then owns.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetIconInfo", ExactSpelling=true)]
		public static extern bool GetIconInfo(IntPtr hIcon, ref ICONINFO iconInfo);

		[DllImport("user32.dll", EntryPoint="DestroyIcon", ExactSpelling=true)]
		public static extern bool DestroyIcon(IntPtr hIcon);
	}

	public enum WM : uint
	{
		NULL         = 0x0000,
		WM_SETFOCUS  = 0x0007,
		ERASEBKGND   = 0x0014,
	}

	/// <summary>
	/// Extended list view styles.
	/// </summary>
	[Flags]
	public enum LVS_EX : int
	{
		BORDERSELECT = 0x00008000,
		DOUBLEBUFFER = 0x00010000,
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ICONINFO
	{
		/// <summary>
		/// A bool field marshals as a four-byte Win32 BOOL.
		/// </summary>
		public bool fIcon;
		public uint xHotspot;
		public uint yHotspot;
		public IntPtr hMask;
		public IntPtr hColor;
	}

	/// <summary>
	/// cbSize is set to the struct's marshalled size before the call. With CharSet.Auto, dwTypeData
	/// marshals as a wide string.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
	public struct MENUITEMINFO
	{
		public uint cbSize;
		public MIIM fMask;
		public uint fType;
		public uint fState;
		public uint wID;
		public IntPtr hSubMenu;
		public IntPtr hbmpChecked;
		public IntPtr hbmpUnchecked;
		public IntPtr dwItemData;
		public string dwTypeData;
		public uint cch;
		public IntPtr hbmpItem;
	}

	/// <summary>
	/// The mask names which MENUITEMINFO fields InsertMenuItem reads; unnamed ones are ignored.
	/// </summary>
	[Flags]
	public enum MIIM : uint
	{
		STATE  = 0x0001,
		ID     = 0x0002,
		STRING = 0x0040,
	}

	[Flags]
	public enum MFS : uint
	{
		ENABLED  = 0x0000,
		/// <summary>
		/// GRAYED and DISABLED share one value, so both set the same state.
		/// </summary>
		GRAYED   = 0x0003,
		DISABLED = 0x0003,
	}
}
