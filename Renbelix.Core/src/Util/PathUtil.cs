using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Renbelix.Util
{
	/// <summary>
	/// Other forms of file system paths.
	/// </summary>
	public class PathUtil
	{
		private const string LongPrefix = @"\\?\";

		/// <summary>
		/// The name with each character that Windows refuses in a file name made an underscore.
		/// </summary>
		public static string MakeLegal(string name)
		{
			foreach (char c in "\\/:*?\"<>|")
				name = name.Replace(c, '_');
			return name;
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int size);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetLongPathName(string shortPath, StringBuilder longPath, int size);

		/// <summary>
		/// The short (8.3) form of a local path, which keeps a path past the 260-character limit
		/// usable. Where there is none, as on Unix file systems, the path itself.
		/// </summary>
		public static string GetShortPath(string path)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				return path;

			StringBuilder shortPath = new StringBuilder(LongPrefix.Length + path.Length + 1);
			int length = GetShortPathName(LongPrefix + path, shortPath, shortPath.Capacity);
			if (length <= 0 || length >= shortPath.Capacity)
				return path;

			return shortPath.ToString().Substring(LongPrefix.Length);
		}

		/// <summary>
		/// The long form of a path that may hold short (8.3) names. Where there is none, as on Unix
		/// file systems or for a path that doesn't exist, the path itself.
		/// </summary>
		public static string GetLongPath(string path)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				return path;

			StringBuilder longPath = new StringBuilder(LongPrefix.Length + 32768);
			int length = GetLongPathName(LongPrefix + path, longPath, longPath.Capacity);
			if (length <= 0 || length >= longPath.Capacity)
				return path;

			return longPath.ToString().Substring(LongPrefix.Length);
		}
	}
}
