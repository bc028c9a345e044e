/*
 * Declares the COM interface through which managed code can install, query and uninstall
 * assemblies in the global assembly cache.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbelix.Interop
{
	/// <summary>
	/// Fusion's global assembly cache, declared in full vtable order up to InstallAssembly.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE")]
	internal interface IAssemblyCache
	{
		/// <summary>
		/// PreserveSig makes each method return its raw HRESULT instead of throwing, so callers
		/// must check the result themselves.
		/// </summary>
		[PreserveSig]
		int UninstallAssembly(uint flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, IntPtr refData, out uint disposition);

		[PreserveSig]
		int QueryAssemblyInfo(uint flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, IntPtr assemblyInfo);

		[PreserveSig]
		int CreateAssemblyCacheItem(uint flags, IntPtr reserved, out IntPtr cacheItem, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName);

		[PreserveSig]
		int CreateAssemblyScavenger(out IntPtr scavenger);

		[PreserveSig]
		int InstallAssembly(uint flags, [MarshalAs(UnmanagedType.LPWStr)] string manifestFilePath, IntPtr refData);
	}
}
