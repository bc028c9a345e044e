/*
 * Shows a node's log in a grid panel titled "Activity Log", with the columns Date then LogText and
 * three labels above the grid whose settings all come from resources. Attach, Detach and
 * ExecuteCommand pass straight through to the base panel. Activating a row does nothing, and
 * property change notices have no effect.
 */
namespace Renbelix.Client.View
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Janus.Windows.GridEX;
	using DevComponents.DotNetBar;
	using Renbelix.Client.Doc;
	using Renbelix.Client;
	using Renbelix.Client.Forms;

	/// <summary>
	/// Summary description for ActivityPanel.
	/// </summary>
	public class ActivityPanel : GridPanel
	{
		/// <summary>
		/// These labels are created and configured only in InitializeComponent, and no other member
		/// of this class reads them after that.
		/// </summary>
		private System.Windows.Forms.Label ActivityDefinitionLabel;
		private System.Windows.Forms.Label ActivityStatusLabel;
		private System.Windows.Forms.Label alertsResultsLabel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ActivityPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The grid shows two columns in this order, Date then LogText.
			this.Columns = new string[] { "Date", "LogText" };
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when disposing is true, meaning an explicit
			// Dispose call rather than finalization, while base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		/// <summary>
		/// Activating a row has no effect in this panel.
		/// </summary>
		protected override void OnNodeActivated(ENode node)
		{
		}

		public override void Attach(ENode node)
		{
			base.Attach (node);
		}

		public override void Detach()
		{
			base.Detach ();
		}

		public override TaskState QueryContext(string element)
		{
			switch(element)
			{
				// The welcome task is reported as Selected whatever the grid selection is; every
				// other element is decided by the base panel.
				case "welcomeActivity":
					return TaskState.Selected;
			}

			return base.QueryContext (element);
		}

		/// <summary>
		/// Every command is handled by the base panel, including any for the welcome task that
		/// QueryContext reports as Selected.
		/// </summary>
		public override void ExecuteCommand(string command)
		{
			base.ExecuteCommand (command);
		}

		public ActivityNode ActivityNode
		{
			// The cast throws InvalidCastException when the attached node is not an ActivityNode.
			get { return (ActivityNode) Node; }
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ActivityPanel));
			this.ActivityDefinitionLabel = new System.Windows.Forms.Label();
			this.alertsResultsLabel = new System.Windows.Forms.Label();
			this.ActivityStatusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			this.topPanel.AccessibleDescription = ((string)(resources.GetObject("topPanel.AccessibleDescription")));
			this.topPanel.AccessibleName = ((string)(resources.GetObject("topPanel.AccessibleName")));
			this.topPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("topPanel.Anchor")));
			this.topPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("topPanel.BackgroundImage")));
			this.topPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("topPanel.Dock")));
			this.topPanel.Enabled = ((bool)(resources.GetObject("topPanel.Enabled")));
			this.topPanel.Font = ((System.Drawing.Font)(resources.GetObject("topPanel.Font")));
			this.topPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("topPanel.ImeMode")));
			this.topPanel.Location = ((System.Drawing.Point)(resources.GetObject("topPanel.Location")));
			this.topPanel.Name = "topPanel";
			this.topPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("topPanel.RightToLeft")));
			this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
			this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
			// 
			// ActivityDefinitionLabel
			// 
			this.ActivityDefinitionLabel.AccessibleDescription = ((string)(resources.GetObject("ActivityDefinitionLabel.AccessibleDescription")));
			this.ActivityDefinitionLabel.AccessibleName = ((string)(resources.GetObject("ActivityDefinitionLabel.AccessibleName")));
			this.ActivityDefinitionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ActivityDefinitionLabel.Anchor")));
			this.ActivityDefinitionLabel.AutoSize = ((bool)(resources.GetObject("ActivityDefinitionLabel.AutoSize")));
			this.ActivityDefinitionLabel.BackColor = System.Drawing.Color.Transparent;
			this.ActivityDefinitionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ActivityDefinitionLabel.Dock")));
			this.ActivityDefinitionLabel.Enabled = ((bool)(resources.GetObject("ActivityDefinitionLabel.Enabled")));
			this.ActivityDefinitionLabel.Font = ((System.Drawing.Font)(resources.GetObject("ActivityDefinitionLabel.Font")));
			this.ActivityDefinitionLabel.Image = ((System.Drawing.Image)(resources.GetObject("ActivityDefinitionLabel.Image")));
			this.ActivityDefinitionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ActivityDefinitionLabel.ImageAlign")));
			this.ActivityDefinitionLabel.ImageIndex = ((int)(resources.GetObject("ActivityDefinitionLabel.ImageIndex")));
			this.ActivityDefinitionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ActivityDefinitionLabel.ImeMode")));
			this.ActivityDefinitionLabel.Location = ((System.Drawing.Point)(resources.GetObject("ActivityDefinitionLabel.Location")));
			this.ActivityDefinitionLabel.Name = "ActivityDefinitionLabel";
			this.ActivityDefinitionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ActivityDefinitionLabel.RightToLeft")));
			this.ActivityDefinitionLabel.Size = ((System.Drawing.Size)(resources.GetObject("ActivityDefinitionLabel.Size")));
			this.ActivityDefinitionLabel.TabIndex = ((int)(resources.GetObject("ActivityDefinitionLabel.TabIndex")));
			this.ActivityDefinitionLabel.Text = resources.GetString("ActivityDefinitionLabel.Text");
			this.ActivityDefinitionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ActivityDefinitionLabel.TextAlign")));
			this.ActivityDefinitionLabel.Visible = ((bool)(resources.GetObject("ActivityDefinitionLabel.Visible")));
			// 
			// alertsResultsLabel
			// 
			this.alertsResultsLabel.AccessibleDescription = ((string)(resources.GetObject("alertsResultsLabel.AccessibleDescription")));
			this.alertsResultsLabel.AccessibleName = ((string)(resources.GetObject("alertsResultsLabel.AccessibleName")));
			this.alertsResultsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("alertsResultsLabel.Anchor")));
			this.alertsResultsLabel.AutoSize = ((bool)(resources.GetObject("alertsResultsLabel.AutoSize")));
			this.alertsResultsLabel.BackColor = System.Drawing.Color.Transparent;
			this.alertsResultsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("alertsResultsLabel.Dock")));
			this.alertsResultsLabel.Enabled = ((bool)(resources.GetObject("alertsResultsLabel.Enabled")));
			this.alertsResultsLabel.Font = ((System.Drawing.Font)(resources.GetObject("alertsResultsLabel.Font")));
			this.alertsResultsLabel.Image = ((System.Drawing.Image)(resources.GetObject("alertsResultsLabel.Image")));
			this.alertsResultsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("alertsResultsLabel.ImageAlign")));
			this.alertsResultsLabel.ImageIndex = ((int)(resources.GetObject("alertsResultsLabel.ImageIndex")));
			this.alertsResultsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("alertsResultsLabel.ImeMode")));
			this.alertsResultsLabel.Location = ((System.Drawing.Point)(resources.GetObject("alertsResultsLabel.Location")));
			this.alertsResultsLabel.Name = "alertsResultsLabel";
			this.alertsResultsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("alertsResultsLabel.RightToLeft")));
			this.alertsResultsLabel.Size = ((System.Drawing.Size)(resources.GetObject("alertsResultsLabel.Size")));
			this.alertsResultsLabel.TabIndex = ((int)(resources.GetObject("alertsResultsLabel.TabIndex")));
			this.alertsResultsLabel.Text = resources.GetString("alertsResultsLabel.Text");
			this.alertsResultsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("alertsResultsLabel.TextAlign")));
			this.alertsResultsLabel.Visible = ((bool)(resources.GetObject("alertsResultsLabel.Visible")));
			// 
			// ActivityStatusLabel
			// 
			this.ActivityStatusLabel.AccessibleDescription = ((string)(resources.GetObject("ActivityStatusLabel.AccessibleDescription")));
			this.ActivityStatusLabel.AccessibleName = ((string)(resources.GetObject("ActivityStatusLabel.AccessibleName")));
			this.ActivityStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ActivityStatusLabel.Anchor")));
			this.ActivityStatusLabel.AutoSize = ((bool)(resources.GetObject("ActivityStatusLabel.AutoSize")));
			this.ActivityStatusLabel.BackColor = System.Drawing.Color.Ivory;
			this.ActivityStatusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ActivityStatusLabel.Dock")));
			this.ActivityStatusLabel.Enabled = ((bool)(resources.GetObject("ActivityStatusLabel.Enabled")));
			this.ActivityStatusLabel.Font = ((System.Drawing.Font)(resources.GetObject("ActivityStatusLabel.Font")));
			this.ActivityStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("ActivityStatusLabel.Image")));
			this.ActivityStatusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ActivityStatusLabel.ImageAlign")));
			this.ActivityStatusLabel.ImageIndex = ((int)(resources.GetObject("ActivityStatusLabel.ImageIndex")));
			this.ActivityStatusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ActivityStatusLabel.ImeMode")));
			this.ActivityStatusLabel.Location = ((System.Drawing.Point)(resources.GetObject("ActivityStatusLabel.Location")));
			this.ActivityStatusLabel.Name = "ActivityStatusLabel";
			this.ActivityStatusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ActivityStatusLabel.RightToLeft")));
			this.ActivityStatusLabel.Size = ((System.Drawing.Size)(resources.GetObject("ActivityStatusLabel.Size")));
			this.ActivityStatusLabel.TabIndex = ((int)(resources.GetObject("ActivityStatusLabel.TabIndex")));
			this.ActivityStatusLabel.Text = resources.GetString("ActivityStatusLabel.Text");
			this.ActivityStatusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ActivityStatusLabel.TextAlign")));
			this.ActivityStatusLabel.Visible = ((bool)(resources.GetObject("ActivityStatusLabel.Visible")));
			// 
			// ActivityPanel
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.ActivityStatusLabel);
			this.Controls.Add(this.alertsResultsLabel);
			this.Controls.Add(this.ActivityDefinitionLabel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "ActivityPanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = "Activity Log";
			this.Controls.SetChildIndex(this.topPanel, 0);
			this.Controls.SetChildIndex(this.ActivityDefinitionLabel, 0);
			this.Controls.SetChildIndex(this.alertsResultsLabel, 0);
			this.Controls.SetChildIndex(this.ActivityStatusLabel, 0);
			this.ResumeLayout(false);

		}


		protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
		{
			// Changes raised for any other node are ignored, and nothing further is done for this
			// panel's own node.
			if (node != this.Node) return;
		}
	}
}
