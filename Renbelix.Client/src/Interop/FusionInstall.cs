/*
 * Wraps the native Fusion assembly cache for installing and removing assemblies, and declares COM
 * interop types. Each helper creates a cache object through CreateAssemblyCache and returns its
 * HRESULT as soon as that fails. Otherwise it calls the matching cache method on the new object.
 * Removal also turns the reported disposition into an exception for the cases it names. HRESULT
 * and FORMATETC hold constants and a request layout used by the shell extensions.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace Renbelix.Interop
{
	// Helper class for installing and removing assemblies in the global assembly cache.
	public class FusionInstall
	{
		// Fusion Interface

		[DllImport("Fusion.dll", EntryPoint="CreateAssemblyCache", CharSet=CharSet.Auto)]
		internal static extern int CreateAssemblyCache(out IAssemblyCache ppAsmCache, uint dwReserved);

		internal static int AddAssemblyToCache(string assembly)
		{
			int result;
			IAssemblyCache ac = null;

			result = CreateAssemblyCache(out ac, 0);
			if (result != 0)
				return result;

			// A nonzero creation result is returned unchanged, so callers get 0 only when both
			// creation and install report success.
			return ac.InstallAssembly(0, assembly, IntPtr.Zero);
		}

		internal static int RemoveAssemblyFromCache(string assembly)
		{
			IAssemblyCache ac = null;

			// Create an assembly cache object
			int result = CreateAssemblyCache(out ac, 0);

			if (result != 0)
				return result;

			uint UninstallDisposition;

			result = ac.UninstallAssembly(0, assembly, IntPtr.Zero, out UninstallDisposition);

			// Disposition 1 returns 0 even if result was nonzero, and each of 2 to 6 throws with
			// its message. Any other value falls through to the uninstall HRESULT.
			switch (UninstallDisposition)
			{
				case 1:
					return 0;
				case 2:
					throw new ApplicationException("Cannot remove: Still in Use");
				case 3:
					throw new ApplicationException("Cannot remove: Already removed");
				case 4:
					throw new ApplicationException("Cannot remove: Delete pending");
				case 5:
					throw new ApplicationException("Cannot remove: Has install references");
				case 6:
					throw new ApplicationException("Cannot remove: Reference not found");
			}

			return result;
		}
	}

	public class HRESULT
	{
		public const uint OK           = 0x0000;
		public const uint S_FALSE      = 0x0001;
		public const uint E_INVALIDARG = 0x80070057;
	}

	public struct FORMATETC
	{
		public CLIPFORMAT cfFormat;
		public uint ptd;
		public DVASPECT dwAspect;
		public int lindex;
		public TYMED tymed;

		/// <summary>
		/// Presets a request for the whole content of one format on screen, delivered through an
		/// HGLOBAL. lindex -1 asks for all of the data and ptd 0 names no target device.
		/// </summary>
		public FORMATETC(CLIPFORMAT format)
		{
			cfFormat = format;
			ptd = 0;
			dwAspect = DVASPECT.CONTENT;
			lindex = -1;
			tymed = TYMED.HGLOBAL;
		}
	}
}
