/*
 * Shows the state of a service node above a grid and offers a restart button and a help link.
 * Attaching a node runs UpdateData, and so does each later ServiceState change on that same node.
 * UpdateData sets the status text and decides whether restart is allowed. For any state other than
 * Unknown, NoService or ServiceStarting, it also navigates to the suggested root. A failed restart
 * shows an error that names the current Windows user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Security.Principal;
using Renbelix.Util;
using Renbelix.Core;
using Renbelix.Res;
using Renbelix.Client.Doc;

namespace Renbelix.Client.View
{
	public class ServicePanel : GridPanel
	{
		private System.Windows.Forms.Label currentStatusLabel;
		private System.Windows.Forms.Label serviceDefinitionLabel;
		private System.Windows.Forms.Label serviceStatusLabel;
		private System.Windows.Forms.Button restartButton;
		private System.Windows.Forms.Label statusDefinitionLabel;
		private System.Windows.Forms.LinkLabel helpLink;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ServicePanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// UpdateData reads ServiceNode, which casts Node, so it runs only after base.Attach has
		/// stored a non-null node. A null node leaves the labels as the designer set them.
		/// </summary>
		public override void Attach(ENode node)
		{
			base.Attach(node);
			if (node != null)
			{
				UpdateData();
			}
		}

		public override void Detach()
		{
			ENode node = Node;
			base.Detach();
		}


		///<summary>
		/// Returns Selected for the welcome service element, else the base context state.
		///</summary>
		public override TaskState QueryContext(string element)
		{
			return element == "welcomeService" ? TaskState.Selected : base.QueryContext(element);
		}


		public override void ExecuteCommand(string command)
		{
			base.ExecuteCommand(command);
		}

		public ServiceNode ServiceNode
		{
			get { return (ServiceNode) Node; }
		}

		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ServicePanel));
			Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
		this.currentStatusLabel = new System.Windows.Forms.Label();
		this.serviceDefinitionLabel = new System.Windows.Forms.Label();
		this.statusDefinitionLabel = new System.Windows.Forms.Label();
		this.serviceStatusLabel = new System.Windows.Forms.Label();
		this.restartButton = new System.Windows.Forms.Button();
		this.helpLink = new System.Windows.Forms.LinkLabel();
		this.topPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
		this.SuspendLayout();
		// 
		// topPanel
		// 
		this.topPanel.Controls.Add(this.serviceDefinitionLabel);
		this.topPanel.Controls.Add(this.helpLink);
		this.topPanel.Controls.Add(this.statusDefinitionLabel);
		this.topPanel.Controls.Add(this.serviceStatusLabel);
		this.topPanel.Controls.Add(this.currentStatusLabel);
		this.topPanel.Controls.Add(this.restartButton);
		this.topPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("topPanel.Dock")));
		this.topPanel.Name = "topPanel";
		this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
		// 
		// grid
		// 
		this.grid.ControlStyle.ControlColor = System.Drawing.SystemColors.ActiveCaption;
		gridEXLayout1.LayoutReferences.AddRange(new Janus.Windows.Common.Layouts.JanusLayoutReference[] {
																											new Janus.Windows.Common.Layouts.JanusLayoutReference("GridEXLayoutData.RootTable.Columns.Column4.ButtonImage", ((System.Drawing.Bitmap)(resources.GetObject("resource")))),
																											new Janus.Windows.Common.Layouts.JanusLayoutReference("GridEXLayoutData.RootTable.Columns.Column5.ButtonImage", ((System.Drawing.Bitmap)(resources.GetObject("resource1"))))});
		gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
		this.grid.DesignTimeLayout = gridEXLayout1;
		this.grid.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Flat;
		this.grid.FocusCellFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
		this.grid.FocusCellFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
		this.grid.GroupByBoxFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(100)), ((System.Byte)(120)));
		this.grid.GroupByBoxFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(170)), ((System.Byte)(170)), ((System.Byte)(190)));
		this.grid.GroupByBoxFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.ForwardDiagonal;
		this.grid.GroupByBoxFormatStyle.FontItalic = Janus.Windows.GridEX.TriState.True;
		this.grid.GroupByBoxInfoFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(170)));
		this.grid.GroupByBoxInfoFormatStyle.ForeColor = System.Drawing.Color.AliceBlue;
		this.grid.GroupRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
		this.grid.GroupRowFormatStyle.BackColorGradient = System.Drawing.Color.Transparent;
		this.grid.GroupRowFormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
		this.grid.HeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Flat;
		this.grid.HeaderFormatStyle.BackColor = System.Drawing.SystemColors.Window;
		this.grid.HeaderFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(120)), ((System.Byte)(120)), ((System.Byte)(140)));
		this.grid.HeaderFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.ForwardDiagonal;
		this.grid.HeaderFormatStyle.FontSize = 10F;
		this.grid.Location = ((System.Drawing.Point)(resources.GetObject("grid.Location")));
		this.grid.Name = "grid";
		this.grid.RowFormatStyle.BackColor = System.Drawing.Color.Transparent;
		this.grid.SelectedInactiveFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
		this.grid.SelectedInactiveFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
		this.grid.Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
		this.grid.TableHeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Normal;
		this.grid.TotalRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
		this.grid.WatermarkImage.Alpha = 35;
		this.grid.WatermarkImage.Image = ((System.Drawing.Image)(resources.GetObject("grid.WatermarkImage.Image")));
		this.grid.WatermarkImage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("grid.WatermarkImage.ImageAlign")));
		this.grid.WatermarkImage.WashMode = Janus.Windows.GridEX.WashMode.Lighten;
		// 
		// currentStatusLabel
		// 
		this.currentStatusLabel.AccessibleDescription = resources.GetString("currentStatusLabel.AccessibleDescription");
		this.currentStatusLabel.AccessibleName = resources.GetString("currentStatusLabel.AccessibleName");
		this.currentStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("currentStatusLabel.Anchor")));
		this.currentStatusLabel.AutoSize = ((bool)(resources.GetObject("currentStatusLabel.AutoSize")));
		this.currentStatusLabel.BackColor = System.Drawing.Color.Transparent;
		this.currentStatusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("currentStatusLabel.Dock")));
		this.currentStatusLabel.Enabled = ((bool)(resources.GetObject("currentStatusLabel.Enabled")));
		this.currentStatusLabel.Font = ((System.Drawing.Font)(resources.GetObject("currentStatusLabel.Font")));
		this.currentStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("currentStatusLabel.Image")));
		this.currentStatusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("currentStatusLabel.ImageAlign")));
		this.currentStatusLabel.ImageIndex = ((int)(resources.GetObject("currentStatusLabel.ImageIndex")));
		this.currentStatusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("currentStatusLabel.ImeMode")));
		this.currentStatusLabel.Location = ((System.Drawing.Point)(resources.GetObject("currentStatusLabel.Location")));
		this.currentStatusLabel.Name = "currentStatusLabel";
		this.currentStatusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("currentStatusLabel.RightToLeft")));
		this.currentStatusLabel.Size = ((System.Drawing.Size)(resources.GetObject("currentStatusLabel.Size")));
		this.currentStatusLabel.TabIndex = ((int)(resources.GetObject("currentStatusLabel.TabIndex")));
		this.currentStatusLabel.Text = resources.GetString("currentStatusLabel.Text");
		this.currentStatusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("currentStatusLabel.TextAlign")));
		this.currentStatusLabel.Visible = ((bool)(resources.GetObject("currentStatusLabel.Visible")));
		// 
		// serviceDefinitionLabel
		// 
		this.serviceDefinitionLabel.AccessibleDescription = resources.GetString("serviceDefinitionLabel.AccessibleDescription");
		this.serviceDefinitionLabel.AccessibleName = resources.GetString("serviceDefinitionLabel.AccessibleName");
		this.serviceDefinitionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("serviceDefinitionLabel.Anchor")));
		this.serviceDefinitionLabel.AutoSize = ((bool)(resources.GetObject("serviceDefinitionLabel.AutoSize")));
		this.serviceDefinitionLabel.BackColor = System.Drawing.Color.Transparent;
		this.serviceDefinitionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("serviceDefinitionLabel.Dock")));
		this.serviceDefinitionLabel.Enabled = ((bool)(resources.GetObject("serviceDefinitionLabel.Enabled")));
		this.serviceDefinitionLabel.Font = ((System.Drawing.Font)(resources.GetObject("serviceDefinitionLabel.Font")));
		this.serviceDefinitionLabel.Image = ((System.Drawing.Image)(resources.GetObject("serviceDefinitionLabel.Image")));
		this.serviceDefinitionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("serviceDefinitionLabel.ImageAlign")));
		this.serviceDefinitionLabel.ImageIndex = ((int)(resources.GetObject("serviceDefinitionLabel.ImageIndex")));
		this.serviceDefinitionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("serviceDefinitionLabel.ImeMode")));
		this.serviceDefinitionLabel.Location = ((System.Drawing.Point)(resources.GetObject("serviceDefinitionLabel.Location")));
		this.serviceDefinitionLabel.Name = "serviceDefinitionLabel";
		this.serviceDefinitionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("serviceDefinitionLabel.RightToLeft")));
		this.serviceDefinitionLabel.Size = ((System.Drawing.Size)(resources.GetObject("serviceDefinitionLabel.Size")));
		this.serviceDefinitionLabel.TabIndex = ((int)(resources.GetObject("serviceDefinitionLabel.TabIndex")));
		this.serviceDefinitionLabel.Text = resources.GetString("serviceDefinitionLabel.Text");
		this.serviceDefinitionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("serviceDefinitionLabel.TextAlign")));
		this.serviceDefinitionLabel.Visible = ((bool)(resources.GetObject("serviceDefinitionLabel.Visible")));
		// 
		// statusDefinitionLabel
		// 
		this.statusDefinitionLabel.AccessibleDescription = resources.GetString("statusDefinitionLabel.AccessibleDescription");
		this.statusDefinitionLabel.AccessibleName = resources.GetString("statusDefinitionLabel.AccessibleName");
		this.statusDefinitionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("statusDefinitionLabel.Anchor")));
		this.statusDefinitionLabel.AutoSize = ((bool)(resources.GetObject("statusDefinitionLabel.AutoSize")));
		this.statusDefinitionLabel.BackColor = System.Drawing.Color.Transparent;
		this.statusDefinitionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("statusDefinitionLabel.Dock")));
		this.statusDefinitionLabel.Enabled = ((bool)(resources.GetObject("statusDefinitionLabel.Enabled")));
		this.statusDefinitionLabel.Font = ((System.Drawing.Font)(resources.GetObject("statusDefinitionLabel.Font")));
		this.statusDefinitionLabel.Image = ((System.Drawing.Image)(resources.GetObject("statusDefinitionLabel.Image")));
		this.statusDefinitionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("statusDefinitionLabel.ImageAlign")));
		this.statusDefinitionLabel.ImageIndex = ((int)(resources.GetObject("statusDefinitionLabel.ImageIndex")));
		this.statusDefinitionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("statusDefinitionLabel.ImeMode")));
		this.statusDefinitionLabel.Location = ((System.Drawing.Point)(resources.GetObject("statusDefinitionLabel.Location")));
		this.statusDefinitionLabel.Name = "statusDefinitionLabel";
		this.statusDefinitionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("statusDefinitionLabel.RightToLeft")));
		this.statusDefinitionLabel.Size = ((System.Drawing.Size)(resources.GetObject("statusDefinitionLabel.Size")));
		this.statusDefinitionLabel.TabIndex = ((int)(resources.GetObject("statusDefinitionLabel.TabIndex")));
		this.statusDefinitionLabel.Text = resources.GetString("statusDefinitionLabel.Text");
		this.statusDefinitionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("statusDefinitionLabel.TextAlign")));
		this.statusDefinitionLabel.Visible = ((bool)(resources.GetObject("statusDefinitionLabel.Visible")));
		// 
		// serviceStatusLabel
		// 
		this.serviceStatusLabel.AccessibleDescription = resources.GetString("serviceStatusLabel.AccessibleDescription");
		this.serviceStatusLabel.AccessibleName = resources.GetString("serviceStatusLabel.AccessibleName");
		this.serviceStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("serviceStatusLabel.Anchor")));
		this.serviceStatusLabel.AutoSize = ((bool)(resources.GetObject("serviceStatusLabel.AutoSize")));
		this.serviceStatusLabel.BackColor = System.Drawing.Color.Ivory;
		this.serviceStatusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("serviceStatusLabel.Dock")));
		this.serviceStatusLabel.Enabled = ((bool)(resources.GetObject("serviceStatusLabel.Enabled")));
		this.serviceStatusLabel.Font = ((System.Drawing.Font)(resources.GetObject("serviceStatusLabel.Font")));
		this.serviceStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("serviceStatusLabel.Image")));
		this.serviceStatusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("serviceStatusLabel.ImageAlign")));
		this.serviceStatusLabel.ImageIndex = ((int)(resources.GetObject("serviceStatusLabel.ImageIndex")));
		this.serviceStatusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("serviceStatusLabel.ImeMode")));
		this.serviceStatusLabel.Location = ((System.Drawing.Point)(resources.GetObject("serviceStatusLabel.Location")));
		this.serviceStatusLabel.Name = "serviceStatusLabel";
		this.serviceStatusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("serviceStatusLabel.RightToLeft")));
		this.serviceStatusLabel.Size = ((System.Drawing.Size)(resources.GetObject("serviceStatusLabel.Size")));
		this.serviceStatusLabel.TabIndex = ((int)(resources.GetObject("serviceStatusLabel.TabIndex")));
		this.serviceStatusLabel.Text = resources.GetString("serviceStatusLabel.Text");
		this.serviceStatusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("serviceStatusLabel.TextAlign")));
		this.serviceStatusLabel.Visible = ((bool)(resources.GetObject("serviceStatusLabel.Visible")));
		// 
		// restartButton
		// 
		this.restartButton.AccessibleDescription = resources.GetString("restartButton.AccessibleDescription");
		this.restartButton.AccessibleName = resources.GetString("restartButton.AccessibleName");
		this.restartButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("restartButton.Anchor")));
		this.restartButton.BackColor = System.Drawing.Color.Transparent;
		this.restartButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("restartButton.BackgroundImage")));
		this.restartButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("restartButton.Dock")));
		this.restartButton.Enabled = ((bool)(resources.GetObject("restartButton.Enabled")));
		this.restartButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("restartButton.FlatStyle")));
		this.restartButton.Font = ((System.Drawing.Font)(resources.GetObject("restartButton.Font")));
		this.restartButton.Image = ((System.Drawing.Image)(resources.GetObject("restartButton.Image")));
		this.restartButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("restartButton.ImageAlign")));
		this.restartButton.ImageIndex = ((int)(resources.GetObject("restartButton.ImageIndex")));
		this.restartButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("restartButton.ImeMode")));
		this.restartButton.Location = ((System.Drawing.Point)(resources.GetObject("restartButton.Location")));
		this.restartButton.Name = "restartButton";
		this.restartButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("restartButton.RightToLeft")));
		this.restartButton.Size = ((System.Drawing.Size)(resources.GetObject("restartButton.Size")));
		this.restartButton.TabIndex = ((int)(resources.GetObject("restartButton.TabIndex")));
		this.restartButton.Text = resources.GetString("restartButton.Text");
		this.restartButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("restartButton.TextAlign")));
		this.restartButton.Visible = ((bool)(resources.GetObject("restartButton.Visible")));
		this.restartButton.Click += new System.EventHandler(this.restartButton_Click);
		// 
		// helpLink
		// 
		this.helpLink.AccessibleDescription = resources.GetString("helpLink.AccessibleDescription");
		this.helpLink.AccessibleName = resources.GetString("helpLink.AccessibleName");
		this.helpLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("helpLink.Anchor")));
		this.helpLink.AutoSize = ((bool)(resources.GetObject("helpLink.AutoSize")));
		this.helpLink.BackColor = System.Drawing.Color.Transparent;
		this.helpLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("helpLink.Dock")));
		this.helpLink.Enabled = ((bool)(resources.GetObject("helpLink.Enabled")));
		this.helpLink.Font = ((System.Drawing.Font)(resources.GetObject("helpLink.Font")));
		this.helpLink.Image = ((System.Drawing.Image)(resources.GetObject("helpLink.Image")));
		this.helpLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("helpLink.ImageAlign")));
		this.helpLink.ImageIndex = ((int)(resources.GetObject("helpLink.ImageIndex")));
		this.helpLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("helpLink.ImeMode")));
		this.helpLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("helpLink.LinkArea")));
		this.helpLink.Location = ((System.Drawing.Point)(resources.GetObject("helpLink.Location")));
		this.helpLink.Name = "helpLink";
		this.helpLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("helpLink.RightToLeft")));
		this.helpLink.Size = ((System.Drawing.Size)(resources.GetObject("helpLink.Size")));
		this.helpLink.TabIndex = ((int)(resources.GetObject("helpLink.TabIndex")));
		this.helpLink.TabStop = true;
		this.helpLink.Text = resources.GetString("helpLink.Text");
		this.helpLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("helpLink.TextAlign")));
		this.helpLink.Visible = ((bool)(resources.GetObject("helpLink.Visible")));
		this.helpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLink_LinkClicked);
		// 
		// ServicePanel
		// 
		this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		this.AccessibleName = resources.GetString("$this.AccessibleName");
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.DockPadding.All = 4;
		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
		this.Name = "ServicePanel";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.SelectedSnapshot = new System.WeakReference[0];
		this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		this.Title = "Renbelix Service";
		this.ViewList = false;
		this.topPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
		this.ResumeLayout(false);

		}
		
		protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
		{
			// Changes on other nodes, and changes to any property other than ServiceState, are
			// ignored.
			if (node != Node)
				return;

			switch (property)
			{
				case "ServiceState":
					UpdateData();
					break;
			}
		}

		private void UpdateData()
		{
			// The lookup key is the enum name with a prefix, so NoService reads the resource
			// "ServiceState.NoService".
			serviceStatusLabel.Text = Resources.GetString("ServiceState." + ServiceNode.ServiceState);
			switch(ServiceNode.ServiceState)
			{
				case ServiceState.Unknown:
				case ServiceState.NoService:
					// Outside design mode, restart is enabled only when GenUtil.IsAdminUser
					// returns true.
					if (!DesignMode)
						restartButton.Enabled = GenUtil.IsAdminUser();
					statusDefinitionLabel.Text = Resources.GetString("ServicePanel.NoService");
					break;
				case ServiceState.ServiceStarting:
					restartButton.Enabled = false;
					statusDefinitionLabel.Text = Resources.GetString("ServicePanel.Starting");
					break;
				// Any other state disables restart, clears the explanation and hands the view to
				// RootNode.SuggestedRoot through OnNavigate.
				default:
					restartButton.Enabled = false;
					statusDefinitionLabel.Text = string.Empty;
					OnNavigate(RootNode.SuggestedRoot);
					break;
			}
		}

		private void restartButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				ServiceNode.RestartService();
			}
			catch(InvalidOperationException ex)
			{
				Engine.SuspiciousException(ex);
				// If the identity lookup throws, the message still shows "Unknown" instead of
				// failing a second time.
				string user = "Unknown";
				try
				{
					user = WindowsIdentity.GetCurrent().Name;
				}
				catch(Exception ex2)
				{
					Engine.SuspiciousException(ex2);
				}
				MessageBox.Show(this, Resources.Format("ServiceStartPermissionError.Msg", user ),
					Resources.GetString("ServiceStartPermissionError.Caption"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void helpLink_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Resources.LaunchHelp("noService");
		}
	}
}
