/*
 * Shows one alert node in a grid panel. Attach copies the node's display name, message and date
 * into the title, a read-only text box and a label. QueryContext reports which alert tasks are
 * visible for the current selection, and ExecuteCommand carries them out. The dismiss button goes
 * through the same "alertDismiss" command, which removes the alert through its parent and then
 * moves to a neighbouring node. Enable and disable set a suppression flag on the alert's class,
 * not on the alert itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Text;
using System.Net.Sockets;
using Renbelix.Client.Doc;

namespace Renbelix.Client.View {
	public class AlertPanel : GridPanel {
		private System.Windows.Forms.Label instructionLabel;
		private System.Windows.Forms.TextBox detailsText;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.Label dateValueLabel;
		private System.Windows.Forms.Button dismissButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		/// <summary>
		/// Stays null unless something assigns it, so Dispose checks for null before disposing it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AlertPanel() {
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A non-null Node of another type throws InvalidCastException.
		/// </summary>
		public AlertNode AlertNode {
			get { return (AlertNode)Node; } 
		}

		public override void Attach(ENode node) {
			base.Attach(node);

			// A null node leaves the previous title, message and date showing.
			if (node != null) {
				Title = AlertNode.DisplayName;
				detailsText.Text = AlertNode.Message;
				dateValueLabel.Text = AlertNode.Date.ToString();
			}
		}

		public override void Detach() {
			ENode node = Node;			
			base.Detach();
		}

		public override GridPanel.TaskState QueryContext(string element) {
			// Worked out once and used by both the disable and enable cases below.
			bool single = SelectedNodes.Length == 1;
			switch (element) {
				case "welcomeRenbelix": return TaskState.Selected;
				case "alertGroup": return TaskState.Normal;
				case "alertDismiss": return TaskState.Normal;
				// Disable and enable appear only for a balloon class with one alert selected.
				// IsIDSuppressed decides which one shows, so they never appear together.
				case "alertDisable":
				{
					// With zero or several nodes selected, or a selection that is not an
					// AlertNode, alert is null and the task is hidden.
					AlertNode alert = single ? SelectedNodes[0] as AlertNode : null;
					if (alert!=null && single && (alert.AlertClass.IsBalloon==true && alert.AlertClass.IsIDSuppressed==false))
						return TaskState.Normal;
					return TaskState.Hidden;					
				}
				case "alertEnable":
				{
					AlertNode alert = single ? SelectedNodes[0] as AlertNode : null;
					if (alert!=null && single && (alert.AlertClass.IsBalloon==true && alert.AlertClass.IsIDSuppressed==true))
						return TaskState.Normal;
					return TaskState.Hidden;
				}
			}
			
			// Elements not named above get GridPanel's own answer.
			return base.QueryContext(element);
		}

		public override void ExecuteCommand(string command) {
			switch (command) {
				case "alertDismiss": {
					// The neighbour is picked before ClearAlert removes the alert from
					// parent.Children. It prefers the next sibling, then the previous one, then
					// the parent itself. For example, dismissing C in [A, B, C] moves to B, and
					// dismissing the only child moves to the parent.
					ENode parent = Node.Parent;
					// Starting from the parent means that if the alert is not found among the
					// children, navigation falls back to the parent.
					ENode next = parent;
					ENode[] children = parent.Children;
					for (int i = 0; i < children.Length; ++i) {
						if (children[i] == AlertNode) {
							if (i + 1 < children.Length)
								next = children[i + 1];
							else if (i > 0)
								next = children[i - 1];
							else
								next = parent;
							break;
						}
					}
					((RenbelixNode)parent).ClearAlert(AlertNode);
					// The cast on the line above needs the parent to be a RenbelixNode. Any other
					// parent type throws InvalidCastException before navigation is reached.
					OnNavigate(next);
					break;
				}
				case "alertEnable":
				case "alertDisable": {
					// This uses the selected node, not the attached Node. QueryContext shows these
					// tasks only when exactly one balloon-class alert is selected.
					AlertNode alert = SelectedNodes[0] as AlertNode;
					// The flag is set on AlertClass, not on this alert node.
					alert.AlertClass.IsIDSuppressed = (command=="alertDisable");
					break;
				}
				
				default:
					// Commands not handled here go to GridPanel.
					base.ExecuteCommand(command);
					break;
			}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlertPanel));
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.instructionLabel = new System.Windows.Forms.Label();
			this.detailsText = new System.Windows.Forms.TextBox();
			this.dateLabel = new System.Windows.Forms.Label();
			this.dateValueLabel = new System.Windows.Forms.Label();
			this.dismissButton = new System.Windows.Forms.Button();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.instructionLabel);
			this.topPanel.Controls.Add(this.dateLabel);
			this.topPanel.Controls.Add(this.dateValueLabel);
			this.topPanel.Controls.Add(this.dismissButton);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
			this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
			// 
			// instructionLabel
			// 
			this.instructionLabel.AccessibleDescription = resources.GetString("instructionLabel.AccessibleDescription");
			this.instructionLabel.AccessibleName = resources.GetString("instructionLabel.AccessibleName");
			this.instructionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("instructionLabel.Anchor")));
			this.instructionLabel.AutoSize = ((bool)(resources.GetObject("instructionLabel.AutoSize")));
			this.instructionLabel.BackColor = System.Drawing.Color.Transparent;
			this.instructionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("instructionLabel.Dock")));
			this.instructionLabel.Enabled = ((bool)(resources.GetObject("instructionLabel.Enabled")));
			this.instructionLabel.Font = ((System.Drawing.Font)(resources.GetObject("instructionLabel.Font")));
			this.instructionLabel.Image = ((System.Drawing.Image)(resources.GetObject("instructionLabel.Image")));
			this.instructionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel.ImageAlign")));
			this.instructionLabel.ImageIndex = ((int)(resources.GetObject("instructionLabel.ImageIndex")));
			this.instructionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("instructionLabel.ImeMode")));
			this.instructionLabel.Location = ((System.Drawing.Point)(resources.GetObject("instructionLabel.Location")));
			this.instructionLabel.Name = "instructionLabel";
			this.instructionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("instructionLabel.RightToLeft")));
			this.instructionLabel.Size = ((System.Drawing.Size)(resources.GetObject("instructionLabel.Size")));
			this.instructionLabel.TabIndex = ((int)(resources.GetObject("instructionLabel.TabIndex")));
			this.instructionLabel.Text = resources.GetString("instructionLabel.Text");
			this.instructionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("instructionLabel.TextAlign")));
			this.instructionLabel.Visible = ((bool)(resources.GetObject("instructionLabel.Visible")));
			// 
			// detailsText
			// 
			this.detailsText.AccessibleDescription = resources.GetString("detailsText.AccessibleDescription");
			this.detailsText.AccessibleName = resources.GetString("detailsText.AccessibleName");
			this.detailsText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("detailsText.Anchor")));
			this.detailsText.AutoSize = ((bool)(resources.GetObject("detailsText.AutoSize")));
			this.detailsText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("detailsText.BackgroundImage")));
			this.detailsText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("detailsText.Dock")));
			this.detailsText.Enabled = ((bool)(resources.GetObject("detailsText.Enabled")));
			this.detailsText.Font = ((System.Drawing.Font)(resources.GetObject("detailsText.Font")));
			this.detailsText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("detailsText.ImeMode")));
			this.detailsText.Location = ((System.Drawing.Point)(resources.GetObject("detailsText.Location")));
			this.detailsText.MaxLength = ((int)(resources.GetObject("detailsText.MaxLength")));
			this.detailsText.Multiline = ((bool)(resources.GetObject("detailsText.Multiline")));
			this.detailsText.Name = "detailsText";
			this.detailsText.PasswordChar = ((char)(resources.GetObject("detailsText.PasswordChar")));
			this.detailsText.ReadOnly = true;
			this.detailsText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("detailsText.RightToLeft")));
			this.detailsText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("detailsText.ScrollBars")));
			this.detailsText.Size = ((System.Drawing.Size)(resources.GetObject("detailsText.Size")));
			this.detailsText.TabIndex = ((int)(resources.GetObject("detailsText.TabIndex")));
			this.detailsText.Text = resources.GetString("detailsText.Text");
			this.detailsText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("detailsText.TextAlign")));
			this.detailsText.Visible = ((bool)(resources.GetObject("detailsText.Visible")));
			this.detailsText.WordWrap = ((bool)(resources.GetObject("detailsText.WordWrap")));
			// 
			// dateLabel
			// 
			this.dateLabel.AccessibleDescription = resources.GetString("dateLabel.AccessibleDescription");
			this.dateLabel.AccessibleName = resources.GetString("dateLabel.AccessibleName");
			this.dateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dateLabel.Anchor")));
			this.dateLabel.AutoSize = ((bool)(resources.GetObject("dateLabel.AutoSize")));
			this.dateLabel.BackColor = System.Drawing.Color.Transparent;
			this.dateLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dateLabel.Dock")));
			this.dateLabel.Enabled = ((bool)(resources.GetObject("dateLabel.Enabled")));
			this.dateLabel.Font = ((System.Drawing.Font)(resources.GetObject("dateLabel.Font")));
			this.dateLabel.Image = ((System.Drawing.Image)(resources.GetObject("dateLabel.Image")));
			this.dateLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dateLabel.ImageAlign")));
			this.dateLabel.ImageIndex = ((int)(resources.GetObject("dateLabel.ImageIndex")));
			this.dateLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dateLabel.ImeMode")));
			this.dateLabel.Location = ((System.Drawing.Point)(resources.GetObject("dateLabel.Location")));
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dateLabel.RightToLeft")));
			this.dateLabel.Size = ((System.Drawing.Size)(resources.GetObject("dateLabel.Size")));
			this.dateLabel.TabIndex = ((int)(resources.GetObject("dateLabel.TabIndex")));
			this.dateLabel.Text = resources.GetString("dateLabel.Text");
			this.dateLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dateLabel.TextAlign")));
			this.dateLabel.Visible = ((bool)(resources.GetObject("dateLabel.Visible")));
			// 
			// dateValueLabel
			// 
			this.dateValueLabel.AccessibleDescription = resources.GetString("dateValueLabel.AccessibleDescription");
			this.dateValueLabel.AccessibleName = resources.GetString("dateValueLabel.AccessibleName");
			this.dateValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dateValueLabel.Anchor")));
			this.dateValueLabel.AutoSize = ((bool)(resources.GetObject("dateValueLabel.AutoSize")));
			this.dateValueLabel.BackColor = System.Drawing.Color.Transparent;
			this.dateValueLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dateValueLabel.Dock")));
			this.dateValueLabel.Enabled = ((bool)(resources.GetObject("dateValueLabel.Enabled")));
			this.dateValueLabel.Font = ((System.Drawing.Font)(resources.GetObject("dateValueLabel.Font")));
			this.dateValueLabel.Image = ((System.Drawing.Image)(resources.GetObject("dateValueLabel.Image")));
			this.dateValueLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dateValueLabel.ImageAlign")));
			this.dateValueLabel.ImageIndex = ((int)(resources.GetObject("dateValueLabel.ImageIndex")));
			this.dateValueLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dateValueLabel.ImeMode")));
			this.dateValueLabel.Location = ((System.Drawing.Point)(resources.GetObject("dateValueLabel.Location")));
			this.dateValueLabel.Name = "dateValueLabel";
			this.dateValueLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dateValueLabel.RightToLeft")));
			this.dateValueLabel.Size = ((System.Drawing.Size)(resources.GetObject("dateValueLabel.Size")));
			this.dateValueLabel.TabIndex = ((int)(resources.GetObject("dateValueLabel.TabIndex")));
			this.dateValueLabel.Text = resources.GetString("dateValueLabel.Text");
			this.dateValueLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dateValueLabel.TextAlign")));
			this.dateValueLabel.Visible = ((bool)(resources.GetObject("dateValueLabel.Visible")));
			// 
			// dismissButton
			// 
			this.dismissButton.AccessibleDescription = resources.GetString("dismissButton.AccessibleDescription");
			this.dismissButton.AccessibleName = resources.GetString("dismissButton.AccessibleName");
			this.dismissButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dismissButton.Anchor")));
			this.dismissButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dismissButton.BackgroundImage")));
			this.dismissButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dismissButton.Dock")));
			this.dismissButton.Enabled = ((bool)(resources.GetObject("dismissButton.Enabled")));
			this.dismissButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("dismissButton.FlatStyle")));
			this.dismissButton.Font = ((System.Drawing.Font)(resources.GetObject("dismissButton.Font")));
			this.dismissButton.Image = ((System.Drawing.Image)(resources.GetObject("dismissButton.Image")));
			this.dismissButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dismissButton.ImageAlign")));
			this.dismissButton.ImageIndex = ((int)(resources.GetObject("dismissButton.ImageIndex")));
			this.dismissButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dismissButton.ImeMode")));
			this.dismissButton.Location = ((System.Drawing.Point)(resources.GetObject("dismissButton.Location")));
			this.dismissButton.Name = "dismissButton";
			this.dismissButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dismissButton.RightToLeft")));
			this.dismissButton.Size = ((System.Drawing.Size)(resources.GetObject("dismissButton.Size")));
			this.dismissButton.TabIndex = ((int)(resources.GetObject("dismissButton.TabIndex")));
			this.dismissButton.Text = resources.GetString("dismissButton.Text");
			this.dismissButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dismissButton.TextAlign")));
			this.dismissButton.Visible = ((bool)(resources.GetObject("dismissButton.Visible")));
			this.dismissButton.Click += new System.EventHandler(this.dismissButton_Click);
			// 
			// AlertPanel
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.detailsText);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "AlertPanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = "Alert";
			this.ViewList = false;
			this.Controls.SetChildIndex(this.topPanel, 0);
			this.Controls.SetChildIndex(this.detailsText, 0);
			this.topPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void dismissButton_Click(object sender, System.EventArgs e) {
			// The button and the task command share one dismiss path, so both pick the same
			// neighbour to move to.
			ExecuteCommand("alertDismiss");
		}
	}
}
