/*
 * Shortens file paths with the shell's PathCompactPath so they fit a pixel width, measured with
 * the font of a device context. The window and control variants work out the width and obtain the
 * DC themselves. A last helper drops the final dotted part of a version string.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Renbelix.Core;
using Renbelix.Win32;

namespace Renbelix.Client.Util
{
	/// <summary>
	/// Helpers that shorten file paths to fit a device context, window or control
	/// </summary>
	public class GUIUtil
	{
		public static string	CompactPathToDC(string path, IntPtr hDC, int maxPixelWidth) {
            
			StringBuilder	sb = new StringBuilder(path);
			// PathCompactPath edits the buffer in place; the result can only be shorter, so the
			// path's own length is enough.
			Shell32.PathCompactPath(hDC, sb, (uint) maxPixelWidth);

			return sb.ToString();
		}

		public static string	CompactPathToWindow(string path, IntPtr hWnd, int maxPixelWidth) {
			// A negative width means use the window's client-area width.
			if ( maxPixelWidth < 0) {
				RECT	rect = new RECT();
				User32.GetClientRect(hWnd, ref rect);
				maxPixelWidth = rect.right-rect.left;
			}
			IntPtr	hDC = User32.GetDC(hWnd);
			try {
				// If no DC is obtained, the path is returned unchanged.
				if ( hDC != IntPtr.Zero ) {
					// The buffer gets at least 512 characters of capacity for the in-place edit.
					StringBuilder	sb = new StringBuilder(Math.Max(512, path.Length));
					sb.Append(path);
					Shell32.PathCompactPath(hDC, sb, (uint) maxPixelWidth);
					User32.ReleaseDC(hWnd, hDC);
					hDC = IntPtr.Zero;
					path = sb.ToString();
				}
			} catch {
				// The DC is released on failure too, then the exception is rethrown.
				if (hDC != IntPtr.Zero) {
					User32.ReleaseDC(hWnd, hDC);
				}
				throw;
			}
			return path;
		}

		public static string	CompactPathToControl(string path, Control control, int maxPixelWidth) {
			// Reading Control.Handle creates the handle if the control does not have one yet.
			return CompactPathToWindow(path, control.Handle, maxPixelWidth);
		}

		public static string	EricsFriendlyVersionString(string dottedVerString) {
			return dottedVerString.Substring(0, dottedVerString.LastIndexOf('.'));
		}
	}
}
