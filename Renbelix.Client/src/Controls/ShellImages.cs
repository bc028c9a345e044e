/*
 * Caches shell icons and type names under a lowercased extension or tag, so every file of one type
 * shares a single index. Each entry takes two consecutive slots, a normal and a faded image, kept
 * in step across the 48- and 16-pixel image lists, the matching ArrayLists of Images and the
 * type-name list; extMap maps a key to the first slot. Lookups check extMap first and otherwise
 * ask the shell through ReadIcons, which appends the pair and records the index. Construction
 * reads the fallback icon first, so later types the shell answers with that same icon reuse its
 * slot, and then caches the folder icon.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Renbelix.Core;
using Renbelix.Win32;
using Renbelix.Res;

namespace Renbelix.Controls
{
	public class ShellImages : System.ComponentModel.Component
	{
		private ArrayList smallIcons = new ArrayList();
		private ArrayList largeIcons = new ArrayList();
		private ArrayList typeNames = new ArrayList();
		private ImageList large;
		private ImageList small;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Stays -1 until ReadUnknownIcons has run; afterwards it holds the slot that unrecognized
		/// types map to, while unknownIcon holds the shell's icon index used to detect them.
		/// </summary>
		private int unknownIndex = -1;
		private int unknownIcon;
		private Hashtable extMap = new Hashtable();

		public ShellImages(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			large.ColorDepth = Resources.DisplayDepth;
			small.ColorDepth = Resources.DisplayDepth;
			ReadUnknownIcons();
			ForFolder();
		}

		public ShellImages()
		{
			InitializeComponent();
			large.ColorDepth = Resources.DisplayDepth;
			small.ColorDepth = Resources.DisplayDepth;
			ReadUnknownIcons();
			ForFolder();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.large = new ImageList(this.components);
			this.small = new ImageList(this.components);
			// 
			// large
			// 
			large.ImageSize = new Size(48, 48);
			large.TransparentColor = Color.Transparent;
			// 
			// small
			// 
			small.ImageSize = new Size(16, 16);
			small.TransparentColor = Color.Transparent;
		}

		public ImageList SmallIcons
		{
			get
			{
				return small;
			}
		}

		public ImageList LargeIcons
		{
			get
			{
				return large;
			}
		}

		/// <summary>
		/// Adds a caller-supplied icon pair under tag; a tag already present in extMap is left
		/// untouched. The stored index is Count - 2, the normal slot, because the faded copy was
		/// just added after it.
		/// </summary>
		public void AddSpecial(string tag, Image largeIcon, Image smallIcon, string typeName)
		{
			lock (this)
			{
				if (extMap[tag] == null)
				{
					Image x = FadeImage(largeIcon);
					large.Images.Add(largeIcon);
					large.Images.Add(x);
					largeIcons.Add(largeIcon);
					largeIcons.Add(x);

					Image y = FadeImage(smallIcon);
					small.Images.Add(smallIcon);
					small.Images.Add(y);
					smallIcons.Add(smallIcon);
					smallIcons.Add(y);

					typeNames.Add(typeName);
					typeNames.Add("Deleted " + typeName);

					extMap[tag] = small.Images.Count - 2;
				}
			}
		}

		public int ForSpecial(string path)
		{
			// On a cache miss the path is looked up with the directory attribute, so the shell
			// answers as if it named a folder.
			object result = extMap[path.ToLower()];
			if (result != null)
				return (int) result;

			return ReadIcons(path, FILE_ATTRIBUTE.DIRECTORY);
		}

		public int ForFile(string path)
		{
			string fileExt = Path.GetExtension(path).ToLower();
			// A name without an extension, such as "readme", uses the key ".", so all
			// extensionless files share one entry.
			if (string.Empty == fileExt)
				fileExt = ".";
			object result = extMap[fileExt];
			if (result != null)
				return (int) result;
			
			return ReadIcons(fileExt, FILE_ATTRIBUTE.NORMAL);
		}

		public string GetTypeString(string path)
		{
			string fileExt = Path.GetExtension(path).ToLower();
			object result = extMap[fileExt];
			if (result != null)
				return GetTypeString((int) result);

			return GetTypeString(ReadIcons(fileExt, FILE_ATTRIBUTE.NORMAL));
		}

		public string GetTypeString(int index)
		{
			// typeNames runs parallel to the icon slots, so the even index returned by a lookup
			// gives the plain type name and the next index gives the "Deleted" name.
			return (string)typeNames[index];
		}

		public int ForFolder()
		{
			object result = extMap["folder"];
			if (result != null)
				return (int) result;
			
			return ReadIcons("folder", FILE_ATTRIBUTE.DIRECTORY);
		}

		public Image GetIcon(int index, bool large)
		{
			lock (this)
			{
				if (large)
				{
					// Returns a clone so the caller can dispose or alter the image without
					// touching the cached copy.
					return (Image)((Image)largeIcons[index]).Clone();
				}
				else
				{
					return (Image)((Image)smallIcons[index]).Clone();
				}
			}
		}

		private void ReadUnknownIcons()
		{
			lock (this)
			{
				if (unknownIndex == -1)
				{
					unknownIndex = ReadIcons(".crl", FILE_ATTRIBUTE.NORMAL, ref unknownIcon);
				}
			}
		}

		private int ReadIcons(string tag, FILE_ATTRIBUTE folderOrFile, ref int iIcon)
		{
			lock (this)
			{
				// The new pair starts at the current count; for example, with four images cached,
				// it lands at slots 4 and 5. Both lists must agree, or one index would address
				// different icons.
				int currentIndex = small.Images.Count;
				if (currentIndex != large.Images.Count) 
					throw new ApplicationException("Image lists out-of-sync");

				SHFILEINFO shellFileInfo = new SHFILEINFO();
				// USEFILEATTRIBUTES makes the shell answer from the tag and attribute alone, so
				// the tag need not name an existing file.
				Shell32.SHGetFileInfo(tag, folderOrFile, ref shellFileInfo, 
					(uint)Marshal.SizeOf(typeof(SHFILEINFO)), (SHGFI)(SHGFI.TYPENAME | SHGFI.ICON | SHGFI.SHELLICONSIZE | SHGFI.USEFILEATTRIBUTES));

				// A shell icon matching the fallback's is not stored again; the tag is mapped to
				// the existing fallback slot instead.
				if (shellFileInfo.iIcon == unknownIcon)
				{
					// Unknown
					extMap[tag.ToLower()] = unknownIndex;
					return unknownIndex;
				}
 
				iIcon = (int)shellFileInfo.iIcon;

				typeNames.Add(shellFileInfo.typeName);
				typeNames.Add("Deleted " + shellFileInfo.typeName);

				Image image = null;

				// Add the icon, but under Windows 200 I've seen a situation where this fails because of an empty image list
				try
				{
					image = BitmapFromHIcon(shellFileInfo.hIcon);
				}
				catch (Exception e)
				{
					Engine.SuspiciousException(e);
					// Drops the two type names added above so typeNames stays aligned with the
					// image lists.
					typeNames.RemoveRange(typeNames.Count - 2, 2);
					extMap[tag.ToLower()] = unknownIndex;
					return unknownIndex;
				}

				if (large.Images.Count == 0)
				{
					// While the large list is still empty, its size is reset to the shell's icon
					// size instead of the 48-pixel default.
					large.ImageSize = image.Size;
				}

				large.Images.Add(image);
				largeIcons.Add(image);
				image = FadeImage(image);	// Add also a faded image
				large.Images.Add(image);
				largeIcons.Add(image);

				// A second query fetches the small icon, since BitmapFromHIcon already destroyed
				// the large icon's handle.
				Shell32.SHGetFileInfo(tag, folderOrFile, ref shellFileInfo, 
					(uint)Marshal.SizeOf(typeof(SHFILEINFO)), (SHGFI)(SHGFI.ICON | SHGFI.SMALLICON | SHGFI.USEFILEATTRIBUTES));  

				image = BitmapFromHIcon(shellFileInfo.hIcon);
				small.Images.Add(image);
				smallIcons.Add(image);
				image = FadeImage(image);	// Add also a faded image
				small.Images.Add(image);
				smallIcons.Add(image);

				extMap[tag.ToLower()] = currentIndex;

				return currentIndex;
			}
		}

		private int ReadIcons(string tag, FILE_ATTRIBUTE folderOrFile)
		{
			int dummy = 0;
			return ReadIcons(tag, folderOrFile, ref dummy);
		}

		private Bitmap BitmapFromHIcon(IntPtr hIcon)
		{
			Bitmap bitmap;

			// Under 32bit display we need to get the alpha channel ourselves. First check if we have an alpha channel at all
			// by grabbing the bits of the icon used for the mask, and see if there's any alpha set to something other than zero.
			// In that case we simply assume there's a proper alpha channel in the color icon.
			if (Resources.DisplayDepth == ColorDepth.Depth32Bit)
			{
				Icon icon = Icon	.FromHandle(hIcon);
				ICONINFO iconInfo = new ICONINFO();
				User32.GetIconInfo(hIcon, ref iconInfo);

				bitmap = new Bitmap(icon.Width, icon.Height, PixelFormat.Format32bppArgb);

				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				// Use non-managed version of GetBitmapBits, since .NET Framework 1.0 has challenges with the managed one
				uint dataLength = Gdi32.GetBitmapBits(iconInfo.hColor, bitmapData.Height * bitmapData.Width * 4, bitmapData.Scan0);
				byte[] buffer = new byte[dataLength];
				Marshal.Copy(bitmapData.Scan0, buffer, 0, (int)dataLength);
				bitmap.UnlockBits(bitmapData);

				// See if the image has an alpha channel
				bool hasAlphaChannel = false;
				// Pixels are four bytes in blue, green, red, alpha order, so the scan starts at
				// byte 3 and steps by 4 over the alpha bytes only.
				for (int alpha = 3; alpha < buffer.Length; alpha += 4)
				{
					if (buffer[alpha] != 0)
					{
						hasAlphaChannel = true;
						break;
					}
				}

				// No alpha channel - use standard means to convert to a bitmap. Allocate anew in case we read data above that had
				// an alpha channel but where the alpha wasn't set!
				if (!hasAlphaChannel)
				{
					bitmap = (Bitmap)Bitmap.FromHicon(icon.Handle);
				}
			}
			else
			{
				bitmap = Bitmap.FromHicon(hIcon);
			}

			// The handle is destroyed on both branches, so callers hand over ownership of hIcon
			// and must not use it afterwards.
			User32.DestroyIcon(hIcon);

			return bitmap;
		}

		private Image FadeImage(Image image)
		{
			// The matrix halves alpha and adds 1.0 to red, green and blue, which saturates them to
			// white. Drawn over a clone of the original, each pixel is blended halfway toward
			// white; for example, opaque blue becomes roughly (128, 128, 255).
			float[][] matrixItems =	{
										new float[] {1.0f, 0, 0, 0, 0},
										new float[] {0, 1.0f, 0, 0, 0},
										new float[] {0, 0, 1.0f, 0, 0},
										new float[] {0, 0, 0, 0.5f, 0},
										new float[] {1.0f, 1.0f, 1.0f, 0, 1.0f}
			};
			ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			Image bitmap = ((Image)image.Clone());
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, 
				image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			return bitmap;
		}
	}
}
