/*
 * Presents a fixed-size warning dialog whose text, images, layout and sizes all load from its
 * resource file by control name. Run Anyway only closes it, while More Info opens a help topic and
 * leaves it open.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using Renbelix.Res;
#endregion

namespace Renbelix.Client.Forms
{
	public class DotNetVersionWarningDlg: BaseForm
	{
		private System.Windows.Forms.Button runAnywayButton;
		private System.Windows.Forms.Label warningLbl;
		private System.Windows.Forms.Button moreInfoBtn;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.IContainer components = null;

		public DotNetVersionWarningDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Closing is the only action here; since this button is also the form's AcceptButton,
		/// pressing Enter ends the dialog the same way.
		/// </summary>
		private void runAnywayButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void moreInfoBtn_Click(object sender, System.EventArgs e)
		{
			Resources.LaunchHelp("dotnet11sp1undetected");
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DotNetVersionWarningDlg));
			this.runAnywayButton = new System.Windows.Forms.Button();
			this.warningLbl = new System.Windows.Forms.Label();
			this.moreInfoBtn = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// runAnywayButton
			// 
			((System.Windows.Forms.Control)(this.runAnywayButton)).AccessibleDescription = resources.GetString("runAnywayButton.AccessibleDescription");
			((System.Windows.Forms.Control)(this.runAnywayButton)).AccessibleName = resources.GetString("runAnywayButton.AccessibleName");
			((System.Windows.Forms.Control)(this.runAnywayButton)).Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("runAnywayButton.Anchor")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).BackColor = System.Drawing.Color.Transparent;
			((System.Windows.Forms.Control)(this.runAnywayButton)).BackgroundImage = ((System.Drawing.Image)(resources.GetObject("runAnywayButton.BackgroundImage")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("runAnywayButton.Dock")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Enabled = ((bool)(resources.GetObject("runAnywayButton.Enabled")));
			((System.Windows.Forms.ButtonBase)(this.runAnywayButton)).FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("runAnywayButton.FlatStyle")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Font = ((System.Drawing.Font)(resources.GetObject("runAnywayButton.Font")));
			((System.Windows.Forms.ButtonBase)(this.runAnywayButton)).Image = ((System.Drawing.Image)(resources.GetObject("runAnywayButton.Image")));
			((System.Windows.Forms.ButtonBase)(this.runAnywayButton)).ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("runAnywayButton.ImageAlign")));
			((System.Windows.Forms.ButtonBase)(this.runAnywayButton)).ImageIndex = ((int)(resources.GetObject("runAnywayButton.ImageIndex")));
			((System.Windows.Forms.ButtonBase)(this.runAnywayButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("runAnywayButton.ImeMode")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Location = ((System.Drawing.Point)(resources.GetObject("runAnywayButton.Location")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Name = "runAnywayButton";
			((System.Windows.Forms.Control)(this.runAnywayButton)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("runAnywayButton.RightToLeft")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Size = ((System.Drawing.Size)(resources.GetObject("runAnywayButton.Size")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).TabIndex = ((int)(resources.GetObject("runAnywayButton.TabIndex")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Text = resources.GetString("runAnywayButton.Text");
			((System.Windows.Forms.ButtonBase)(this.runAnywayButton)).TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("runAnywayButton.TextAlign")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Visible = ((bool)(resources.GetObject("runAnywayButton.Visible")));
			((System.Windows.Forms.Control)(this.runAnywayButton)).Click += new System.EventHandler(this.runAnywayButton_Click);
			// 
			// warningLbl
			// 
			((System.Windows.Forms.Control)(this.warningLbl)).AccessibleDescription = resources.GetString("warningLbl.AccessibleDescription");
			((System.Windows.Forms.Control)(this.warningLbl)).AccessibleName = resources.GetString("warningLbl.AccessibleName");
			((System.Windows.Forms.Control)(this.warningLbl)).Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("warningLbl.Anchor")));
			((System.Windows.Forms.Label)(this.warningLbl)).AutoSize = ((bool)(resources.GetObject("warningLbl.AutoSize")));
			((System.Windows.Forms.Control)(this.warningLbl)).BackColor = System.Drawing.Color.Transparent;
			((System.Windows.Forms.Control)(this.warningLbl)).Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("warningLbl.Dock")));
			((System.Windows.Forms.Control)(this.warningLbl)).Enabled = ((bool)(resources.GetObject("warningLbl.Enabled")));
			((System.Windows.Forms.Control)(this.warningLbl)).Font = ((System.Drawing.Font)(resources.GetObject("warningLbl.Font")));
			((System.Windows.Forms.Label)(this.warningLbl)).Image = ((System.Drawing.Image)(resources.GetObject("warningLbl.Image")));
			((System.Windows.Forms.Label)(this.warningLbl)).ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("warningLbl.ImageAlign")));
			((System.Windows.Forms.Label)(this.warningLbl)).ImageIndex = ((int)(resources.GetObject("warningLbl.ImageIndex")));
			((System.Windows.Forms.Label)(this.warningLbl)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("warningLbl.ImeMode")));
			((System.Windows.Forms.Control)(this.warningLbl)).Location = ((System.Drawing.Point)(resources.GetObject("warningLbl.Location")));
			((System.Windows.Forms.Control)(this.warningLbl)).Name = "warningLbl";
			((System.Windows.Forms.Control)(this.warningLbl)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("warningLbl.RightToLeft")));
			((System.Windows.Forms.Control)(this.warningLbl)).Size = ((System.Drawing.Size)(resources.GetObject("warningLbl.Size")));
			((System.Windows.Forms.Control)(this.warningLbl)).TabIndex = ((int)(resources.GetObject("warningLbl.TabIndex")));
			((System.Windows.Forms.Control)(this.warningLbl)).Text = resources.GetString("warningLbl.Text");
			((System.Windows.Forms.Label)(this.warningLbl)).TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("warningLbl.TextAlign")));
			((System.Windows.Forms.Control)(this.warningLbl)).Visible = ((bool)(resources.GetObject("warningLbl.Visible")));
			// 
			// moreInfoBtn
			// 
			((System.Windows.Forms.Control)(this.moreInfoBtn)).AccessibleDescription = resources.GetString("moreInfoBtn.AccessibleDescription");
			((System.Windows.Forms.Control)(this.moreInfoBtn)).AccessibleName = resources.GetString("moreInfoBtn.AccessibleName");
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("moreInfoBtn.Anchor")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).BackgroundImage = ((System.Drawing.Image)(resources.GetObject("moreInfoBtn.BackgroundImage")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("moreInfoBtn.Dock")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Enabled = ((bool)(resources.GetObject("moreInfoBtn.Enabled")));
			((System.Windows.Forms.ButtonBase)(this.moreInfoBtn)).FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("moreInfoBtn.FlatStyle")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Font = ((System.Drawing.Font)(resources.GetObject("moreInfoBtn.Font")));
			((System.Windows.Forms.ButtonBase)(this.moreInfoBtn)).Image = ((System.Drawing.Image)(resources.GetObject("moreInfoBtn.Image")));
			((System.Windows.Forms.ButtonBase)(this.moreInfoBtn)).ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("moreInfoBtn.ImageAlign")));
			((System.Windows.Forms.ButtonBase)(this.moreInfoBtn)).ImageIndex = ((int)(resources.GetObject("moreInfoBtn.ImageIndex")));
			((System.Windows.Forms.ButtonBase)(this.moreInfoBtn)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("moreInfoBtn.ImeMode")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Location = ((System.Drawing.Point)(resources.GetObject("moreInfoBtn.Location")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Name = "moreInfoBtn";
			((System.Windows.Forms.Control)(this.moreInfoBtn)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("moreInfoBtn.RightToLeft")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Size = ((System.Drawing.Size)(resources.GetObject("moreInfoBtn.Size")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).TabIndex = ((int)(resources.GetObject("moreInfoBtn.TabIndex")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Text = resources.GetString("moreInfoBtn.Text");
			((System.Windows.Forms.ButtonBase)(this.moreInfoBtn)).TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("moreInfoBtn.TextAlign")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Visible = ((bool)(resources.GetObject("moreInfoBtn.Visible")));
			((System.Windows.Forms.Control)(this.moreInfoBtn)).Click += new System.EventHandler(this.moreInfoBtn_Click);
			// 
			// pictureBox1
			// 
			((System.Windows.Forms.Control)(this.pictureBox1)).AccessibleDescription = resources.GetString("pictureBox1.AccessibleDescription");
			((System.Windows.Forms.Control)(this.pictureBox1)).AccessibleName = resources.GetString("pictureBox1.AccessibleName");
			((System.Windows.Forms.Control)(this.pictureBox1)).Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBox1.Anchor")));
			((System.Windows.Forms.Control)(this.pictureBox1)).BackColor = System.Drawing.Color.Transparent;
			((System.Windows.Forms.Control)(this.pictureBox1)).BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
			((System.Windows.Forms.Control)(this.pictureBox1)).Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBox1.Dock")));
			((System.Windows.Forms.Control)(this.pictureBox1)).Enabled = ((bool)(resources.GetObject("pictureBox1.Enabled")));
			((System.Windows.Forms.Control)(this.pictureBox1)).Font = ((System.Drawing.Font)(resources.GetObject("pictureBox1.Font")));
			((System.Windows.Forms.PictureBox)(this.pictureBox1)).Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			((System.Windows.Forms.PictureBox)(this.pictureBox1)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBox1.ImeMode")));
			((System.Windows.Forms.Control)(this.pictureBox1)).Location = ((System.Drawing.Point)(resources.GetObject("pictureBox1.Location")));
			((System.Windows.Forms.Control)(this.pictureBox1)).Name = "pictureBox1";
			((System.Windows.Forms.Control)(this.pictureBox1)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBox1.RightToLeft")));
			((System.Windows.Forms.Control)(this.pictureBox1)).Size = ((System.Drawing.Size)(resources.GetObject("pictureBox1.Size")));
			((System.Windows.Forms.PictureBox)(this.pictureBox1)).SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBox1.SizeMode")));
			((System.Windows.Forms.Control)(this.pictureBox1)).TabIndex = ((int)(resources.GetObject("pictureBox1.TabIndex")));
			((System.Windows.Forms.PictureBox)(this.pictureBox1)).TabStop = false;
			((System.Windows.Forms.Control)(this.pictureBox1)).Text = resources.GetString("pictureBox1.Text");
			((System.Windows.Forms.Control)(this.pictureBox1)).Visible = ((bool)(resources.GetObject("pictureBox1.Visible")));
			// 
			// DotNetVersionWarningDlg
			// 
			this.AcceptButton = this.runAnywayButton;
			((System.Windows.Forms.Control)(this)).AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			((System.Windows.Forms.Control)(this)).AccessibleName = resources.GetString("$this.AccessibleName");
			((System.Windows.Forms.Form)(this)).AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			((System.Windows.Forms.Form)(this)).AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			((System.Windows.Forms.Form)(this)).AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			((System.Windows.Forms.Form)(this)).ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			((System.Windows.Forms.Form)(this)).Controls.Add(this.pictureBox1);
			((System.Windows.Forms.Form)(this)).Controls.Add(this.moreInfoBtn);
			((System.Windows.Forms.Form)(this)).Controls.Add(this.warningLbl);
			((System.Windows.Forms.Form)(this)).Controls.Add(this.runAnywayButton);
			((System.Windows.Forms.Control)(this)).Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			((System.Windows.Forms.Form)(this)).FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			((System.Windows.Forms.Form)(this)).Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			((System.Windows.Forms.Control)(this)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			((System.Windows.Forms.Form)(this)).Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			((System.Windows.Forms.Form)(this)).MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			((System.Windows.Forms.Form)(this)).MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			((System.Windows.Forms.Control)(this)).Name = "DotNetVersionWarningDlg";
			((System.Windows.Forms.Form)(this)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			((System.Windows.Forms.Form)(this)).StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			((System.Windows.Forms.Control)(this)).Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
