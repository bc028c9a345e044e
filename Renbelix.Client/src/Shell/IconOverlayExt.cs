/*
 * Explorer icon-overlay handler that marks paths the background file-sharing service reports as
 * backed up. IsMemberOf answers per path through a sharing proxy from the service. The proxy is
 * cached in a static field and dropped after an error so a later call fetches it again. The
 * overlay image is the first icon of the assembly that contains Engine. Registration adds a named
 * key holding the CLSID under the shell's overlay identifiers.
 */
using System;
using System.Diagnostics;
using Renbelix.Core;
using Renbelix.Core.Sharing;
using Renbelix.Interop;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Renbelix.Shell
{
	[ComVisible(true), Guid("BFCEB43D-CE8B-4B89-8E77-CE58554F6200")]
	public class IconOverlayExt : IShellIconOverlayIdentifier
	{
		private const string clsid      = "{BFCEB43D-CE8B-4B89-8E77-CE58554F6200}";
		private const string overlayKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers";
		private const string keyName    = "Renbelix.Shell.IconOverlayExt";

		/// <summary>
		/// Returns 0 to draw the overlay and 1 to skip it. Being disabled, an unavailable service
		/// and any exception all give 1.
		/// </summary>
		uint IShellIconOverlayIdentifier.IsMemberOf(string path, SFGAO attrib)
		{
			try
			{
				if (!this.ShowOverlayIcons)
					return 1;

				if (sharing == null)
					sharing = (FileSharing)Engine.GetProcessEntity("Renbelix.Service", "FileSharing");

				try
				{
					// A proxy that exists but reports not running is kept, and that call answers
					// 1.
					if (sharing != null && sharing.Running)
						return sharing.IsBackedUp(path) ? (uint)0 : 1;
				}
				catch (Exception e)
				{
					Engine.SuspiciousException(e);
					sharing = null;
				}
			}
			catch (Exception e)
			{
				Engine.SuspiciousException(e);
			}

			return 1;
		}

		uint IShellIconOverlayIdentifier.GetOverlayInfo(IntPtr iconFile, int cchMax, ref int index, ref ISIOI flags)
		{
			try
			{
				// The overlay icon is the first icon of the assembly holding Engine; the path plus
				// its NUL is copied only when it fits within cchMax.
				string loc = System.Reflection.Assembly.GetAssembly(typeof(Engine)).Location + "\0";
				char[] id = loc.ToCharArray();
				if (id.Length > cchMax)
					return 1;
				Marshal.Copy(id, 0, iconFile, id.Length);
				index = 0;
				flags = ISIOI.ICONFILE | ISIOI.ICONINDEX;
				return 0;
			}
			catch (Exception e)
			{
				Engine.SuspiciousException(e);
			}

			return 1;
		}

		uint IShellIconOverlayIdentifier.GetPriority(ref int priority)
		{
			// Priority 0 is the highest the shell accepts for an overlay.
			priority = 0;
			return 0;
		}

		[ComRegisterFunction]
		static private void RegisterServer(Type t)
		{
			try
			{
				RegistryKey root = Registry.LocalMachine.CreateSubKey(overlayKey);
				RegistryKey newkey = root.CreateSubKey(keyName);
				// The default value names this handler's CLSID, which is how the shell finds the
				// COM class for this overlay entry.
				newkey.SetValue(null, clsid);
				newkey.Close();
				root.Close();
			}
			catch (Exception e)
			{
				Tracer.Trace("Exception in Register Function: " + e);
			}
		}

		[ComUnregisterFunction]
		static private void UnregisterServer(Type t)
		{
			try
			{
				RegistryKey root = Registry.LocalMachine.CreateSubKey(overlayKey);
				root.DeleteSubKey(keyName);
				root.Close();
			}
			catch (Exception e)
			{
				Tracer.Trace("Exception in Unregister Function: " + e);
			}
		}

		public bool ShowOverlayIcons
		{
			get
			{
				try
				{
					// Per-user setting stored as a string. A missing key or value means on. A
					// value bool.Parse rejects, such as "yes", is logged and also treated as on.
					using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\Renbelix\\Renbelix Client"))
					{
						string setting = regKey != null ? regKey.GetValue("ShowOverlayIcons") as string : null;
						return setting != null ? bool.Parse(setting) : true;
					}
				}
				catch (Exception e)
				{
					Engine.SystemLogEvent(EventLogEntryType.Error, e.ToString(), 0);
				}

				return true;
			}
		}

		private static FileSharing sharing = null;
	}
}
