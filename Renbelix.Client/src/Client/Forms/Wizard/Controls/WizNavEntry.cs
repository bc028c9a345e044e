using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Renbelix.Client.Forms.Wizard.Controls 
{
	/// <summary>
	/// Summary description for WizNavEntry.
	/// </summary>
	public class WizNavEntry : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.PictureBox checkboxPic;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.Panel panel;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The three child controls are created with positions and added to Controls.
		/// </summary>
		public WizNavEntry()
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
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{	
			this.checkboxPic = new System.Windows.Forms.PictureBox();
			this.label = new System.Windows.Forms.Label();
			this.panel = new System.Windows.Forms.Panel();
			// 
			// checkboxPic
			// 
			this.checkboxPic.Location = new System.Drawing.Point(17, 17);
			this.checkboxPic.Name = "checkboxPic";
			this.checkboxPic.TabIndex = 0;
			this.checkboxPic.TabStop = false;
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(129, 17);
			this.label.Name = "label";
			this.label.TabIndex = 0;
			this.label.Text = "label1";
			// 
			// panel
			// 
			this.panel.Location = new System.Drawing.Point(204, 17);
			this.panel.Name = "panel";
			this.panel.TabIndex = 0;
			// 
			// WizNavEntry
			// 
			this.Controls.Add(this.checkboxPic);
			this.Controls.Add(this.label);
			this.Controls.Add(this.panel);
			this.Size = new System.Drawing.Size(136, 32);
		}
		#endregion
	}
}
