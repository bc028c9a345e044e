/*
 * Declares the shell's icon overlay interface. The shell calls IsMemberOf to ask whether a path
 * gets the overlay, GetOverlayInfo for where its icon is, and GetPriority to rank it against other
 * overlays.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbelix.Interop
{
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C6C4200-C589-11D0-999A-00C04FD655E1")]
	public interface IShellIconOverlayIdentifier
	{
		[PreserveSig]
		uint IsMemberOf([MarshalAs(UnmanagedType.LPWStr)] string path, SFGAO attrib);

		/// <summary>
		/// iconFile points to a buffer of cchMax characters; flags report which of the file and
		/// index were filled in.
		/// </summary>
		[PreserveSig]
		uint GetOverlayInfo(IntPtr iconFile, int cchMax, ref int index, ref ISIOI flags);

		[PreserveSig]
		uint GetPriority(ref int priority);
	}

	/// <summary>
	/// The shell's attribute flags for the item asked about.
	/// </summary>
	[Flags]
	public enum SFGAO : uint
	{
	}

	/// <summary>
	/// Set in GetOverlayInfo's flags to mark the icon file and the index as valid.
	/// </summary>
	[Flags]
	public enum ISIOI : uint
	{
		ICONFILE  = 0x00000001,
		ICONINDEX = 0x00000002,
	}
}
