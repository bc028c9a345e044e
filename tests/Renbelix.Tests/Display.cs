using System;
using System.Diagnostics;

namespace Renbelix.Tests
{
	/// <summary>
	/// WinForms under Mono needs an X display: when the tests run without one, an Xvfb of their
	/// own is started for them.
	/// </summary>
	public static class Display
	{
		static Process xvfb;

		public static void Ensure()
		{
			lock (typeof(Display))
			{
				if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
					return;
				ProcessStartInfo info = new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				xvfb = Process.Start(info);
				// Xvfb writes the number of the display it took once it accepts connections
				Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
				AppDomain.CurrentDomain.DomainUnload += delegate { xvfb.Kill(); };
			}
		}
	}
}
