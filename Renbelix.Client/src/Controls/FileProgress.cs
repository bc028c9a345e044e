/*
 * Draws a transparent, horizontal progress bar for one file. A 32 px left strip holds the file's
 * shell icon, and the remaining width is split into a used part and a free part at a boundary set
 * by Progress, with the file name drawn over both. Setting Filename loads the icon and shows the
 * panel; setting it to null hides the panel and drops the icon. Progress clamps to 0–100 and, when
 * the bar grows, repaints only the newly filled strip.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Renbelix.Res;

#endregion

namespace Renbelix.Controls
{
	public class FileProgress : System.Windows.Forms.Panel
	{
		#region Designer generated code
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
            this.BackColor = Color.Transparent;
		}
		#endregion

        /// <summary>
        /// Icon for the current file, drawn in the left strip; null after Filename is set to null.
        /// </summary>
        Image image;

        string file = string.Empty;
        int usedPercent = 0;
        /// <summary>
        /// Width of the icon strip; the bar and the file name both start at this x.
        /// </summary>
        readonly int imageWidth = 32;
        Color _usedColor = Color.Blue;
        Color _freeColor = Color.Magenta;

		public FileProgress()
		{
			InitializeComponent();

            // Hidden until Filename gets a non-null value.
            Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null)
					components.Dispose();
			}

			base.Dispose( disposing );
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint (e);

            Rectangle clientRect = ClientRectangle;
            // Multiplies before dividing so integer math keeps precision: width 232 at 50% gives
            // 32 + 200*50/100 = 132.
            int boundingPoint = imageWidth + (clientRect.Width - imageWidth) * usedPercent / 100;

            Brush freeBrush = new SolidBrush (FreeColor);
            Brush usedBrush = new SolidBrush (UsedColor);

            // Draw only the bar that is exposed in the PaintEventArgs clip rectangle
            Rectangle usedArea = Rectangle.Intersect (e.ClipRectangle, new Rectangle (imageWidth, 0, 
                boundingPoint - imageWidth, clientRect.Height));
            // Each area is intersected with the clip rectangle so only the exposed part is filled;
            // an empty intersection is skipped.
            if (usedArea.Width > 0)
                e.Graphics.FillRectangle (usedBrush, usedArea);

            Rectangle freeArea = Rectangle.Intersect (e.ClipRectangle, new Rectangle (boundingPoint, 0,
                clientRect.Width - boundingPoint, clientRect.Height));
            if (freeArea.Width > 0)
                e.Graphics.FillRectangle (freeBrush, freeArea);
 
            StringFormat sf = new StringFormat ();
            sf.Trimming = StringTrimming.EllipsisWord;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = e.Graphics.MeasureString (file, Font);

            RectangleF textRect = new RectangleF (imageWidth, (float)(Height / 2d - textSize.Height / 2d), 
                Width - imageWidth, textSize.Height);
            e.Graphics.DrawString (file, Font, 
                new SolidBrush (ForeColor), textRect, sf);

            // The icon is redrawn only when the clip touches the icon strip, at x 8 and vertically
            // placed from Height/2.
            if (e.ClipRectangle.IntersectsWith(new Rectangle(0, 0, imageWidth - 1, Height)) && image != null)
                e.Graphics.DrawImageUnscaled (image, 8, Height / 2 - 8);

            freeBrush.Dispose ();
            usedBrush.Dispose ();

            e.Dispose ();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged (e);

            Invalidate ();
        }

        #region PROPERTIES

        /// <summary>
        /// Absolute pathname of the file we're interested in displaying information about.
        /// </summary>
        public string Filename
        {
            get { return file; }
            set
            {
                // Repeating the current name does nothing; since file starts empty, setting an
                // empty string leaves the panel hidden.
                if (file != value)
                {
                    file = value;

                    if (file == null)
                    {
                        this.Visible = false;
                        image = null;
                    }
                    else
                    {
                        // Resources.ShellImages.ForFile picks an index for the path, which GetIcon
                        // turns into the image.
                        image = Resources.ShellImages.GetIcon (Resources.ShellImages.ForFile (file), false);
                        this.Visible = true;
                    }
                    Invalidate ();
                }
            }
        }

        /// <summary>
        /// The number showing how progressed the transfer is.
        /// </summary>
        public int Progress
        {
            get { return usedPercent; }
            set 
            { 
                int oldPercent = usedPercent;

                // Out-of-range values are clamped: 150 becomes 100, -5 becomes 0.
                if (value > 100)
                    usedPercent = 100;
                else if (value < 0)
                    usedPercent = 0;
                else
                    usedPercent = value;

                Rectangle clientRect = ClientRectangle;
                int boundingPoint = imageWidth + (clientRect.Width - imageWidth) * usedPercent / 100;
                int oldBoundingPoint = imageWidth + (clientRect.Width - imageWidth) * oldPercent / 100;

                // A shrinking bar repaints everything. A growing one repaints only from the old
                // boundary to the new: width 232 going from 40% to 50% invalidates x 112, width
                // 20.
                if (boundingPoint < oldBoundingPoint)
                    Invalidate ();
                else  // More effecient
                    Invalidate (new Rectangle (oldBoundingPoint, 0, 
                        boundingPoint - oldBoundingPoint, clientRect.Height));
            }
        }

		public Color UsedColor
		{
			set
			{
				// Colour changes repaint the whole panel; FreeColor does the same.
				_usedColor = value;
				this.Invalidate();
			}
			get
			{
				return _usedColor;
			}
		}

		public Color FreeColor
		{
			set
			{
				_freeColor = value;
				this.Invalidate();
			}
			get
			{
				return _freeColor;
			}
		}

        #endregion
	}
}
