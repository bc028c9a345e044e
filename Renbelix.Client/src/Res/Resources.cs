/*
 * Static helpers for the client's embedded resources, localized strings, display colour depth, and
 * launching help, documents and web pages. Streams are looked up by manifest name under the Res
 * namespace. Strings come from a string table through a lazily filled cache. Bitmaps choose a
 * variant tag from the display depth, which is computed once and then reused. Launch helpers route
 * failures to the engine's exception handler or a message box instead of throwing.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

using Renbelix.Core;
using Renbelix.Controls;

namespace Renbelix.Res
{
	public class Resources
	{
		public const FontStyle DeletedFontStyle = FontStyle.Strikeout;

		[DllImport("Gdi32", EntryPoint="GetDeviceCaps", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

		[DllImport("Gdi32", EntryPoint="CreateDC", CharSet=CharSet.Auto)]
		private static extern IntPtr CreateDC(string lpszDriver, string lpszDeviceName, string lpszOutput, IntPtr devMode);

		[DllImport("Gdi32", EntryPoint="DeleteDC", ExactSpelling=true, CharSet=CharSet.Auto)]
		private static extern bool DeleteDC(IntPtr hDC);

		public static Stream GetResource(string res)
		{
			Assembly current = Assembly.GetExecutingAssembly();
			// Names are prefixed, so "Icons.App.ico" is looked up as "Renbelix.Res.Icons.App.ico".
			return current.GetManifestResourceStream("Renbelix.Res." + res);
		}

		// Returns the actual color depth of the display.

		private static int GetColorDepth()
		{
			int BITSPIXEL = 12;
			int PLANES    = 14;

			// Opens a device context for the whole display, multiplies bits per pixel by the plane
			// count, then frees the context. For example, 32 bits on 1 plane gives 32.
			IntPtr hdc = CreateDC("DISPLAY", null, null, IntPtr.Zero);
			int depth  = GetDeviceCaps(hdc, BITSPIXEL);
			depth *= GetDeviceCaps(hdc, PLANES);
			DeleteDC(hdc);

			// Apparently Windows 2000 reports 32 depth mode, when it really is 24

			if (depth == 32 && Environment.OSVersion.Version.Minor == 0 && Environment.OSVersion.Version.Major == 5)
				depth = 24;

			return depth;
		}

		public static ColorDepth DisplayDepth 
		{ 
			get
			{
				switch (GetColorDepth())
				{
					case 4:
						return ColorDepth.Depth4Bit;

					case 8:
						return ColorDepth.Depth8Bit;

					case 16:
						return ColorDepth.Depth16Bit;

					case 24:
						return ColorDepth.Depth24Bit;

					case 32:
						return ColorDepth.Depth32Bit;

					// Any depth not listed, such as 1 or 15, is reported as the lowest enum value.
					default:
						return ColorDepth.Depth4Bit;
				}
			}
		} 

		static private string _bitmapTag = null;

		private static string BitmapTag
		{
			get
			{
				// Computed on first use and cached for the process, so a later change to the
				// display depth does not change which bitmap variant is picked.
				if (_bitmapTag == null)
				{
					_bitmapTag = (DisplayDepth == ColorDepth.Depth32Bit) ?
						"xp" : "256";
				}

				return _bitmapTag;
			}
		}

		public static CultureInfo Culture
		{
			get
			{
				// A configured culture name overrides the application's current culture, and a new
				// CultureInfo is built on every read.
				string c = Engine.GetEngine().Config.Get("Resources.Culture", (string)null);
				
				if (c != null)
					return new CultureInfo(c);

				return Application.CurrentCulture;
			}
		}

		public static XmlDocument GetXml(string file)
		{
			XmlDocument doc = new XmlDocument();

			XmlTextReader reader = new XmlTextReader(new StreamReader(GetResource("XML." + file)));
			// With no resolver, external DTDs or entities are not fetched while the embedded XML
			// loads.
			reader.XmlResolver = null;

			try
			{
				doc.Load(reader);
			}
			finally
			{
				// The reader is closed even when Load throws, and the exception still reaches the
				// caller.
				reader.Close();
			}

			return doc;
		}

		/// <summary>
		/// Cache of string-table lookups keyed by resource name. A name missing from the table is
		/// stored with a null value, so it is not looked up again.
		/// </summary>
		private static Hashtable values = new Hashtable();

		// Background colors.

		public static Color BackgroundColor      = SystemColors.Control;
		public static Color BackgroundStartColor = SystemColors.InactiveCaption;
		public static Color BackgroundEndColor   = SystemColors.InactiveCaptionText;

		// Images.

		public static readonly ShellImages ShellImages = new ShellImages();

		public static Bitmap GetBitmap(string name)
		{
			// The name doubles as a format string, with {0} replaced by the depth tag.
			// "Logo_{0}.png" becomes "Bitmaps.Logo_xp.png" on a 32-bit display and
			// "Bitmaps.Logo_256.png" otherwise.
			string file = string.Format("Bitmaps." + name, BitmapTag);
			return new Bitmap(GetResource(file));
		}

		public static Icon GetIcon(string name)
		{
			return new Icon(GetResource("Icons." + name));
		}

		public static string GetString(string name)
		{
			// The check runs without the lock. Update repeats it under the lock, so concurrent
			// first lookups add a name only once.
			if (!values.ContainsKey(name))
				Update(name);

			return (string)values[name];
		}

		public static void GetInUseFileWarningStringsForClass(string fileClass, ref string title, ref string text)
		{
			title = GetString(string.Format("InUseFileWarning.{0}.Title", fileClass));
			text  = GetString(string.Format("InUseFileWarning.{0}.Text", fileClass));
		}

		public static string Format(string name, params object[] args)
		{
			return string.Format(GetString(name), args);
		}

		public enum DocumentID
		{
			ClientManual
		}

		public static bool CheckAddress(string email)
		{
			if (email == null || email == string.Empty)
				return false;

			// The whole string must match: word characters, dots or hyphens, then @, then a domain
			// ending in a 2 to 20 character label.
			Match m = Regex.Match(email, @"^[\w-\.]+@[\w-\.]+\.[\w-]{2,20}$");
			return m != Match.Empty;
		}

		public static string FormatTimespan(TimeSpan span)
		{
			// Uses the span's components, not totals. 90 seconds has Hours 0 and Minutes 1, so it
			// uses the MS format with 1 and 30. A zero or negative span falls through to "--".
			if (span.Hours > 0)
				return Format("Resources.TimeSpan.HMS", span.Hours, span.Minutes, span.Seconds);

			if (span.Minutes > 0)
				return Format("Resources.TimeSpan.MS", span.Minutes, span.Seconds);

			if (span.Seconds > 0)
				return Format("Resources.TimeSpan.S", span.Seconds);

			return "--";
		}

		private static void Update(string name)
		{
			ResourceManager resourceManager = new ResourceManager("Renbelix.Res.Strings.StringTable", Assembly.GetExecutingAssembly());
			
			lock (values)
			{
				if (!values.ContainsKey(name))
					values.Add(name, resourceManager.GetString(name));
			}
		}

		public static void LaunchHelp(string topic)
		{
			LaunchHelp(topic, Application.ProductVersion);
		}

		public static void LaunchHelp(string topic, string clientVer)
		{
			// Any 2.2.x version collapses to "2.2", so "2.2.1043" builds the same help URL as
			// "2.2". The Help.Url string takes the topic as {0} and the version as {1}.
			if (clientVer.StartsWith("2.2"))
				clientVer = "2.2";

			string url = Format("Help.Url", topic, clientVer);
			VisitURL(url);
		}

		public static void LaunchDoc(DocumentID doc)
		{
			// Starts as the enum name, so the error message still names the document if the
			// registry lookup throws before the path is built.
			string docFile = doc.ToString();

			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\Renbelix\\Renbelix Client");
				docFile = Path.Combine((string)regKey.GetValue("InstallDir"), Resources.GetString("Document." + doc.ToString()));
				Tracer.FormatIf(Tracer.GUI, "LaunchDoc({0}) - launching file = '{1}'", doc, docFile);
				Process.Start(docFile);
			}
			catch (Win32Exception e)
			{
				// Only launch failures reported by the OS are shown to the user. Every other
				// exception goes to the engine's unexpected-exception handler.
				MessageBox.Show(Resources.Format("LaunchDoc.Exception.Win32Exception.Message", docFile, e.Message),
					Resources.GetString("LaunchDoc.Exception.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception e)
			{				
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		public static void VisitURL(string URL)
		{
			try
			{		
				// Only the part before '?' is traced, which keeps query parameters out of the
				// trace.
				Tracer.FormatIf(Tracer.GUI, "Launching URL '{0}'", URL != null ? URL.Split('?')[0] : null);
				Process.Start(URL);
			}			
			catch (Exception e) 
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		// Web site login

		public static string RenbelixUrl { get { return Resources.GetString("Renbelix.Url"); } }

		public static void VisitRegistrationUrl(string sid)
		{
			Resources.VisitURL(string.Format("{0}?code=register-renbelix&skey={1}", RenbelixUrl, sid));
		}

		public static void LaunchRenbelixCom(string account, string slurpeeKey, string action, params string[] args)
		{
			// Extra args are appended in order as p1, p2 and so on, so ("a", "b") adds
			// "&p1=a&p2=b". Values are inserted as given.
			string url = string.Format("{0}?code=login&email={1}&slurpeeKey={2}&clientVer={3}&action={4}",
				RenbelixUrl, account, slurpeeKey, Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion, action );

			int i = 1;
			foreach (string arg in args)
				url  += string.Format("&p{0}={1}", i++, arg);

			Tracer.FormatIf(Tracer.GUI, "Launching portal.example, URL={0}", url.Split('?')[0]);
			Resources.VisitURL(url);
		}
	}
}
