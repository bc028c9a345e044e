/*
 * Explorer context-menu extension for a single selected folder, offering backup, share or inspect
 * commands that start the client executable. Initialize is called first: it records the folder and
 * clears the command table. QueryContextMenu then asks the background service for connection and
 * sharing state and inserts entries. It stores only the enabled ones by their offset from
 * idCmdFirst. InvokeCommand and GetCommandString use that offset to find the stored command.
 * Service proxies are static, so every instance in the process shares them.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using System.IO;
using System.Diagnostics;

using Renbelix.Core;
using Renbelix.Core.Sharing;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Core.Server;
using Renbelix.Protocol;
using Renbelix.Interop;
using Renbelix.Win32;
using Renbelix.Res;

using Microsoft.Win32;

namespace Renbelix.Shell
{
	[ComVisible(true), Guid("49DC2FAD-D49F-4E06-8D1D-642E54562200")]
	public class ContextMenuExt : IShellExtInit, IContextMenu
	{
		private const string clsid      = "{49DC2FAD-D49F-4E06-8D1D-642E54562200}";
		private const string contextKey = @"Folder\shellex\ContextMenuHandlers";

		/// <summary>
		/// Remembers the last data object seen, so a repeated Initialize with the same pointer is
		/// rejected.
		/// </summary>
		private IntPtr lastIDataObject  = IntPtr.Zero;

		/// <summary>
		/// Fetched lazily on the first menu query and reused by later instances. sharing is cleared
		/// after a failure so the next query fetches it again.
		/// </summary>
		private static ConnectionManager connection = null;
		private static FileSharing sharing = null;

		private string folder = null;

		private class Command
		{
			public string menuText;
			public string verb;
			public string help;
			public MenuCommandDelegate command;

			public Command(string verb, MenuCommandDelegate command)
			{
				this.verb = verb;
				// The trailing NUL is part of the text, so cch below counts it too. "Backup" text
				// of 6 characters gives cch 7.
				this.menuText = Resources.GetString(string.Format("Shell.{0}.Text", verb)) + "\0";
				this.help = Resources.GetString(string.Format("Shell.{0}.Help", verb)) + "\0";
				this.command = command;
			}

			public void Insert(IntPtr hMenu, uint indexMenu, uint idCmd, bool enabled)
			{
				MENUITEMINFO mi = new MENUITEMINFO();

				mi.cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
				mi.fMask = MIIM.STATE | MIIM.ID | MIIM.STRING;
				mi.fState = (uint)(enabled ? MFS.ENABLED : (MFS.GRAYED | MFS.DISABLED));
				mi.wID = idCmd;
				mi.dwTypeData = menuText;
				mi.cch = (uint)menuText.Length;

				// The third argument is nonzero, so indexMenu is taken as a position, not an item
				// ID.
				User32.InsertMenuItem(hMenu, indexMenu, 1, ref mi);
			}
		}

		/// <summary>
		/// Maps the uint offset from idCmdFirst to a Command. Keys must be boxed uint, because a
		/// boxed int with the same value would not match in the lookups.
		/// </summary>
		private Hashtable commands = new Hashtable();

		private delegate void MenuCommandDelegate();

		public ContextMenuExt()
		{
		}

		private void OnInspectShare()
		{
			LaunchClient(string.Format("-inspect \"{0}\"", folder));
		}

		private void OnRenbelixBackup()
		{
			LaunchClient(string.Format("-backup \"{0}\"", folder));
		}		
		
		private void OnRenbelixShare()
		{
			LaunchClient(string.Format("-share \"{0}\"", folder));
		}

		private void RefreshIcon(string path)
		{
			// SHChangeNotify needs a native string, so the path is copied to unmanaged memory and
			// freed after the call.
			IntPtr realpath = Marshal.StringToHGlobalAuto(path);
			Shell32.SHChangeNotify(SHCNE.NETSHARE, SHCNF.PATH, realpath, IntPtr.Zero);
			Marshal.FreeHGlobal(realpath);
		}

		uint IShellExtInit.Initialize(IntPtr pidlFolder, IntPtr pdtobj, IntPtr hKeyProgID)
		{
			if (pdtobj == IntPtr.Zero || lastIDataObject == pdtobj)
				return HRESULT.E_INVALIDARG;
			
			lastIDataObject = pdtobj;

			IDataObject data = (IDataObject)Marshal.GetObjectForIUnknown(pdtobj);
			FORMATETC format = new FORMATETC(CLIPFORMAT.HDROP);

			STGMEDIUM stgm = new STGMEDIUM();

			uint result = data.GetData(ref format, ref stgm);
			if (result != HRESULT.OK)
				return HRESULT.E_INVALIDARG;

			// uint.MaxValue as the index asks for the file count. Anything other than exactly one
			// selected item declines the menu.
			uint fileCount = Shell32.DragQueryFile(stgm.hGlobal, uint.MaxValue, null, 0);
			if (fileCount != 1)
				return HRESULT.E_INVALIDARG;

			// The buffer holds 260 characters, the classic maximum path length, for the single
			// selected path.
			StringBuilder b = new StringBuilder(260);
			Shell32.DragQueryFile(stgm.hGlobal, 0, b, b.Capacity);

			folder = b.ToString();
			// Stale commands from an earlier selection are dropped before the path is checked. A
			// rejected path therefore leaves the table empty.
			commands.Clear();
			
			if (!Path.IsPathRooted(folder) || !Directory.Exists(folder))
				return HRESULT.E_INVALIDARG;

			return HRESULT.OK;
		}

		uint IContextMenu.QueryContextMenu(IntPtr hMenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, CMF uFlags)
		{
			// When the shell asks only for the default verb, nothing is added.
			if ((uFlags & CMF.DEFAULTONLY) != 0)
				return 0;

			uint inserted = 0;
			Command command = null;

			try
			{
				if (connection == null)
					connection = (ConnectionManager)Engine.GetProcessEntity("Renbelix.Service", "ConnectionManager");

				if (sharing == null)
					sharing = (FileSharing)Engine.GetProcessEntity("Renbelix.Service", "FileSharing");

				// Status entries such as ServiceDown are inserted disabled and never stored in
				// commands, so invoking or querying them finds nothing.
				if (connection == null)
				{
					command = new Command("ServiceDown", null);
					command.Insert(hMenu, indexMenu + inserted, idCmdFirst + inserted, false);
					inserted++;
				}
				else if (connection.State != ConnectState.Online || sharing == null)
				{
					command = new Command("NotConnected", null);
					command.Insert(hMenu, indexMenu + inserted, idCmdFirst + inserted, false);
					inserted++;
				}
				else
				{
					MonitorStanding ms = sharing.TestMonitor(folder);
					Subscription share = sharing.SubForPath(folder);

					if (share != null)
					{
						// A folder that already has a subscription gets Inspect only when backup
						// is legal and it is already monitored. Share is added as well when the
						// subscription is a backup.
						if (ms.Backup.Legal && ms.AlreadyMonitored)
						{
							command = new Command("InspectBackup", new MenuCommandDelegate(OnInspectShare));
							command.Insert(hMenu, indexMenu + inserted, idCmdFirst + inserted, true);
							commands[inserted++] = command;

							if (share.shareInfo.ShareType == ShareType.Backup)
							{
								command = new Command("Share", new MenuCommandDelegate(OnRenbelixShare));
								command.Insert(hMenu, indexMenu + inserted, idCmdFirst + inserted, true);
								commands[inserted++] = command;
							}
						}
					}
					else
					{
						command = new Command("Backup", new MenuCommandDelegate(OnRenbelixBackup));
						// The Backup entry is always offered for an unsubscribed folder, but it is
						// enabled only when the monitor test succeeded.
						command.Insert(hMenu, indexMenu + inserted, idCmdFirst + inserted, ms.Success);
						commands[inserted++] = command;
					}
				}
			}
			catch (Exception e)
			{
				// Entries inserted before the failure stay on the menu, and an Error entry is
				// appended after them.
				Engine.SuspiciousException(e);

				command = new Command("Error", null);
				command.Insert(hMenu, indexMenu + inserted, idCmdFirst + inserted, false);
				inserted++;

				sharing = null;
			}

			return indexMenu + inserted;
		}

		uint IContextMenu.InvokeCommand(IntPtr pici)
		{
			CMINVOKECOMMANDINFO ici = (CMINVOKECOMMANDINFO)Marshal.PtrToStructure(pici, typeof(CMINVOKECOMMANDINFO));
			// Only the low 16 bits are used as the offset into commands.
			Command command = (Command)commands[(uint)(ici.verb & 0xFFFF)];

			if (command == null)
				return HRESULT.E_INVALIDARG;

			try
			{
				command.command.DynamicInvoke(null);
			}
			catch (Exception e)
			{
				Engine.SuspiciousException(e);
				return HRESULT.E_INVALIDARG;
			}

			return HRESULT.OK;
		}

		/// <summary>
		/// The text is copied truncated to cch and always NUL-terminated.
		/// </summary>
		void IContextMenu.GetCommandString(uint idCmd, GCS uFlags, int reserved, IntPtr name, int cch)
		{
			Command command = (Command)commands[idCmd];

			if (command == null)
				return;

			switch (uFlags)
			{
				case GCS.HELPTEXTW:
					CopyOut(command.help, name, cch, true);
					break;

				case GCS.HELPTEXTA:
					CopyOut(command.help, name, cch, false);
					break;

				case GCS.VERBW:
					CopyOut(command.verb, name, cch, true);
					break;

				case GCS.VERBA:
					CopyOut(command.verb, name, cch, false);
					break;
			}
		}

		/// <summary>
		/// Copies at most cch-1 characters and then a terminator. For "Backup" with cch 5 in wide
		/// mode, n is 4, so 4 chars are copied and a zero is written at byte offset 8. A cch of
		/// zero or less writes nothing.
		/// </summary>
		private static void CopyOut(string text, IntPtr name, int cch, bool wide)
		{
			if (cch <= 0)
				return;

			if (wide)
			{
				int n = Math.Min(text.Length, cch - 1);
				Marshal.Copy(text.ToCharArray(), 0, name, n);
				Marshal.WriteInt16(name, n * 2, (short)0);
			}
			else
			{
				// ASCII encoding turns each non-ASCII character into '?'.
				byte[] bytes = Encoding.ASCII.GetBytes(text);
				int n = Math.Min(bytes.Length, cch - 1);
				Marshal.Copy(bytes, 0, name, n);
				Marshal.WriteByte(name, n, (byte)0);
			}
		}

		[ComRegisterFunction]
		static private void RegisterServer(Type t)
		{
			try
			{
				// Registers under the Folder class, so the handler is loaded for folders only,
				// keyed by this class's CLSID.
				RegistryKey root = Registry.ClassesRoot.CreateSubKey(ContextMenuExt.contextKey);
				root.CreateSubKey(ContextMenuExt.clsid);
				root.Close();
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in RegisterServer: " + e);
			}
		}

		[ComUnregisterFunction]
		static private void UnregisterServer(Type t)
		{
			try
			{
				RegistryKey root = Registry.ClassesRoot.CreateSubKey(ContextMenuExt.contextKey);
				root.DeleteSubKey(ContextMenuExt.clsid);
				root.Close();
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in UnregisterServer: " + e);
			}
		}

		private void LaunchClient(string args)
		{
			// The install directory is read from the machine-wide client key, and the command
			// arguments are passed through unchanged.
			string exe = null;

			RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\Renbelix\\Renbelix Client");
			exe = Path.Combine((string)regKey.GetValue("InstallDir"), "Renbelix.Client.exe");

			try
			{
				Process.Start(exe, args);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show("Can't launch client: " + e, "Error");
			}
		}
	}
}
