/*
 * Imports GetBitmapBits, which copies up to count bytes of a bitmap's pixels into the buffer at
 * bits.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbelix.Win32
{
	public class Gdi32
	{
		[DllImport("gdi32.dll", EntryPoint="GetBitmapBits", ExactSpelling=true)]
		public static extern uint GetBitmapBits(IntPtr hBitmap, int count, IntPtr bits);
	}
}
