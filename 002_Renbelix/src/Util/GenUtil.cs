using System;
using System.IO;

namespace Renbelix.Util
{
	/// <summary>
	/// Questions about the system the program runs on.
	/// </summary>
	public class GenUtil
	{
		/// <summary>
		/// True when the runtime is .NET Framework 1.1 SP1 (1.1.4322.2032) or a later one.
		/// </summary>
		public static bool IsNetfx11SP1Installed()
		{
			return Environment.Version >= new Version(1, 1, 4322, 2032);
		}

		/// <summary>
		/// Whether the drive with this root (such as "E:\") is there.
		/// </summary>
		public static bool DiskExist(string root)
		{
			return root != null && root.Length > 0 && Directory.Exists(root);
		}
	}
}
