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
		/// This computer's offset from GMT now, daylight saving included, as "GMT+hh:mm" or
		/// "GMT-hh:mm".
		/// </summary>
		public static string GetLocalGmtOffsetString()
		{
			TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
			return String.Format("GMT{0}{1:00}:{2:00}", offset < TimeSpan.Zero ? "-" : "+", Math.Abs(offset.Hours), Math.Abs(offset.Minutes));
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
