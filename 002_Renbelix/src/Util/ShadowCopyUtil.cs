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
