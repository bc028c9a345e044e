/*
 * Declares the shell and shlwapi entry points the client calls, with the structure and flag values
 * they take. GetShellDisplayNameForPath fills an SHFILEINFO through SHGetFileInfo with only the
 * display-name flag and returns that structure's displayName field.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Renbelix.Win32
{
	public class Shell32
	{
		[DllImport("shell32.dll", EntryPoint="SHGetFileInfo", CharSet=CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string path, FILE_ATTRIBUTE attributes, ref SHFILEINFO info, uint size, SHGFI flags);

		[DllImport("shell32.dll", EntryPoint="DragQueryFile", CharSet=CharSet.Auto)]
		public static extern uint DragQueryFile(IntPtr hDrop, uint file, StringBuilder name, int cch);

		[DllImport("shell32.dll", EntryPoint="SHChangeNotify", ExactSpelling=true)]
		public static extern void SHChangeNotify(SHCNE eventId, SHCNF flags, IntPtr item1, IntPtr item2);

		// PathCompactPath lives in the shell's light-weight utility library.
		[DllImport("shlwapi.dll", EntryPoint="PathCompactPath", CharSet=CharSet.Auto)]
		public static extern bool PathCompactPath(IntPtr hDC, StringBuilder path, uint width);

		/// <summary>
		/// The name the shell shows for a file or folder; empty when the path doesn't exist.
		/// </summary>
		public static string GetShellDisplayNameForPath(string path)
		{
			SHFILEINFO info = new SHFILEINFO();
			// The attributes argument can be 0 because the shell reads it only when
			// USEFILEATTRIBUTES is set; with DISPLAYNAME alone it looks at the path itself.
			SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), SHGFI.DISPLAYNAME);
			return info.displayName;
		}
	}

	/// <summary>
	/// CharSet.Auto matches the DllImport above, so the strings here have the same character width
	/// as the SHGetFileInfo call that fills them.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		/// <summary>
		/// SizeConst counts characters rather than bytes, and 260 is the Win32 MAX_PATH length.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
		public string displayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string typeName;
	}

	[Flags]
	public enum SHGFI : uint
	{
		SMALLICON         = 0x0001,
		SHELLICONSIZE     = 0x0004,
		USEFILEATTRIBUTES = 0x0010,
		ICON              = 0x0100,
		DISPLAYNAME       = 0x0200,
		TYPENAME          = 0x0400,
	}

	[Flags]
	public enum FILE_ATTRIBUTE : uint
	{
		DIRECTORY = 0x0010,
		NORMAL    = 0x0080,
	}

	public enum SHCNE : uint
	{
		NETSHARE = 0x00000200,
	}

	/// <summary>
	/// PATH is the wide-string form, as handed over by Marshal.StringToHGlobalAuto.
	/// </summary>
	public enum SHCNF : uint
	{
		PATH = 0x0005,
	}
}
