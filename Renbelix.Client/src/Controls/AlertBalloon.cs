/*
 * Alert balloon window built on the DotNetBar Balloon, with an icon, a read-only text box and a
 * suppress check box. Its layout comes from the designer resources. The constructor then replaces
 * the gradient colours with the shared Renbelix resources and places the window in the
 * bottom-right corner of the primary screen's working area. A user click on the check box raises
 * BalloonEvent with the new suppress state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Renbelix.Client.Forms.Wizard.Controls;

using System.Drawing.Drawing2D;

namespace Renbelix.Controls
{
	/// <summary>
	/// Alert balloon with an icon, a text and a suppress check box.
	/// </summary>
	public class AlertBalloon : Balloon
	{
		public class BalloonEventArgs:System.EventArgs
		{
			public readonly BalloonEventType eventType;

            public BalloonEventArgs(BalloonEventType eventType)
            {
                this.eventType = eventType;
            }
		}

		public delegate void BalloonEventHandler(AlertBalloon sender, BalloonEventArgs e);

		/// <summary>
		/// Occurs when the user responds to the balloon.
		/// </summary>
		public event BalloonEventHandler BalloonEvent;

		public enum BalloonEventType {SuppressChecked, SuppressUnchecked}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.PictureBox IconImage;
		public Renbelix.Client.Forms.Wizard.Controls.TransparentRichTextBox TextLabel;
		private System.Windows.Forms.CheckBox suppressCheckBox;

		public AlertBalloon()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These run after InitializeComponent, so they override the designer colours that the
			// gradient painter uses.
			this.BackColor  = Renbelix.Res.Resources.BackgroundStartColor;
			BackColor2 = Renbelix.Res.Resources.BackgroundEndColor;

			ForeColor = Color.Black;

			Rectangle r = Screen.PrimaryScreen.WorkingArea;
			// Width and Height already come from the designer ClientSize, so the window's
			// bottom-right corner lines up with the working area's corner.
			Location = new Point(r.Right - Width, r.Bottom - Height);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}




		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlertBalloon));
			this.suppressCheckBox = new System.Windows.Forms.CheckBox();
			this.IconImage = new System.Windows.Forms.PictureBox();
			this.TextLabel = new Renbelix.Client.Forms.Wizard.Controls.TransparentRichTextBox();
			this.SuspendLayout();
			// 
			// suppressCheckBox
			// 
			this.suppressCheckBox.AccessibleDescription = resources.GetString("suppressCheckBox.AccessibleDescription");
			this.suppressCheckBox.AccessibleName = resources.GetString("suppressCheckBox.AccessibleName");
			this.suppressCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("suppressCheckBox.Anchor")));
			this.suppressCheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("suppressCheckBox.Appearance")));
			this.suppressCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.suppressCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("suppressCheckBox.BackgroundImage")));
			this.suppressCheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("suppressCheckBox.CheckAlign")));
			this.suppressCheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("suppressCheckBox.Dock")));
			this.suppressCheckBox.Enabled = ((bool)(resources.GetObject("suppressCheckBox.Enabled")));
			this.suppressCheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("suppressCheckBox.FlatStyle")));
			this.suppressCheckBox.Font = ((System.Drawing.Font)(resources.GetObject("suppressCheckBox.Font")));
			this.suppressCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("suppressCheckBox.Image")));
			this.suppressCheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("suppressCheckBox.ImageAlign")));
			this.suppressCheckBox.ImageIndex = ((int)(resources.GetObject("suppressCheckBox.ImageIndex")));
			this.suppressCheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("suppressCheckBox.ImeMode")));
			this.suppressCheckBox.Location = ((System.Drawing.Point)(resources.GetObject("suppressCheckBox.Location")));
			this.suppressCheckBox.Name = "suppressCheckBox";
			this.suppressCheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("suppressCheckBox.RightToLeft")));
			this.suppressCheckBox.Size = ((System.Drawing.Size)(resources.GetObject("suppressCheckBox.Size")));
			this.suppressCheckBox.TabIndex = ((int)(resources.GetObject("suppressCheckBox.TabIndex")));
			this.suppressCheckBox.Text = resources.GetString("suppressCheckBox.Text");
			this.suppressCheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("suppressCheckBox.TextAlign")));
			this.suppressCheckBox.Visible = ((bool)(resources.GetObject("suppressCheckBox.Visible")));
			this.suppressCheckBox.Click += new System.EventHandler(this.on_suppressCheckBox_Click);
			// 
			// IconImage
			// 
			this.IconImage.AccessibleDescription = resources.GetString("IconImage.AccessibleDescription");
			this.IconImage.AccessibleName = resources.GetString("IconImage.AccessibleName");
			this.IconImage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("IconImage.Anchor")));
			this.IconImage.BackColor = System.Drawing.Color.Transparent;
			this.IconImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("IconImage.BackgroundImage")));
			this.IconImage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("IconImage.Dock")));
			this.IconImage.Enabled = ((bool)(resources.GetObject("IconImage.Enabled")));
			this.IconImage.Font = ((System.Drawing.Font)(resources.GetObject("IconImage.Font")));
			this.IconImage.Image = ((System.Drawing.Image)(resources.GetObject("IconImage.Image")));
			this.IconImage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("IconImage.ImeMode")));
			this.IconImage.Location = ((System.Drawing.Point)(resources.GetObject("IconImage.Location")));
			this.IconImage.Name = "IconImage";
			this.IconImage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("IconImage.RightToLeft")));
			this.IconImage.Size = ((System.Drawing.Size)(resources.GetObject("IconImage.Size")));
			this.IconImage.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("IconImage.SizeMode")));
			this.IconImage.TabIndex = ((int)(resources.GetObject("IconImage.TabIndex")));
			this.IconImage.TabStop = false;
			this.IconImage.Text = resources.GetString("IconImage.Text");
			this.IconImage.Visible = ((bool)(resources.GetObject("IconImage.Visible")));
			// 
			// TextLabel
			// 
			this.TextLabel.AccessibleDescription = resources.GetString("TextLabel.AccessibleDescription");
			this.TextLabel.AccessibleName = resources.GetString("TextLabel.AccessibleName");
			this.TextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("TextLabel.Anchor")));
			this.TextLabel.AutoSize = ((bool)(resources.GetObject("TextLabel.AutoSize")));
			this.TextLabel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TextLabel.BackgroundImage")));
			this.TextLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextLabel.BulletIndent = ((int)(resources.GetObject("TextLabel.BulletIndent")));
			this.TextLabel.DetectUrls = false;
			this.TextLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("TextLabel.Dock")));
			this.TextLabel.Enabled = ((bool)(resources.GetObject("TextLabel.Enabled")));
			this.TextLabel.Font = ((System.Drawing.Font)(resources.GetObject("TextLabel.Font")));
			this.TextLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("TextLabel.ImeMode")));
			this.TextLabel.Location = ((System.Drawing.Point)(resources.GetObject("TextLabel.Location")));
			this.TextLabel.MaxLength = ((int)(resources.GetObject("TextLabel.MaxLength")));
			this.TextLabel.Multiline = ((bool)(resources.GetObject("TextLabel.Multiline")));
			this.TextLabel.Name = "TextLabel";
			this.TextLabel.ReadOnly = true;
			this.TextLabel.RightMargin = ((int)(resources.GetObject("TextLabel.RightMargin")));
			this.TextLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("TextLabel.RightToLeft")));
			this.TextLabel.ScrollBars = ((System.Windows.Forms.RichTextBoxScrollBars)(resources.GetObject("TextLabel.ScrollBars")));
			this.TextLabel.Size = ((System.Drawing.Size)(resources.GetObject("TextLabel.Size")));
			this.TextLabel.TabIndex = ((int)(resources.GetObject("TextLabel.TabIndex")));
			this.TextLabel.Text = resources.GetString("TextLabel.Text");
			this.TextLabel.Visible = ((bool)(resources.GetObject("TextLabel.Visible")));
			this.TextLabel.WordWrap = ((bool)(resources.GetObject("TextLabel.WordWrap")));
			this.TextLabel.ZoomFactor = ((float)(resources.GetObject("TextLabel.ZoomFactor")));
			// 
			// AlertBalloon
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(207)), ((System.Byte)(221)), ((System.Byte)(244)));
			this.BackColor2 = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CaptionColor = System.Drawing.Color.White;
			this.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CaptionImage = ((System.Drawing.Image)(resources.GetObject("$this.CaptionImage")));
			this.CaptionText = "Alert Caption";
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.TextLabel);
			this.Controls.Add(this.IconImage);
			this.Controls.Add(this.suppressCheckBox);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(102)), ((System.Byte)(114)), ((System.Byte)(196)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "AlertBalloon";
			this.Opacity = 0.9;
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Style = DevComponents.DotNetBar.eBallonStyle.Alert;
			this.Text = resources.GetString("$this.Text");
			this.TipOffset = 50;
			this.CloseButtonClick += new System.EventHandler(this.AlertBalloon_CloseButtonClick);
			this.PaintBackground += new DevComponents.DotNetBar.CustomPaintEventHandler(this.AlertBalloon_PaintBackground);
			this.ResumeLayout(false);

		}
		#endregion

		private void AlertBalloon_PaintBackground(object sender, DevComponents.DotNetBar.CustomPaintEventArgs e)
		{
			if(ClientRectangle.IsEmpty)
				return;
			// Vertical gradient from BackColor at the top to BackColor2 at the bottom. The
			// empty-rectangle check above is needed because LinearGradientBrush throws for a
			// zero-size rectangle.
			Brush brush = new LinearGradientBrush(ClientRectangle, BackColor, BackColor2, LinearGradientMode.Vertical);
			e.Graphics.FillRectangle(brush, ClientRectangle);
			brush.Dispose();
		}

		private void on_suppressCheckBox_Click(object sender, System.EventArgs e)
		{
			// Click is raised after the check box has toggled, so IsSuppressed already holds the
			// new value.
			OnBalloonEvent(IsSuppressed ? BalloonEventType.SuppressChecked : BalloonEventType.SuppressUnchecked);
		}

		private void AlertBalloon_CloseButtonClick(object sender, System.EventArgs e)
		{
		}

		public bool IsSuppressed
		{
			get
			{
				return (suppressCheckBox.CheckState == CheckState.Checked);
			}
			set
			{
				// Setting this from code does not raise Click, so no BalloonEvent is fired.
				suppressCheckBox.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
			}
		}

		protected virtual void OnBalloonEvent(BalloonEventType be)
		{
			// With no subscribers the event is dropped.
			if(BalloonEvent != null)
				BalloonEvent(this, new BalloonEventArgs(be));
		}
	}
}
