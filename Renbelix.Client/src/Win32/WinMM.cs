using System;
using System.Runtime.InteropServices;

namespace Renbelix.Win32
{
	public class WinMM
	{
		private const uint SND_ASYNC     = 0x00000001;
		private const uint SND_NODEFAULT = 0x00000002;
		private const uint SND_ALIAS     = 0x00010000;

		[DllImport("winmm.dll", EntryPoint="PlaySound", CharSet=CharSet.Auto)]
		private static extern bool PlaySound(string sound, IntPtr hModule, uint flags);

		/// <summary>
		/// Plays the sound the user chose for a named sound event, without waiting; an event with
		/// no sound stays silent.
		/// </summary>
		public static void PlaySoundEvent(string name)
		{
			PlaySound(name, IntPtr.Zero, SND_ALIAS | SND_ASYNC | SND_NODEFAULT);
		}
	}
}
