using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Renbelix.Client.Forms.Wizard.Controls 
{
	/// <summary>
	/// Summary description for TransparentTextBox.
	/// </summary>
	public class TransparentTextBox : Panel
	{
		/// <summary>
		/// Made once from the ForeColor at construction time, so later ForeColor changes do not
		/// affect the text color.
		/// </summary>
		protected System.Drawing.SolidBrush   brush;


		private System.ComponentModel.Container components = null;

		public TransparentTextBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The brush is owned by this panel and released here along with the designer
				// components.
				if (brush != null) brush.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			brush = new SolidBrush(this.ForeColor);
		}
		#endregion

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			base.OnPaintBackground (pe);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle r = base.ClientRectangle;

			// Give a little padding to make the text line up at the x,y coordinate
			r.Inflate(-1,-1);
			base.OnPaint (pe);

			// The base panel is painted first so the string is drawn on top of it.
			pe.Graphics.DrawString("This is a test", this.Font, brush, r);
		}
	}
}
