using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace Renbelix.Util
{
	/// <summary>
	/// The Volume Shadow Copy Service (VSS) through the program's native shadow copy library: a
	/// snapshot is set up for the volumes added, after which files that other programs hold can
	/// be read for backup.
	/// </summary>
	public class ShadowCopyUtil
	{
		[DllImport("Renbelix.ShadowCopy.dll", CharSet = CharSet.Unicode, EntryPoint = "InitShadow")]
		public static extern void InitShadow();

		[DllImport("Renbelix.ShadowCopy.dll", CharSet = CharSet.Unicode, EntryPoint = "AddVolumeToShadow")]
		public static extern void AddVolumeToShadow(string volume);

		[DllImport("Renbelix.ShadowCopy.dll", CharSet = CharSet.Unicode, EntryPoint = "PrepareForFileOps")]
		public static extern void PrepareForFileOps();

		[DllImport("Renbelix.ShadowCopy.dll", CharSet = CharSet.Unicode, EntryPoint = "ReleaseShadow")]
		public static extern void ReleaseShadow();

		/// <summary>
		/// Whether this machine has the shadow copy service.
		/// </summary>
		public static bool IsShadowCopyServiceAvailable
		{
			get
			{
				try
				{
					using (ServiceController service = new ServiceController("VSS"))
						return service.Status != 0;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Whether the native shadow copy library is installed beside the program.
		/// </summary>
		public static bool IsShadowCopyFeatureEnabled
		{
			get { return System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Renbelix.ShadowCopy.dll")); }
		}

		/// <summary>
		/// Restarts the shadow copy service and its provider, which clears a stuck snapshot.
		/// </summary>
		public static void RestartServices()
		{
			foreach (string name in new string[] { "VSS", "swprv" })
			{
				using (ServiceController service = new ServiceController(name))
				{
					if (service.Status != ServiceControllerStatus.Stopped)
					{
						service.Stop();
						service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
					}
					service.Start();
					service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
				}
			}
		}
	}
}
