/*
 * Checks that the embedded resources load: shell file-type icons, every string key listed in a
 * data file (formatted with its argument count), and each bitmap, icon and XML resource. Bitmaps
 * are checked for their width, and icons and XML only for loading.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Renbelix.Res;
using Xunit;

namespace Renbelix.Tests
{
	public class ResourcesTests
	{
		[Fact]
		public void ShellImagesInitialiseThroughTheWin32StandIn()
		{
			Assert.NotEmpty(Resources.ShellImages.GetTypeString("notes.txt"));
			Assert.NotNull(Resources.ShellImages.GetIcon(Resources.ShellImages.ForFile("notes.txt"), false));
		}

		[Fact]
		public void EveryStringKeyTheCodeReadsResolvesAndFormats()
		{
			// Data/StringKeys.txt sits beside the test assembly; each line is a key, then
			// optionally a tab and an argument count.
			string file = Path.Combine(Path.GetDirectoryName(typeof(ResourcesTests).Assembly.Location), "Data", "StringKeys.txt");
			foreach (string line in File.ReadAllLines(file))
			{
				// Lines starting with # are skipped.
				if (line.StartsWith("#"))
					continue;
				string[] parts = line.Split('\t');
				Assert.True(Resources.GetString(parts[0]) != null, parts[0]);
				// With a count of 2, Format gets a two-element array of nulls, so the call fails
				// if the string needs more arguments than listed.
				if (parts.Length > 1)
					Resources.Format(parts[0], new object[int.Parse(parts[1])]);
			}
		}

		[Fact]
		public void EveryImageAndXmlFileLoads()
		{
			// {0} is filled with "xp" and then "256"; names without {0}, such as service_16.png,
			// load the same file twice.
			string[] bitmaps = { "Arrow_16_{0}.png", "BubbleError_16_{0}.png", "BubbleInfo_16_{0}.png", "BubbleMail_16_{0}.png",
				"BubbleWarn_16_{0}.png", "Checkmark_16_{0}.png", "FicFalcon_48_{0}.png", "Globe_16_{0}.png", "Globe_48_{0}.png",
				"backup_16_{0}.png", "backup_48_{0}.png", "service_16.png", "service_48.png", "sharing_icon_16_{0}.png",
				"sharing_icon_48_{0}.png", "status_icon_16_{0}.png", "status_icon_48_{0}.png" };
			// Width is 48 when the name contains "_48", otherwise 16.
			foreach (string name in bitmaps)
				foreach (string depth in new string[] { "xp", "256" })
					using (Bitmap b = new Bitmap(Resources.GetResource("Bitmaps." + string.Format(name, depth))))
						Assert.Equal(name.Contains("_48") ? 48 : 16, b.Width);

			// The prefix is stripped because GetIcon and GetXml take the name under their own
			// folder.
			foreach (string name in typeof(Resources).Assembly.GetManifestResourceNames())
			{
				if (name.StartsWith("Renbelix.Res.Icons."))
					Assert.NotNull(Resources.GetIcon(name.Substring("Renbelix.Res.Icons.".Length)));
				else if (name.StartsWith("Renbelix.Res.XML."))
					Assert.NotNull(Resources.GetXml(name.Substring("Renbelix.Res.XML.".Length)).DocumentElement);
			}
		}
	}
}
