/*
 * Declares the Windows QueryPerformanceCounter call, which reads the high-resolution performance
 * counter.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbelix.Win32
{
	public class Kernel32
	{
		/// <summary>
		/// The count is written into the ref argument; false means failure.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="QueryPerformanceCounter", ExactSpelling=true)]
		public static extern bool QueryPerformanceCounter(ref long count);
	}
}
