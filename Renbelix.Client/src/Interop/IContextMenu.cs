using System;
using System.Runtime.InteropServices;

namespace Renbelix.Interop
{
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E8-0000-0000-C000-000000000046")]
	public interface IShellExtInit
	{
		[PreserveSig]
		uint Initialize(IntPtr pidlFolder, IntPtr pdtobj, IntPtr hKeyProgID);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E4-0000-0000-C000-000000000046")]
	public interface IContextMenu
	{
		[PreserveSig]
		uint QueryContextMenu(IntPtr hMenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags);

		[PreserveSig]
		uint InvokeCommand(IntPtr pici);

		void GetCommandString(uint idCmd, GCS uFlags, int reserved, IntPtr name, int cch);
	}

	/// <summary>
	/// verb holds the command offset in its low word when the shell invokes by id rather than by
	/// verb string; it is the low half of the pointer-sized lpVerb.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CMINVOKECOMMANDINFO
	{
		public uint cbSize;
		public uint fMask;
		public IntPtr hwnd;
		public uint verb;
		public IntPtr parameters;
		public IntPtr directory;
		public int nShow;
		public uint dwHotKey;
		public IntPtr hIcon;
	}

	[Flags]
	public enum CMF : uint
	{
		DEFAULTONLY = 0x00000001,
	}

	public enum GCS : uint
	{
		VERBA     = 0x00000000,
		HELPTEXTA = 0x00000001,
		VERBW     = 0x00000004,
		HELPTEXTW = 0x00000005,
	}
}
