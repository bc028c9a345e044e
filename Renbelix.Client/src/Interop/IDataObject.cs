/*
 * Declares only as much of the OLE data object as is needed to ask it for data. GetData fills a
 * STGMEDIUM for a requested format, and the enums hold the one format, aspect and medium value
 * used.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbelix.Interop
{
	/// <summary>
	/// OLE's data object, declared up to GetData, its first method.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000010E-0000-0000-C000-000000000046")]
	public interface IDataObject
	{
		/// <summary>
		/// With PreserveSig the HRESULT comes back as a uint instead of being thrown.
		/// </summary>
		[PreserveSig]
		uint GetData(ref FORMATETC format, ref STGMEDIUM medium);
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct STGMEDIUM
	{
		public TYMED tymed;
		public IntPtr hGlobal;
		public IntPtr pUnkForRelease;
	}

	public enum CLIPFORMAT : ushort
	{
		HDROP = 15,
	}

	public enum DVASPECT : uint
	{
		CONTENT = 1,
	}

	[Flags]
	public enum TYMED : uint
	{
		HGLOBAL = 1,
	}
}
