using System;
using System.IO;
using System.Security.Principal;
using System.Xml;
using Microsoft.Win32;

namespace Renbelix.Util
{
	/// <summary>
	/// Questions about the system the program runs on.
	/// </summary>
	public class GenUtil
	{
		/// <summary>
		/// True when the user runs with the administrators' rights.
		/// </summary>
		public static bool IsAdminUser()
		{
			return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
		}

		/// <summary>
		/// The service pack level of .NET Framework 1.1, as its setup records it.
		/// </summary>
		public static int GetNetfx11SpLevel()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v1.1.4322"))
				return (int) key.GetValue("SP", 0);
		}

		/// <summary>
		/// Bytes free to the user on the drive that holds the path.
		/// </summary>
		public static long FreeSpaceBytes(string path)
		{
			return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
		}

		/// <summary>
		/// The name of the file system on the drive that holds the path ("NTFS", "FAT32"...).
		/// </summary>
		public static string GetFileSystem(string path)
		{
			return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).DriveFormat;
		}

		/// <summary>
		/// True when Explorer hides the extensions of known file types, as it does by default.
		/// </summary>
		public static bool ExtensionsAreHidden()
		{
			object hide = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced", "HideFileExt", 1);
			return hide == null || Convert.ToInt32(hide) != 0;
		}

		public static bool PathExists(string path)
		{
			return Directory.Exists(path) || File.Exists(path);
		}

		public static string GetAttributeFromElementWithDefault(XmlElement element, string name, string defaultValue)
		{
			return element.HasAttribute(name) ? element.GetAttribute(name) : defaultValue;
		}

		/// <summary>
		/// The local time of a time stamp in seconds since 1 January 1970 (UTC), as the appliance
		/// sends it.
		/// </summary>
		public static DateTime TimeFromTicks(int seconds)
		{
			return Epoch.AddSeconds(seconds).ToLocalTime();
		}

		/// <summary>
		/// 1 January 1970 (UTC), from which the appliance counts its time stamps in seconds.
		/// </summary>
		public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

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
