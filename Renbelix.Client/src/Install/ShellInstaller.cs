/*
 * Installer picked up by setup tools through RunInstaller. Install adds six assemblies to the
 * global assembly cache, registers this assembly with COM, then writes a value on the service's
 * registry key. Rollback and Uninstall undo the COM registration and the cache entries, each step
 * in its own try so a failure is logged to the system event log and the next step still runs.
 * Uninstall also deletes the program's data folders.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;
using Renbelix;
using Renbelix.Core;
using Renbelix.Interop;

namespace Renbelix.Install
{
	[RunInstaller(true)]
	public class ShellInstaller : Installer
	{
		public ShellInstaller() : base()
		{

		}

		public Assembly[] GacAssemblies
		{
			get
			{
				// A new array is built on each access; its order is the order in which assemblies
				// are added to and removed from the cache.
				return new Assembly[6] {
										Assembly.GetExecutingAssembly(),
										Assembly.GetAssembly(typeof(Engine)),
										Assembly.GetAssembly(typeof(Renbelix.Protocol.InfoObject)),
										Assembly.GetAssembly(typeof(DevComponents.DotNetBar.BaseItem)),
										Assembly.GetAssembly(typeof(Janus.Windows.Common.JanusTriState)),
										Assembly.GetAssembly(typeof(Janus.Windows.GridEX.GridEX))};
			}
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit (savedState);
		}

		public override void Install(System.Collections.IDictionary stateSaver)
		{
			base.Install (stateSaver);

			// An exception from InstallAssembly or RegisterAssembly propagates out of Install,
			// while RegisterEntry logs its own failures instead.
			InstallAssembly();
			RegisterAssembly();
			RegisterEntry();
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback (savedState);

			try
			{
				UnregisterAssembly();
			}
			catch (Exception e)
			{
				Engine.SystemLogEvent(System.Diagnostics.EventLogEntryType.Error, e.ToString(), 0);
			}

			try
			{
				UninstallAssembly();
			}
			catch (Exception e)
			{
				Engine.SystemLogEvent(System.Diagnostics.EventLogEntryType.Error, e.ToString(), 0);
			}
		}

		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			base.Uninstall (savedState);
			try
			{
				UnregisterAssembly();
			}
			catch (Exception e)
			{
				Engine.SystemLogEvent(System.Diagnostics.EventLogEntryType.Error, e.ToString(), 0);
			}

			try
			{
				UninstallAssembly();
			}
			catch (Exception e)
			{
				Engine.SystemLogEvent(System.Diagnostics.EventLogEntryType.Error, e.ToString(), 0);
			}

			try
			{
				RemoveFiles();
			}
			catch (Exception e)
			{
				Engine.SystemLogEvent(System.Diagnostics.EventLogEntryType.Error, e.ToString(), 0);
			}
		}

		public void RegisterEntry()
		{
			try
			{
				// OpenSubKey returns null for a missing key, which surfaces as an exception that
				// is logged rather than failing the install; only the last key is opened writable.
				RegistryKey systemKey = Registry.LocalMachine.OpenSubKey("SYSTEM");
				RegistryKey currentControlSetKey = systemKey.OpenSubKey("CurrentControlSet");
				RegistryKey serviceKey = currentControlSetKey.OpenSubKey("Services");
				RegistryKey renbelixKey = serviceKey.OpenSubKey("Renbelix.Service", true);
				renbelixKey.SetValue("Type", 272);
			}
			catch (Exception e)
			{
				Engine.SystemLogEvent(System.Diagnostics.EventLogEntryType.Error, e.ToString(), 0);
			}
		}

		public void RemoveFiles()
		{
			string baseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Renbelix");
			// Recursive delete throws if the folder is missing, so when the first folder is absent
			// the second is not attempted; Uninstall logs that exception.
			Directory.Delete(baseDir, true);
			baseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Renbelix");
			Directory.Delete(baseDir, true);
		}

		public void InstallAssembly()
		{
			foreach (Assembly assembly in GacAssemblies)
			{
				int hr = FusionInstall.AddAssemblyToCache(assembly.Location);
				// A nonzero HRESULT stops the loop, leaving the assemblies before it in the cache.
				if (hr != 0)
				{
					throw new ApplicationException(string.Format("Failed to add {0} to GAC.", assembly.Location));
				}
			}
		}

		public void UninstallAssembly()
		{
			foreach (Assembly assembly in GacAssemblies)
			{
				// Removal uses the assembly's full display name, whereas adding used its file
				// path.
				int hr = FusionInstall.RemoveAssemblyFromCache(assembly.FullName);
				if (hr != 0)
				{
					throw new ApplicationException(string.Format("Failed to remove {0} from GAC.", assembly.Location));
				}
			}
		}

		public void RegisterAssembly()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			RegistrationServices rs = new RegistrationServices();
			// Registers the executing assembly's COM types; a false result is turned into an
			// exception.
			if (!rs.RegisterAssembly(assembly, AssemblyRegistrationFlags.None))
			{
				throw new ApplicationException(string.Format("Failed to register {0} with COM.", assembly.Location));
			}
		}

		public void UnregisterAssembly()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			RegistrationServices rs = new RegistrationServices();
			if (!rs.UnregisterAssembly(assembly))
			{
				throw new ApplicationException(string.Format("Failed to unregister {0} from COM.", assembly.Location));
			}
		}
	}
}
