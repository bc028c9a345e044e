/*
 * Draws a two-colored pie showing a percentage: the used share is a wedge centered on the
 * right-hand horizontal axis, and the rest is the free wedge, both outlined in the line color.
 * Setting Used or any of the three colors stores the value and invalidates the control, so the
 * next OnPaint redraws with it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Renbelix.Controls
{
    public class Pie : Panel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private int usedPercent = 25;
        private Color _lineColor = Color.Black;
        private Color _usedColor = Color.Blue;
        private Color _freeColor = Color.Magenta;

        public Pie()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // called each time the control needs to be redrawn

            // need to convert our percentage to a number fo degress in the arc
            float usedAngle = (float)(usedPercent * 1.8);

            Rectangle rc = ClientRectangle;
			// Shrinks the rectangle by one pixel on each side so the outline drawn below stays
			// inside the client area.
			rc.Inflate(-1, -1);

			Brush usedBrush = new SolidBrush(_usedColor);
			Brush freeBrush = new SolidBrush(_freeColor);

            // Angles run clockwise from the positive x-axis, so the used wedge spans from
            // -usedAngle to +usedAngle. At 25 percent, usedAngle is 45, giving a 90-degree used
            // wedge; the free wedge then starts at 45 and sweeps the remaining 270.
            e.Graphics.FillPie(usedBrush, rc, -usedAngle, 2*usedAngle);
            e.Graphics.FillPie(freeBrush, rc, usedAngle, (float)(360 - 2*usedAngle));

			Pen pen = new Pen(_lineColor);

			e.Graphics.DrawPie(pen, rc, -usedAngle, 2*usedAngle);
            e.Graphics.DrawPie(pen, rc, usedAngle, (float)(360 - 2*usedAngle));

			pen.Dispose();
			freeBrush.Dispose();
			usedBrush.Dispose();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
			BackColor = Color.Transparent;
		}
		#endregion

		public int Used
		{
			get	
			{
				return usedPercent;
			}
			set 
			{
				// Out-of-range values are clamped rather than rejected, so 150 stores 100 and -5
				// stores 0.
				if (value > 100)
				{
					usedPercent = 100;
				}
				else if (value < 0)
				{
					usedPercent = 0;
				}
				else
				{
					usedPercent = value;
				}
				Invalidate();
			}
		}

		public Color LineColor
		{
			get	
			{
				return _lineColor;
			}
			set 
			{
				_lineColor = value;
				Invalidate();
			}
		}

		public Color UsedColor
		{
			get	
			{
				return _usedColor;
			}
			set 
			{
				_usedColor = value;
				Invalidate();
			}
		}

		public Color FreeColor
		{
			get	
			{
				return _freeColor;
			}
			set 
			{
				_freeColor = value;
				Invalidate();
			}
		}
    }
}
