/*
 * A Windows Forms dialog that lets the user rename the server held in a SlurpeeInfo and open its
 * network settings, then sends the edited info through a caller-supplied delegate. The Info setter
 * loads the name, and edits set infoChanged, which CheckOK turns into button states. Apply and OK
 * go through CommitChanges, which swaps in the progress panel and hands UpdateInfo to Invoker.
 * UpdateInfo calls the delegate asynchronously and polls it while stepping the progress bar. Each
 * UI helper reposts itself through BeginInvoke when called off the UI thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using Renbelix.Core;
using Renbelix.Core.Server;
using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	public class ConfigureDlg : BaseForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label instructionLabel;
		private System.Windows.Forms.Label welcomeLabel;
		private System.Windows.Forms.PictureBox brickPicture;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Button networkButton;
		private System.Windows.Forms.TextBox nameText;
		private System.Windows.Forms.Button applyButton;
		private System.Windows.Forms.ProgressBar applyProgress;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel defaultPanel;
		private System.Windows.Forms.Panel applyPanel;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Label commitLabel;
		private System.Windows.Forms.ToolTip toolTip;

		/// <summary>
		/// The record being edited; it must be assigned through Info before the dialog loads,
		/// because the handlers read it without a null check.
		/// </summary>
		private SlurpeeInfo info;
		/// <summary>
		/// True while edits are waiting to be sent; it drives the Apply button's enabled state.
		/// </summary>
		private bool infoChanged = false;
		private bool infoUpdated = false;

		/// <summary>
		/// Returns true when the update succeeded; UpdateInfo passes 10 as seconds.
		/// </summary>
		public delegate bool UpdateInfoDelegate (SlurpeeInfo info, int seconds);

		private UpdateInfoDelegate infoUpdate = null;

		public ConfigureDlg(bool getKey, UpdateInfoDelegate infoUpdate)
		{
			this.infoUpdate = infoUpdate;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Get artwork
			brickPicture.Image = Res.Resources.GetBitmap("FicFalcon_48_{0}.png");
		}

		public SlurpeeInfo Info
		{
			set
			{
				info = value;

				// Setting Text raises TextChanged; info is already assigned by then, so the
				// handler's comparison works.
				nameText.Text = info.HumanName;
				nameText.SelectAll();
            }
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new ResourceManager(typeof(ConfigureDlg));
            this.instructionLabel = new System.Windows.Forms.Label();
            this.welcomeLabel = new System.Windows.Forms.Label();
            this.brickPicture = new System.Windows.Forms.PictureBox();
            this.networkButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameText = new System.Windows.Forms.TextBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.applyProgress = new System.Windows.Forms.ProgressBar();
            this.topPanel = new System.Windows.Forms.Panel();
            this.defaultPanel = new System.Windows.Forms.Panel();
            this.applyPanel = new System.Windows.Forms.Panel();
            this.commitLabel = new System.Windows.Forms.Label();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.topPanel.SuspendLayout();
            this.defaultPanel.SuspendLayout();
            this.applyPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // instructionLabel
            // 
            this.instructionLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.instructionLabel.BackColor = System.Drawing.Color.Transparent;
            this.instructionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.instructionLabel.Location = new System.Drawing.Point(16, 104);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Size = new System.Drawing.Size(408, 32);
            this.instructionLabel.TabIndex = 4;
            this.instructionLabel.Text = "Your Renbelix Personal Server will join your local network automatically. Click bel" +
                "ow if you need to adjust network settings.";
            this.instructionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // welcomeLabel
            // 
            this.welcomeLabel.BackColor = System.Drawing.Color.Transparent;
            this.welcomeLabel.Dock = DockStyle.Fill;
            this.welcomeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.welcomeLabel.ForeColor = System.Drawing.Color.White;
            this.welcomeLabel.Location = new System.Drawing.Point(48, 0);
            this.welcomeLabel.Name = "welcomeLabel";
            this.welcomeLabel.Size = new System.Drawing.Size(394, 48);
            this.welcomeLabel.TabIndex = 0;
            this.welcomeLabel.Text = "Configure your Renbelix";
            this.welcomeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // brickPicture
            // 
            this.brickPicture.BackColor = System.Drawing.Color.Transparent;
            this.brickPicture.Dock = DockStyle.Left;
            this.brickPicture.Location = new System.Drawing.Point(0, 0);
            this.brickPicture.Name = "brickPicture";
            this.brickPicture.Size = new System.Drawing.Size(48, 48);
            this.brickPicture.TabIndex = 27;
            this.brickPicture.TabStop = false;
            // 
            // networkButton
            // 
            this.networkButton.Anchor = AnchorStyles.Top;
            this.networkButton.BackColor = System.Drawing.Color.Transparent;
            this.networkButton.FlatStyle = FlatStyle.System;
            this.networkButton.Location = new System.Drawing.Point(16, 144);
            this.networkButton.Name = "networkButton";
            this.networkButton.Size = new System.Drawing.Size(203, 24);
            this.networkButton.TabIndex = 5;
            this.networkButton.Text = "Advanced &Network Settings...";
            this.networkButton.Click += new System.EventHandler(this.networkButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(272, 12);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 24);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.okButton.BackColor = System.Drawing.Color.Transparent;
            this.okButton.FlatStyle = FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(184, 12);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 24);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 2000;
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 3000;
            this.toolTip.ReshowDelay = 200;
            // 
            // nameLabel
            // 
            this.nameLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.Location = new System.Drawing.Point(16, 8);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(408, 48);
            this.nameLabel.TabIndex = 1;
            this.nameLabel.Text = "Choose a name for your Renbelix Personal Server. This can be any word or phrase (such" +
                " as \"Office Renbelix\") and you can change it later.";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nameText
            // 
            this.nameText.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.nameText.HideSelection = false;
            this.nameText.Location = new System.Drawing.Point(16, 64);
            this.nameText.MaxLength = 50;
            this.nameText.Name = "nameText";
            this.nameText.Size = new System.Drawing.Size(408, 20);
            this.nameText.TabIndex = 2;
            this.nameText.Text = "";
            this.nameText.TextChanged += new System.EventHandler(this.nameText_TextChanged);
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.applyButton.BackColor = System.Drawing.Color.Transparent;
            this.applyButton.Enabled = false;
            this.applyButton.FlatStyle = FlatStyle.System;
            this.applyButton.Location = new System.Drawing.Point(360, 12);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(80, 24);
            this.applyButton.TabIndex = 28;
            this.applyButton.Text = "Apply";
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // applyProgress
            // 
            this.applyProgress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.applyProgress.Location = new System.Drawing.Point(42, 64);
            this.applyProgress.Maximum = 40;
            this.applyProgress.Name = "applyProgress";
            this.applyProgress.Size = new System.Drawing.Size(358, 20);
            this.applyProgress.Step = 1;
            this.applyProgress.TabIndex = 29;
            // 
            // topPanel
            // 
            this.topPanel.BackColor = System.Drawing.Color.Transparent;
            this.topPanel.Controls.Add(this.welcomeLabel);
            this.topPanel.Controls.Add(this.brickPicture);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(8, 8);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(442, 48);
            this.topPanel.TabIndex = 31;
            // 
            // defaultPanel
            // 
            this.defaultPanel.BackColor = System.Drawing.Color.Transparent;
            this.defaultPanel.Controls.Add(this.nameText);
            this.defaultPanel.Controls.Add(this.instructionLabel);
            this.defaultPanel.Controls.Add(this.networkButton);
            this.defaultPanel.Controls.Add(this.nameLabel);
            this.defaultPanel.Dock = DockStyle.Fill;
            this.defaultPanel.Location = new System.Drawing.Point(8, 56);
            this.defaultPanel.Name = "defaultPanel";
            this.defaultPanel.Size = new System.Drawing.Size(442, 192);
            this.defaultPanel.TabIndex = 32;
            // 
            // applyPanel
            // 
            this.applyPanel.BackColor = System.Drawing.Color.Transparent;
            this.applyPanel.Controls.Add(this.commitLabel);
            this.applyPanel.Controls.Add(this.applyProgress);
            this.applyPanel.Dock = DockStyle.Fill;
            this.applyPanel.Location = new System.Drawing.Point(8, 56);
            this.applyPanel.Name = "applyPanel";
            this.applyPanel.Size = new System.Drawing.Size(442, 192);
            this.applyPanel.TabIndex = 33;
            // 
            // commitLabel
            // 
            this.commitLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.commitLabel.BackColor = System.Drawing.Color.Transparent;
            this.commitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commitLabel.Location = new System.Drawing.Point(16, 8);
            this.commitLabel.Name = "commitLabel";
            this.commitLabel.Size = new System.Drawing.Size(414, 48);
            this.commitLabel.TabIndex = 30;
            this.commitLabel.Text = "Committing changes... please wait";
            this.commitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.applyButton);
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(8, 248);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(442, 40);
            this.bottomPanel.TabIndex = 34;
            // 
            // ConfigureDlg
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(458, 296);
            this.Controls.Add(this.defaultPanel);
            this.Controls.Add(this.applyPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.topPanel);
            this.DockPadding.All = 8;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HideDontClose = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(448, 296);
            this.Name = "ConfigureDlg";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Renbelix Configuration";
            this.topPanel.ResumeLayout(false);
            this.defaultPanel.ResumeLayout(false);
            this.applyPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			// Sets the initial button states, for example OK stays disabled while the name is
			// empty.
			CheckOK();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Transfer values back into info
			if (DialogResult == DialogResult.OK)
			{
				// Only an OK result copies the name here; a Cancel result leaves info as it is at
				// this point.
				info.HumanName = nameText.Text;
			}

			// Keep going, I guess
			base.OnClosing (e);
		}

		// Handlers

		private void networkButton_Click(object sender, System.EventArgs e)
		{
			NetworkSettingsDlg settings = new NetworkSettingsDlg(info);
			
			// Show advanced network settings
			if (settings.ShowDialog() == DialogResult.OK)
			{
				// Mark for apply
				infoChanged = true;

				// Accepting the network dialog marks changes pending even when no field differs.
				CheckOK();
			}
		}

		private void nameText_TextChanged(object sender, System.EventArgs e)
		{
			// Typing back the stored name does not set the flag, but once set it stays true until
			// an update clears it.
			if (info.HumanName != nameText.Text)
				infoChanged = true;

			// Force a new update
            infoUpdated = false;
			CheckOK();
		}

		private void applyButton_Click(object sender, System.EventArgs e)
		{
			// Not close after apply
			CommitChanges (false);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Close after if info was changed, may update if required
			if (infoChanged)
				CommitChanges (true);
			else
				Close ();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Just close, no update
			Close ();
		}


		/// <summary>
		/// Commit any changes and update the configuration
		/// </summary>
		/// <param name="close">Close after apply</param>
		private void CommitChanges (bool close)
		{
			// Invoke
			if (this.InvokeRequired)
			{
				// Reposts itself onto the UI thread with the same close flag.
				BeginInvoke (new Invoker.B (CommitChanges), new object[] {close});
				return;
			}

			// Changed ?
			if (infoChanged)
			{
				// Save details to info to send
				info.HumanName = nameText.Text;

				// Connection available ?
				if (infoUpdate != null)
				{
					// Switch to ApplyMode
					SetApplyMode (true);
					// UpdateInfo performs the send and switches the panels back when it finishes.
					Invoker.Invoke (new Invoker.V (UpdateInfo));
				}
				else
				{
					// Not changed
					infoChanged = false;
					// With no delegate there is nowhere to send, so the flag is cleared and Apply
					// becomes disabled.
					CheckOK ();
				}
			}

			// Close ?
			if (close)
				Close ();
		}

		// UI

		/// <summary>
		/// Check if the OK/apply button should be enabled
		/// </summary>
		private void CheckOK ()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke (new Invoker.V (CheckOK));
				return;
			}

			// OK depends only on a non-empty name, not on whether anything changed.
			applyButton.Enabled = infoChanged;
			
			okButton.Enabled = nameText.Text.Length > 0;

			cancelButton.Enabled = true;

		}

		/// <summary>
		/// Step progress bar
		/// </summary>
		private void StepProgress ()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke (new Invoker.V (StepProgress));
				return;
			}

			applyProgress.PerformStep ();
		}
		
		/// <summary>
		/// Update info on remote server
		/// </summary>
		private void UpdateInfo ()
		{
			// Connection available ?
			if (infoUpdate != null)
			{
				// Switch to update mode
				SetApplyMode (true);

                // The delegate runs asynchronously so the loop below can step the progress bar
                // while it works.
                IAsyncResult wait = infoUpdate.BeginInvoke (info, 10, null, null);

				// Wait, displaying progress
				for (int i = 0; i < 40; i ++)
				{
					// 40 polls of 250 ms give a 10-second limit, and because applyProgress.Maximum
					// is 40 the bar is full exactly at the timeout.
					Thread.Sleep (250);
					StepProgress();

					if (wait.IsCompleted)
						break;
				}

                if (wait.IsCompleted)
                {
                    // A true result clears the pending flag and sets infoUpdated; false keeps the
                    // changes pending so Apply stays enabled.
                    infoChanged = !infoUpdate.EndInvoke(wait);

                    infoUpdated = !infoChanged;
                }
                else
                {
                    // On timeout the pending flag is cleared and infoUpdated keeps its previous
                    // value.
                    infoChanged = false;
                }

				// Switch to status mode
				SetApplyMode (false);
			}
			else
				infoChanged = true;

			CheckOK ();
		}

		private void SetApplyMode (bool apply)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke (new Invoker.B (SetApplyMode), new object [] { apply });
				return;
			}

			// The bar restarts from zero on each switch.
			applyProgress.Value = 0;
			applyPanel.Visible = apply;
            // Disabling the bottom panel blocks OK, Cancel and Apply while an update runs.
            bottomPanel.Enabled = !apply;
			defaultPanel.Visible = !apply;

		}    
	}
}
