/*
 * Shows a fixed-size dialog with the installed and offered versions, and records whether the user
 * chose to upgrade now or be reminded later. The constructor builds the controls from the form's
 * resources, then keeps label1's text as the format that both version setters fill in. Each button
 * handler stores its UpgradeAction in a field before closing the form. Callers read that choice
 * back through UserAction once the dialog has closed.
 */
#region Using Derectives

using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;

using Renbelix;





#endregion

namespace Renbelix.Client.Forms
{
	public class FortyUpgradeDlg : BaseForm
	{
		#region Fields

		private string msgFormat;
		private string curVer = "N/A";
		private string upgVer = "N/A";
		UpgradeAction action;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox iconBox;
		private System.Windows.Forms.Button remindeLaterBtn;
		private Renbelix.Client.Forms.Wizard.Controls.TransparentRichTextBox reminderInfo;
		private System.Windows.Forms.Button upgradeNowBtn;
		private System.ComponentModel.Container components = null;
		#endregion Fields

		#region Constructors

		public FortyUpgradeDlg()
		{
			InitializeComponent();
			
			// The designer text of label1 is kept as a composite format string: {0} is the
			// installed version, {1} the offered one. It must be captured before either version
			// setter runs, or the first setter would overwrite the placeholders.
			this.msgFormat = this.label1.Text;

			// Pressing Enter triggers the upgrade button. InitializeComponent already sets this,
			// so the choice does not depend on designer output.
			this.AcceptButton = this.upgradeNowBtn;

			// The designer text of reminderInfo is used as a resource key, and the looked-up
			// string is loaded as RTF.
			this.reminderInfo.Rtf = Res.Resources.GetString(this.reminderInfo.Text);
		}

		#endregion Constructors

		#region Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && null != components)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Methods

		#region Properties


		public string CurrentVersion
		{
			set
			{
				this.curVer = value;
				// Both setters reformat from msgFormat, so they can be set in any order; the side
				// not yet set shows "N/A".
				this.label1.Text = string.Format(this.msgFormat, this.curVer, this.upgVer);
			}
		}

		public string UpgradeVersion
		{
			set
			{
				this.upgVer = value;
				this.label1.Text = string.Format(this.msgFormat, this.curVer, this.upgVer);
			}
		}

		/// <summary>
		/// Holds the default UpgradeAction value if the dialog is closed without either button.
		/// </summary>
		public UpgradeAction UserAction
		{
			get
			{
				return this.action;
			}
		}

		#endregion Properties

		/// <summary>
		/// Layout, wording and accessibility values are looked up by key in the form's resource
		/// set. A localized resource file can change them without code changes.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FortyUpgradeDlg));
			this.iconBox = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.remindeLaterBtn = new System.Windows.Forms.Button();
			this.upgradeNowBtn = new System.Windows.Forms.Button();
			this.reminderInfo = new Renbelix.Client.Forms.Wizard.Controls.TransparentRichTextBox();
			this.SuspendLayout();
			// 
			// iconBox
			// 
			this.iconBox.AccessibleDescription = resources.GetString("iconBox.AccessibleDescription");
			this.iconBox.AccessibleName = resources.GetString("iconBox.AccessibleName");
			this.iconBox.Anchor = (System.Windows.Forms.AnchorStyles)(resources.GetObject("iconBox.Anchor"));
			this.iconBox.BackColor = System.Drawing.Color.Transparent;
			this.iconBox.BackgroundImage = (System.Drawing.Image)(resources.GetObject("iconBox.BackgroundImage"));
			this.iconBox.Dock = (System.Windows.Forms.DockStyle)(resources.GetObject("iconBox.Dock"));
			this.iconBox.Enabled = ((bool)(resources.GetObject("iconBox.Enabled")));
			this.iconBox.Font = (System.Drawing.Font)(resources.GetObject("iconBox.Font"));
			this.iconBox.Image = (System.Drawing.Image)(resources.GetObject("iconBox.Image"));
			this.iconBox.ImeMode = (System.Windows.Forms.ImeMode)(resources.GetObject("iconBox.ImeMode"));
			this.iconBox.Location = (System.Drawing.Point)(resources.GetObject("iconBox.Location"));
			this.iconBox.Name = "iconBox";
			this.iconBox.RightToLeft = (System.Windows.Forms.RightToLeft)(resources.GetObject("iconBox.RightToLeft"));
			this.iconBox.Size = (System.Drawing.Size)(resources.GetObject("iconBox.Size"));
			this.iconBox.SizeMode = (System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("iconBox.SizeMode"));
			this.iconBox.TabIndex = ((int)(resources.GetObject("iconBox.TabIndex")));
			this.iconBox.TabStop = false;
			this.iconBox.Text = resources.GetString("iconBox.Text");
			this.iconBox.Visible = ((bool)(resources.GetObject("iconBox.Visible")));
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor"));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Dock = (System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock"));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = (System.Drawing.Font)(resources.GetObject("label1.Font"));
			this.label1.Image = (System.Drawing.Image)(resources.GetObject("label1.Image"));
			this.label1.ImageAlign = (System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign"));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = (System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode"));
			this.label1.Location = (System.Drawing.Point)(resources.GetObject("label1.Location"));
			this.label1.Name = "label1";
			this.label1.RightToLeft = (System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft"));
			this.label1.Size = (System.Drawing.Size)(resources.GetObject("label1.Size"));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = (System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign"));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// remindeLaterBtn
			// 
			this.remindeLaterBtn.AccessibleDescription = resources.GetString("remindeLaterBtn.AccessibleDescription");
			this.remindeLaterBtn.AccessibleName = resources.GetString("remindeLaterBtn.AccessibleName");
			this.remindeLaterBtn.Anchor = (System.Windows.Forms.AnchorStyles)(resources.GetObject("remindeLaterBtn.Anchor"));
			this.remindeLaterBtn.BackgroundImage = (System.Drawing.Image)(resources.GetObject("remindeLaterBtn.BackgroundImage"));
			this.remindeLaterBtn.Dock = (System.Windows.Forms.DockStyle)(resources.GetObject("remindeLaterBtn.Dock"));
			this.remindeLaterBtn.Enabled = ((bool)(resources.GetObject("remindeLaterBtn.Enabled")));
			this.remindeLaterBtn.FlatStyle = (System.Windows.Forms.FlatStyle)(resources.GetObject("remindeLaterBtn.FlatStyle"));
			this.remindeLaterBtn.Font = (System.Drawing.Font)(resources.GetObject("remindeLaterBtn.Font"));
			this.remindeLaterBtn.Image = (System.Drawing.Image)(resources.GetObject("remindeLaterBtn.Image"));
			this.remindeLaterBtn.ImageAlign = (System.Drawing.ContentAlignment)(resources.GetObject("remindeLaterBtn.ImageAlign"));
			this.remindeLaterBtn.ImageIndex = ((int)(resources.GetObject("remindeLaterBtn.ImageIndex")));
			this.remindeLaterBtn.ImeMode = (System.Windows.Forms.ImeMode)(resources.GetObject("remindeLaterBtn.ImeMode"));
			this.remindeLaterBtn.Location = (System.Drawing.Point)(resources.GetObject("remindeLaterBtn.Location"));
			this.remindeLaterBtn.Name = "remindeLaterBtn";
			this.remindeLaterBtn.RightToLeft = (System.Windows.Forms.RightToLeft)(resources.GetObject("remindeLaterBtn.RightToLeft"));
			this.remindeLaterBtn.Size = (System.Drawing.Size)(resources.GetObject("remindeLaterBtn.Size"));
			this.remindeLaterBtn.TabIndex = ((int)(resources.GetObject("remindeLaterBtn.TabIndex")));
			this.remindeLaterBtn.Text = resources.GetString("remindeLaterBtn.Text");
			this.remindeLaterBtn.TextAlign = (System.Drawing.ContentAlignment)(resources.GetObject("remindeLaterBtn.TextAlign"));
			this.remindeLaterBtn.Visible = ((bool)(resources.GetObject("remindeLaterBtn.Visible")));
			this.remindeLaterBtn.Click += new System.EventHandler(this.remindeLaterBtn_Click);
			// 
			// upgradeNowBtn
			// 
			this.upgradeNowBtn.AccessibleDescription = resources.GetString("upgradeNowBtn.AccessibleDescription");
			this.upgradeNowBtn.AccessibleName = resources.GetString("upgradeNowBtn.AccessibleName");
			this.upgradeNowBtn.Anchor = (System.Windows.Forms.AnchorStyles)(resources.GetObject("upgradeNowBtn.Anchor"));
			this.upgradeNowBtn.BackgroundImage = (System.Drawing.Image)(resources.GetObject("upgradeNowBtn.BackgroundImage"));
			this.upgradeNowBtn.Dock = (System.Windows.Forms.DockStyle)(resources.GetObject("upgradeNowBtn.Dock"));
			this.upgradeNowBtn.Enabled = ((bool)(resources.GetObject("upgradeNowBtn.Enabled")));
			this.upgradeNowBtn.FlatStyle = (System.Windows.Forms.FlatStyle)(resources.GetObject("upgradeNowBtn.FlatStyle"));
			this.upgradeNowBtn.Font = (System.Drawing.Font)(resources.GetObject("upgradeNowBtn.Font"));
			this.upgradeNowBtn.Image = (System.Drawing.Image)(resources.GetObject("upgradeNowBtn.Image"));
			this.upgradeNowBtn.ImageAlign = (System.Drawing.ContentAlignment)(resources.GetObject("upgradeNowBtn.ImageAlign"));
			this.upgradeNowBtn.ImageIndex = ((int)(resources.GetObject("upgradeNowBtn.ImageIndex")));
			this.upgradeNowBtn.ImeMode = (System.Windows.Forms.ImeMode)(resources.GetObject("upgradeNowBtn.ImeMode"));
			this.upgradeNowBtn.Location = (System.Drawing.Point)(resources.GetObject("upgradeNowBtn.Location"));
			this.upgradeNowBtn.Name = "upgradeNowBtn";
			this.upgradeNowBtn.RightToLeft = (System.Windows.Forms.RightToLeft)(resources.GetObject("upgradeNowBtn.RightToLeft"));
			this.upgradeNowBtn.Size = (System.Drawing.Size)(resources.GetObject("upgradeNowBtn.Size"));
			this.upgradeNowBtn.TabIndex = ((int)(resources.GetObject("upgradeNowBtn.TabIndex")));
			this.upgradeNowBtn.Text = resources.GetString("upgradeNowBtn.Text");
			this.upgradeNowBtn.TextAlign = (System.Drawing.ContentAlignment)(resources.GetObject("upgradeNowBtn.TextAlign"));
			this.upgradeNowBtn.Visible = ((bool)(resources.GetObject("upgradeNowBtn.Visible")));
			this.upgradeNowBtn.Click += new System.EventHandler(this.upgradeNowBtn_Click);
			// 
			// reminderInfo
			// 
			this.reminderInfo.AccessibleDescription = resources.GetString("reminderInfo.AccessibleDescription");
			this.reminderInfo.AccessibleName = resources.GetString("reminderInfo.AccessibleName");
			this.reminderInfo.Anchor = (System.Windows.Forms.AnchorStyles)(resources.GetObject("reminderInfo.Anchor"));
			this.reminderInfo.AutoSize = ((bool)(resources.GetObject("reminderInfo.AutoSize")));
			this.reminderInfo.BackgroundImage = (System.Drawing.Image)(resources.GetObject("reminderInfo.BackgroundImage"));
			this.reminderInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.reminderInfo.BulletIndent = ((int)(resources.GetObject("reminderInfo.BulletIndent")));
			this.reminderInfo.DetectUrls = false;
			this.reminderInfo.Dock = (System.Windows.Forms.DockStyle)(resources.GetObject("reminderInfo.Dock"));
			this.reminderInfo.Enabled = ((bool)(resources.GetObject("reminderInfo.Enabled")));
			this.reminderInfo.Font = (System.Drawing.Font)(resources.GetObject("reminderInfo.Font"));
			this.reminderInfo.ImeMode = (System.Windows.Forms.ImeMode)(resources.GetObject("reminderInfo.ImeMode"));
			this.reminderInfo.Location = (System.Drawing.Point)(resources.GetObject("reminderInfo.Location"));
			this.reminderInfo.MaxLength = ((int)(resources.GetObject("reminderInfo.MaxLength")));
			this.reminderInfo.Multiline = ((bool)(resources.GetObject("reminderInfo.Multiline")));
			this.reminderInfo.Name = "reminderInfo";
			this.reminderInfo.ReadOnly = true;
			this.reminderInfo.RightMargin = ((int)(resources.GetObject("reminderInfo.RightMargin")));
			this.reminderInfo.RightToLeft = (System.Windows.Forms.RightToLeft)(resources.GetObject("reminderInfo.RightToLeft"));
			this.reminderInfo.ScrollBars = (System.Windows.Forms.RichTextBoxScrollBars)(resources.GetObject("reminderInfo.ScrollBars"));
			this.reminderInfo.Size = (System.Drawing.Size)(resources.GetObject("reminderInfo.Size"));
			this.reminderInfo.TabIndex = ((int)(resources.GetObject("reminderInfo.TabIndex")));
			this.reminderInfo.Text = resources.GetString("reminderInfo.Text");
			this.reminderInfo.Visible = ((bool)(resources.GetObject("reminderInfo.Visible")));
			this.reminderInfo.WordWrap = ((bool)(resources.GetObject("reminderInfo.WordWrap")));
			this.reminderInfo.ZoomFactor = ((float)(resources.GetObject("reminderInfo.ZoomFactor")));
			// 
			// FortyUpgradeDlg
			// 
			this.AcceptButton = this.upgradeNowBtn;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = (System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize"));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = (System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin"));
			this.AutoScrollMinSize = (System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize"));
			this.BackgroundImage = (System.Drawing.Image)(resources.GetObject("$this.BackgroundImage"));
			this.ClientSize = (System.Drawing.Size)(resources.GetObject("$this.ClientSize"));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.reminderInfo,
																				 this.upgradeNowBtn,
																				 this.remindeLaterBtn,
																				 this.label1,
																				 this.iconBox});
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = (System.Drawing.Font)(resources.GetObject("$this.Font"));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
			this.ImeMode = (System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode"));
			this.Location = (System.Drawing.Point)(resources.GetObject("$this.Location"));
			this.MaximumSize = (System.Drawing.Size)(resources.GetObject("$this.MaximumSize"));
			this.MinimumSize = (System.Drawing.Size)(resources.GetObject("$this.MinimumSize"));
			this.Name = "FortyUpgradeDlg";
			this.RightToLeft = (System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft"));
			this.StartPosition = (System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition"));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}

		

		#region Event Handlers

		private void remindeLaterBtn_Click(object sender, System.EventArgs e)
		{
			// The choice is stored before Close so that UserAction already holds it when the
			// caller regains control.
			this.action = UpgradeAction.RemindLater;
			this.Close();
		}

		private void upgradeNowBtn_Click(object sender, System.EventArgs e)
		{
			this.action = UpgradeAction.UpgradeNow;

			this.Close();
		}

		#endregion Event Handlers

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
