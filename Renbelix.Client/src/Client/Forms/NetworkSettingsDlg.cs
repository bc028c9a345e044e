/*
 * A dialog for editing the network settings held in an info object passed to the constructor. The
 * constructor copies the address, mask, gateway, DNS suffix and up to two name servers into the
 * controls. It then calls both CheckedChanged handlers so the enabled groups match the loaded
 * choices. On closing with OK, OnClosing runs ValidateInput; a failure keeps the dialog open, and
 * success writes the controls back into the same info object. Any other close leaves info
 * unchanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Renbelix.Core.Server;
using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	public class NetworkSettingsDlg : BaseForm
	{
		/// <summary>
		/// Read once in the constructor and written only in OnClosing after validation passes.
		/// </summary>
		private SlurpeeInfo info;
		private RadioButton dhcpRadio;
		private RadioButton staticRadio;
		private GroupBox staticGroup;
		private Label ipAddressLabel;
		private TextBox ipAddressText;
		private TextBox subnetText;
		private Label subnetLabel;
		private Label gatewayLabel;
		private RadioButton staticDnsRadio;
		private TextBox dns2Text;
		private Label dns2Label;
		private TextBox dns1Text;
		private Label dns1Label;
		private RadioButton dhcpDnsRadio;
		private Label introLabel;
		private TextBox gatewayText;
		private Button okButton;
		private Button cancelButton;
		private Panel ipPanel;
		private Panel dnsPanel;
		private GroupBox staticDnsGroup;
		private TextBox suffixText;
		private Label suffixLabel;
		private Panel topPanel;
		private Label welcomeLabel;
		private PictureBox brickPicture;
		private System.ComponentModel.Container components = null;

		public NetworkSettingsDlg(SlurpeeInfo info)
		{
			InitializeComponent();
			this.info=info;
			brickPicture.Image = Resources.GetBitmap("FicFalcon_48_{0}.png");
			dhcpDnsRadio.Checked = this.info.DnsViaDhcp;
			staticDnsRadio.Checked = !this.info.DnsViaDhcp;	
			dhcpRadio.Checked = !this.info.IsStaticIP;
			staticRadio.Checked = this.info.IsStaticIP;
			ipAddressText.Text = info.IPAddress;
			subnetText.Text = info.NetMask;
			gatewayText.Text = info.Gateway;
			suffixText.Text = info.DnsDomainName;
			string dnsString = info.DnsServerList;
			// A null server list leaves both name-server boxes with their designer text.
			if( dnsString != null)
			{
				string[] dnses = dnsString.Split(',');
				// A list with no comma fills only the first box; entries past the second are
				// dropped.
				dns1Text.Text = dnses[0];
				if(dnses.Length > 1) dns2Text.Text = dnses[1];
			}
			// setup fields....
			staticRadio_CheckedChanged(this, EventArgs.Empty);
			staticDnsRadio_CheckedChanged(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Controls are not listed here; only the designer container is disposed.
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Only the OK button's DialogResult triggers validation and saving.
			if(this.DialogResult == DialogResult.OK)
			{
				// Setting e.Cancel keeps the dialog open so the user can correct the entry.
				if(!ValidateInput())
				{
					e.Cancel = true;
				}
				else
				{
					// pass stuff along back to the places
					info.DnsDomainName = suffixText.Text;
					// Assignment, not comparison: IsStaticIP takes the radio state and the branch
					// runs only when it is true. Under DHCP the old address, mask and gateway stay
					// in info untouched.
					if(info.IsStaticIP = staticRadio.Checked)
					{
						info.IPAddress = ipAddressText.Text;
						info.NetMask = subnetText.Text;
						info.Gateway = gatewayText.Text;
					}
					// Also an assignment: DnsViaDhcp is stored first, and under DHCP the server
					// list is left as it was.
					if(info.DnsViaDhcp = dhcpDnsRadio.Checked) return;
					// An empty first box saves the second alone, so the saved list never starts
					// with a comma.
					if(dns1Text.Text.Equals("")) info.DnsServerList = dns2Text.Text;
					else if(dns2Text.Text.Equals("")) info.DnsServerList = dns1Text.Text;
					else info.DnsServerList = dns1Text.Text + "," + dns2Text.Text;
				}
			}
		}

		/// <summary>
		/// Runs on both check and uncheck, because the radio pair toggles together.
		/// </summary>
		private void staticRadio_CheckedChanged(object sender, EventArgs e)
		{
			staticGroup.Enabled = staticRadio.Checked;
			// Fixed addressing forces fixed name servers, so the DHCP name-server choice is
			// disabled and the fixed one checked.
			dhcpDnsRadio.Enabled = !staticRadio.Checked;
			if(staticRadio.Checked)staticDnsRadio.Checked = true;
		}
    
		private void staticDnsRadio_CheckedChanged(object sender, EventArgs e)
		{
			staticDnsGroup.Enabled = staticDnsRadio.Checked;
		}

		private bool ValidateInput()
		{
			if(staticRadio.Checked)
			{
				System.Net.IPAddress ipAdd = ValidateIPAddress(ipAddressText.Text);
				System.Net.IPAddress mask = ValidateIPAddress(subnetText.Text);
				System.Net.IPAddress gate = ValidateIPAddress(gatewayText.Text);
				if(ipAdd == null)
				{
					MessageBox.Show(this, "Bad IP Address", "Bad IP Address");
					return false;
				}
				if(mask == null)
				{
					MessageBox.Show(this, "Bad Subnet Address", "Bad IP Address");
					return false;
				}
				if(gate == null)
				{
					MessageBox.Show(this, "Bad Gateway Address", "Bad IP Address");
					return false;
				}
				byte[] addy = ipAdd.GetAddressBytes();
				byte[] smask = mask.GetAddressBytes();
				byte[] gway = gate.GetAddressBytes();
				for(int i = 0; i < addy.Length; i++)
				{
					if((addy[i] & smask[i]) != (gway[i] & smask[i]))
					{
						MessageBox.Show(this, "Bad combo of Gateway/Subnet/IP", "Bad IP Address");
						return false;
					}
				}
			}
			// With fixed name servers the first entry is required. The second may be empty, but
			// text made only of spaces is still parsed and reported as bad.
			if(!dhcpDnsRadio.Checked)
			{
				if(ValidateIPAddress(dns1Text.Text) == null)
				{
					MessageBox.Show(this, "Bad dns1 address!", "Bad IP Address");
					return false;
				}
				if(!dns2Text.Text.Equals("") && ValidateIPAddress(dns2Text.Text) == null)
				{
					MessageBox.Show(this, "Bad dns2 address!", "Bad IP Address");
					return false;
				}
			}
			return true;
		}

		private System.Net.IPAddress ValidateIPAddress(string IP)
		{
			// Blank or whitespace-only text and unparsable text both yield null; callers treat
			// null as invalid.
			if(IP.Trim().Equals("")) return null;
			// Any parse exception is swallowed, and execution falls through to the null return
			// below.
			try{ return System.Net.IPAddress.Parse(IP.Trim()); }
			catch{}
			return null;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Reads layout and text from this form's resources and wires only the two CheckedChanged
		/// handlers. OK and Cancel set DialogResult, which OnClosing reads.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NetworkSettingsDlg));
			this.introLabel = new System.Windows.Forms.Label();
			this.dhcpRadio = new System.Windows.Forms.RadioButton();
			this.staticRadio = new System.Windows.Forms.RadioButton();
			this.staticGroup = new System.Windows.Forms.GroupBox();
			this.gatewayText = new System.Windows.Forms.TextBox();
			this.gatewayLabel = new System.Windows.Forms.Label();
			this.subnetText = new System.Windows.Forms.TextBox();
			this.subnetLabel = new System.Windows.Forms.Label();
			this.ipAddressText = new System.Windows.Forms.TextBox();
			this.ipAddressLabel = new System.Windows.Forms.Label();
			this.ipPanel = new System.Windows.Forms.Panel();
			this.dnsPanel = new System.Windows.Forms.Panel();
			this.staticDnsRadio = new System.Windows.Forms.RadioButton();
			this.staticDnsGroup = new System.Windows.Forms.GroupBox();
			this.suffixText = new System.Windows.Forms.TextBox();
			this.suffixLabel = new System.Windows.Forms.Label();
			this.dns2Text = new System.Windows.Forms.TextBox();
			this.dns2Label = new System.Windows.Forms.Label();
			this.dns1Text = new System.Windows.Forms.TextBox();
			this.dns1Label = new System.Windows.Forms.Label();
			this.dhcpDnsRadio = new System.Windows.Forms.RadioButton();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.topPanel = new System.Windows.Forms.Panel();
			this.brickPicture = new System.Windows.Forms.PictureBox();
			this.welcomeLabel = new System.Windows.Forms.Label();
			this.staticGroup.SuspendLayout();
			this.ipPanel.SuspendLayout();
			this.dnsPanel.SuspendLayout();
			this.staticDnsGroup.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// introLabel
			// 
			this.introLabel.AccessibleDescription = resources.GetString("introLabel.AccessibleDescription");
			this.introLabel.AccessibleName = resources.GetString("introLabel.AccessibleName");
			this.introLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("introLabel.Anchor")));
			this.introLabel.AutoSize = ((bool)(resources.GetObject("introLabel.AutoSize")));
			this.introLabel.BackColor = System.Drawing.Color.Transparent;
			this.introLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("introLabel.Dock")));
			this.introLabel.Enabled = ((bool)(resources.GetObject("introLabel.Enabled")));
			this.introLabel.Font = ((System.Drawing.Font)(resources.GetObject("introLabel.Font")));
			this.introLabel.Image = ((System.Drawing.Image)(resources.GetObject("introLabel.Image")));
			this.introLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("introLabel.ImageAlign")));
			this.introLabel.ImageIndex = ((int)(resources.GetObject("introLabel.ImageIndex")));
			this.introLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("introLabel.ImeMode")));
			this.introLabel.Location = ((System.Drawing.Point)(resources.GetObject("introLabel.Location")));
			this.introLabel.Name = "introLabel";
			this.introLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("introLabel.RightToLeft")));
			this.introLabel.Size = ((System.Drawing.Size)(resources.GetObject("introLabel.Size")));
			this.introLabel.TabIndex = ((int)(resources.GetObject("introLabel.TabIndex")));
			this.introLabel.Text = resources.GetString("introLabel.Text");
			this.introLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("introLabel.TextAlign")));
			this.introLabel.Visible = ((bool)(resources.GetObject("introLabel.Visible")));
			// 
			// dhcpRadio
			// 
			this.dhcpRadio.AccessibleDescription = resources.GetString("dhcpRadio.AccessibleDescription");
			this.dhcpRadio.AccessibleName = resources.GetString("dhcpRadio.AccessibleName");
			this.dhcpRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dhcpRadio.Anchor")));
			this.dhcpRadio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("dhcpRadio.Appearance")));
			this.dhcpRadio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dhcpRadio.BackgroundImage")));
			this.dhcpRadio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dhcpRadio.CheckAlign")));
			this.dhcpRadio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dhcpRadio.Dock")));
			this.dhcpRadio.Enabled = ((bool)(resources.GetObject("dhcpRadio.Enabled")));
			this.dhcpRadio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("dhcpRadio.FlatStyle")));
			this.dhcpRadio.Font = ((System.Drawing.Font)(resources.GetObject("dhcpRadio.Font")));
			this.dhcpRadio.Image = ((System.Drawing.Image)(resources.GetObject("dhcpRadio.Image")));
			this.dhcpRadio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dhcpRadio.ImageAlign")));
			this.dhcpRadio.ImageIndex = ((int)(resources.GetObject("dhcpRadio.ImageIndex")));
			this.dhcpRadio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dhcpRadio.ImeMode")));
			this.dhcpRadio.Location = ((System.Drawing.Point)(resources.GetObject("dhcpRadio.Location")));
			this.dhcpRadio.Name = "dhcpRadio";
			this.dhcpRadio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dhcpRadio.RightToLeft")));
			this.dhcpRadio.Size = ((System.Drawing.Size)(resources.GetObject("dhcpRadio.Size")));
			this.dhcpRadio.TabIndex = ((int)(resources.GetObject("dhcpRadio.TabIndex")));
			this.dhcpRadio.Text = resources.GetString("dhcpRadio.Text");
			this.dhcpRadio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dhcpRadio.TextAlign")));
			this.dhcpRadio.Visible = ((bool)(resources.GetObject("dhcpRadio.Visible")));
			// 
			// staticRadio
			// 
			this.staticRadio.AccessibleDescription = resources.GetString("staticRadio.AccessibleDescription");
			this.staticRadio.AccessibleName = resources.GetString("staticRadio.AccessibleName");
			this.staticRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("staticRadio.Anchor")));
			this.staticRadio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("staticRadio.Appearance")));
			this.staticRadio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("staticRadio.BackgroundImage")));
			this.staticRadio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("staticRadio.CheckAlign")));
			this.staticRadio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("staticRadio.Dock")));
			this.staticRadio.Enabled = ((bool)(resources.GetObject("staticRadio.Enabled")));
			this.staticRadio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("staticRadio.FlatStyle")));
			this.staticRadio.Font = ((System.Drawing.Font)(resources.GetObject("staticRadio.Font")));
			this.staticRadio.Image = ((System.Drawing.Image)(resources.GetObject("staticRadio.Image")));
			this.staticRadio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("staticRadio.ImageAlign")));
			this.staticRadio.ImageIndex = ((int)(resources.GetObject("staticRadio.ImageIndex")));
			this.staticRadio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("staticRadio.ImeMode")));
			this.staticRadio.Location = ((System.Drawing.Point)(resources.GetObject("staticRadio.Location")));
			this.staticRadio.Name = "staticRadio";
			this.staticRadio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("staticRadio.RightToLeft")));
			this.staticRadio.Size = ((System.Drawing.Size)(resources.GetObject("staticRadio.Size")));
			this.staticRadio.TabIndex = ((int)(resources.GetObject("staticRadio.TabIndex")));
			this.staticRadio.Text = resources.GetString("staticRadio.Text");
			this.staticRadio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("staticRadio.TextAlign")));
			this.staticRadio.Visible = ((bool)(resources.GetObject("staticRadio.Visible")));
			this.staticRadio.CheckedChanged += new System.EventHandler(this.staticRadio_CheckedChanged);
			// 
			// staticGroup
			// 
			this.staticGroup.AccessibleDescription = resources.GetString("staticGroup.AccessibleDescription");
			this.staticGroup.AccessibleName = resources.GetString("staticGroup.AccessibleName");
			this.staticGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("staticGroup.Anchor")));
			this.staticGroup.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("staticGroup.BackgroundImage")));
			this.staticGroup.Controls.Add(this.gatewayText);
			this.staticGroup.Controls.Add(this.gatewayLabel);
			this.staticGroup.Controls.Add(this.subnetText);
			this.staticGroup.Controls.Add(this.subnetLabel);
			this.staticGroup.Controls.Add(this.ipAddressText);
			this.staticGroup.Controls.Add(this.ipAddressLabel);
			this.staticGroup.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("staticGroup.Dock")));
			this.staticGroup.Enabled = ((bool)(resources.GetObject("staticGroup.Enabled")));
			this.staticGroup.Font = ((System.Drawing.Font)(resources.GetObject("staticGroup.Font")));
			this.staticGroup.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("staticGroup.ImeMode")));
			this.staticGroup.Location = ((System.Drawing.Point)(resources.GetObject("staticGroup.Location")));
			this.staticGroup.Name = "staticGroup";
			this.staticGroup.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("staticGroup.RightToLeft")));
			this.staticGroup.Size = ((System.Drawing.Size)(resources.GetObject("staticGroup.Size")));
			this.staticGroup.TabIndex = ((int)(resources.GetObject("staticGroup.TabIndex")));
			this.staticGroup.TabStop = false;
			this.staticGroup.Text = resources.GetString("staticGroup.Text");
			this.staticGroup.Visible = ((bool)(resources.GetObject("staticGroup.Visible")));
			// 
			// gatewayText
			// 
			this.gatewayText.AccessibleDescription = resources.GetString("gatewayText.AccessibleDescription");
			this.gatewayText.AccessibleName = resources.GetString("gatewayText.AccessibleName");
			this.gatewayText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("gatewayText.Anchor")));
			this.gatewayText.AutoSize = ((bool)(resources.GetObject("gatewayText.AutoSize")));
			this.gatewayText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("gatewayText.BackgroundImage")));
			this.gatewayText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("gatewayText.Dock")));
			this.gatewayText.Enabled = ((bool)(resources.GetObject("gatewayText.Enabled")));
			this.gatewayText.Font = ((System.Drawing.Font)(resources.GetObject("gatewayText.Font")));
			this.gatewayText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("gatewayText.ImeMode")));
			this.gatewayText.Location = ((System.Drawing.Point)(resources.GetObject("gatewayText.Location")));
			this.gatewayText.MaxLength = ((int)(resources.GetObject("gatewayText.MaxLength")));
			this.gatewayText.Multiline = ((bool)(resources.GetObject("gatewayText.Multiline")));
			this.gatewayText.Name = "gatewayText";
			this.gatewayText.PasswordChar = ((char)(resources.GetObject("gatewayText.PasswordChar")));
			this.gatewayText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("gatewayText.RightToLeft")));
			this.gatewayText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("gatewayText.ScrollBars")));
			this.gatewayText.Size = ((System.Drawing.Size)(resources.GetObject("gatewayText.Size")));
			this.gatewayText.TabIndex = ((int)(resources.GetObject("gatewayText.TabIndex")));
			this.gatewayText.Text = resources.GetString("gatewayText.Text");
			this.gatewayText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("gatewayText.TextAlign")));
			this.gatewayText.Visible = ((bool)(resources.GetObject("gatewayText.Visible")));
			this.gatewayText.WordWrap = ((bool)(resources.GetObject("gatewayText.WordWrap")));
			// 
			// gatewayLabel
			// 
			this.gatewayLabel.AccessibleDescription = resources.GetString("gatewayLabel.AccessibleDescription");
			this.gatewayLabel.AccessibleName = resources.GetString("gatewayLabel.AccessibleName");
			this.gatewayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("gatewayLabel.Anchor")));
			this.gatewayLabel.AutoSize = ((bool)(resources.GetObject("gatewayLabel.AutoSize")));
			this.gatewayLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("gatewayLabel.Dock")));
			this.gatewayLabel.Enabled = ((bool)(resources.GetObject("gatewayLabel.Enabled")));
			this.gatewayLabel.Font = ((System.Drawing.Font)(resources.GetObject("gatewayLabel.Font")));
			this.gatewayLabel.Image = ((System.Drawing.Image)(resources.GetObject("gatewayLabel.Image")));
			this.gatewayLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("gatewayLabel.ImageAlign")));
			this.gatewayLabel.ImageIndex = ((int)(resources.GetObject("gatewayLabel.ImageIndex")));
			this.gatewayLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("gatewayLabel.ImeMode")));
			this.gatewayLabel.Location = ((System.Drawing.Point)(resources.GetObject("gatewayLabel.Location")));
			this.gatewayLabel.Name = "gatewayLabel";
			this.gatewayLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("gatewayLabel.RightToLeft")));
			this.gatewayLabel.Size = ((System.Drawing.Size)(resources.GetObject("gatewayLabel.Size")));
			this.gatewayLabel.TabIndex = ((int)(resources.GetObject("gatewayLabel.TabIndex")));
			this.gatewayLabel.Text = resources.GetString("gatewayLabel.Text");
			this.gatewayLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("gatewayLabel.TextAlign")));
			this.gatewayLabel.Visible = ((bool)(resources.GetObject("gatewayLabel.Visible")));
			// 
			// subnetText
			// 
			this.subnetText.AccessibleDescription = resources.GetString("subnetText.AccessibleDescription");
			this.subnetText.AccessibleName = resources.GetString("subnetText.AccessibleName");
			this.subnetText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("subnetText.Anchor")));
			this.subnetText.AutoSize = ((bool)(resources.GetObject("subnetText.AutoSize")));
			this.subnetText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("subnetText.BackgroundImage")));
			this.subnetText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("subnetText.Dock")));
			this.subnetText.Enabled = ((bool)(resources.GetObject("subnetText.Enabled")));
			this.subnetText.Font = ((System.Drawing.Font)(resources.GetObject("subnetText.Font")));
			this.subnetText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("subnetText.ImeMode")));
			this.subnetText.Location = ((System.Drawing.Point)(resources.GetObject("subnetText.Location")));
			this.subnetText.MaxLength = ((int)(resources.GetObject("subnetText.MaxLength")));
			this.subnetText.Multiline = ((bool)(resources.GetObject("subnetText.Multiline")));
			this.subnetText.Name = "subnetText";
			this.subnetText.PasswordChar = ((char)(resources.GetObject("subnetText.PasswordChar")));
			this.subnetText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("subnetText.RightToLeft")));
			this.subnetText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("subnetText.ScrollBars")));
			this.subnetText.Size = ((System.Drawing.Size)(resources.GetObject("subnetText.Size")));
			this.subnetText.TabIndex = ((int)(resources.GetObject("subnetText.TabIndex")));
			this.subnetText.Text = resources.GetString("subnetText.Text");
			this.subnetText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("subnetText.TextAlign")));
			this.subnetText.Visible = ((bool)(resources.GetObject("subnetText.Visible")));
			this.subnetText.WordWrap = ((bool)(resources.GetObject("subnetText.WordWrap")));
			// 
			// subnetLabel
			// 
			this.subnetLabel.AccessibleDescription = resources.GetString("subnetLabel.AccessibleDescription");
			this.subnetLabel.AccessibleName = resources.GetString("subnetLabel.AccessibleName");
			this.subnetLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("subnetLabel.Anchor")));
			this.subnetLabel.AutoSize = ((bool)(resources.GetObject("subnetLabel.AutoSize")));
			this.subnetLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("subnetLabel.Dock")));
			this.subnetLabel.Enabled = ((bool)(resources.GetObject("subnetLabel.Enabled")));
			this.subnetLabel.Font = ((System.Drawing.Font)(resources.GetObject("subnetLabel.Font")));
			this.subnetLabel.Image = ((System.Drawing.Image)(resources.GetObject("subnetLabel.Image")));
			this.subnetLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("subnetLabel.ImageAlign")));
			this.subnetLabel.ImageIndex = ((int)(resources.GetObject("subnetLabel.ImageIndex")));
			this.subnetLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("subnetLabel.ImeMode")));
			this.subnetLabel.Location = ((System.Drawing.Point)(resources.GetObject("subnetLabel.Location")));
			this.subnetLabel.Name = "subnetLabel";
			this.subnetLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("subnetLabel.RightToLeft")));
			this.subnetLabel.Size = ((System.Drawing.Size)(resources.GetObject("subnetLabel.Size")));
			this.subnetLabel.TabIndex = ((int)(resources.GetObject("subnetLabel.TabIndex")));
			this.subnetLabel.Text = resources.GetString("subnetLabel.Text");
			this.subnetLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("subnetLabel.TextAlign")));
			this.subnetLabel.Visible = ((bool)(resources.GetObject("subnetLabel.Visible")));
			// 
			// ipAddressText
			// 
			this.ipAddressText.AccessibleDescription = resources.GetString("ipAddressText.AccessibleDescription");
			this.ipAddressText.AccessibleName = resources.GetString("ipAddressText.AccessibleName");
			this.ipAddressText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ipAddressText.Anchor")));
			this.ipAddressText.AutoSize = ((bool)(resources.GetObject("ipAddressText.AutoSize")));
			this.ipAddressText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ipAddressText.BackgroundImage")));
			this.ipAddressText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ipAddressText.Dock")));
			this.ipAddressText.Enabled = ((bool)(resources.GetObject("ipAddressText.Enabled")));
			this.ipAddressText.Font = ((System.Drawing.Font)(resources.GetObject("ipAddressText.Font")));
			this.ipAddressText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ipAddressText.ImeMode")));
			this.ipAddressText.Location = ((System.Drawing.Point)(resources.GetObject("ipAddressText.Location")));
			this.ipAddressText.MaxLength = ((int)(resources.GetObject("ipAddressText.MaxLength")));
			this.ipAddressText.Multiline = ((bool)(resources.GetObject("ipAddressText.Multiline")));
			this.ipAddressText.Name = "ipAddressText";
			this.ipAddressText.PasswordChar = ((char)(resources.GetObject("ipAddressText.PasswordChar")));
			this.ipAddressText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ipAddressText.RightToLeft")));
			this.ipAddressText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("ipAddressText.ScrollBars")));
			this.ipAddressText.Size = ((System.Drawing.Size)(resources.GetObject("ipAddressText.Size")));
			this.ipAddressText.TabIndex = ((int)(resources.GetObject("ipAddressText.TabIndex")));
			this.ipAddressText.Text = resources.GetString("ipAddressText.Text");
			this.ipAddressText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("ipAddressText.TextAlign")));
			this.ipAddressText.Visible = ((bool)(resources.GetObject("ipAddressText.Visible")));
			this.ipAddressText.WordWrap = ((bool)(resources.GetObject("ipAddressText.WordWrap")));
			// 
			// ipAddressLabel
			// 
			this.ipAddressLabel.AccessibleDescription = resources.GetString("ipAddressLabel.AccessibleDescription");
			this.ipAddressLabel.AccessibleName = resources.GetString("ipAddressLabel.AccessibleName");
			this.ipAddressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ipAddressLabel.Anchor")));
			this.ipAddressLabel.AutoSize = ((bool)(resources.GetObject("ipAddressLabel.AutoSize")));
			this.ipAddressLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ipAddressLabel.Dock")));
			this.ipAddressLabel.Enabled = ((bool)(resources.GetObject("ipAddressLabel.Enabled")));
			this.ipAddressLabel.Font = ((System.Drawing.Font)(resources.GetObject("ipAddressLabel.Font")));
			this.ipAddressLabel.Image = ((System.Drawing.Image)(resources.GetObject("ipAddressLabel.Image")));
			this.ipAddressLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ipAddressLabel.ImageAlign")));
			this.ipAddressLabel.ImageIndex = ((int)(resources.GetObject("ipAddressLabel.ImageIndex")));
			this.ipAddressLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ipAddressLabel.ImeMode")));
			this.ipAddressLabel.Location = ((System.Drawing.Point)(resources.GetObject("ipAddressLabel.Location")));
			this.ipAddressLabel.Name = "ipAddressLabel";
			this.ipAddressLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ipAddressLabel.RightToLeft")));
			this.ipAddressLabel.Size = ((System.Drawing.Size)(resources.GetObject("ipAddressLabel.Size")));
			this.ipAddressLabel.TabIndex = ((int)(resources.GetObject("ipAddressLabel.TabIndex")));
			this.ipAddressLabel.Text = resources.GetString("ipAddressLabel.Text");
			this.ipAddressLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ipAddressLabel.TextAlign")));
			this.ipAddressLabel.Visible = ((bool)(resources.GetObject("ipAddressLabel.Visible")));
			// 
			// ipPanel
			// 
			this.ipPanel.AccessibleDescription = resources.GetString("ipPanel.AccessibleDescription");
			this.ipPanel.AccessibleName = resources.GetString("ipPanel.AccessibleName");
			this.ipPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ipPanel.Anchor")));
			this.ipPanel.AutoScroll = ((bool)(resources.GetObject("ipPanel.AutoScroll")));
			this.ipPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("ipPanel.AutoScrollMargin")));
			this.ipPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("ipPanel.AutoScrollMinSize")));
			this.ipPanel.BackColor = System.Drawing.Color.Transparent;
			this.ipPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ipPanel.BackgroundImage")));
			this.ipPanel.Controls.Add(this.staticRadio);
			this.ipPanel.Controls.Add(this.staticGroup);
			this.ipPanel.Controls.Add(this.dhcpRadio);
			this.ipPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ipPanel.Dock")));
			this.ipPanel.Enabled = ((bool)(resources.GetObject("ipPanel.Enabled")));
			this.ipPanel.Font = ((System.Drawing.Font)(resources.GetObject("ipPanel.Font")));
			this.ipPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ipPanel.ImeMode")));
			this.ipPanel.Location = ((System.Drawing.Point)(resources.GetObject("ipPanel.Location")));
			this.ipPanel.Name = "ipPanel";
			this.ipPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ipPanel.RightToLeft")));
			this.ipPanel.Size = ((System.Drawing.Size)(resources.GetObject("ipPanel.Size")));
			this.ipPanel.TabIndex = ((int)(resources.GetObject("ipPanel.TabIndex")));
			this.ipPanel.Text = resources.GetString("ipPanel.Text");
			this.ipPanel.Visible = ((bool)(resources.GetObject("ipPanel.Visible")));
			// 
			// dnsPanel
			// 
			this.dnsPanel.AccessibleDescription = resources.GetString("dnsPanel.AccessibleDescription");
			this.dnsPanel.AccessibleName = resources.GetString("dnsPanel.AccessibleName");
			this.dnsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dnsPanel.Anchor")));
			this.dnsPanel.AutoScroll = ((bool)(resources.GetObject("dnsPanel.AutoScroll")));
			this.dnsPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("dnsPanel.AutoScrollMargin")));
			this.dnsPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("dnsPanel.AutoScrollMinSize")));
			this.dnsPanel.BackColor = System.Drawing.Color.Transparent;
			this.dnsPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dnsPanel.BackgroundImage")));
			this.dnsPanel.Controls.Add(this.staticDnsRadio);
			this.dnsPanel.Controls.Add(this.staticDnsGroup);
			this.dnsPanel.Controls.Add(this.dhcpDnsRadio);
			this.dnsPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dnsPanel.Dock")));
			this.dnsPanel.Enabled = ((bool)(resources.GetObject("dnsPanel.Enabled")));
			this.dnsPanel.Font = ((System.Drawing.Font)(resources.GetObject("dnsPanel.Font")));
			this.dnsPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dnsPanel.ImeMode")));
			this.dnsPanel.Location = ((System.Drawing.Point)(resources.GetObject("dnsPanel.Location")));
			this.dnsPanel.Name = "dnsPanel";
			this.dnsPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dnsPanel.RightToLeft")));
			this.dnsPanel.Size = ((System.Drawing.Size)(resources.GetObject("dnsPanel.Size")));
			this.dnsPanel.TabIndex = ((int)(resources.GetObject("dnsPanel.TabIndex")));
			this.dnsPanel.Text = resources.GetString("dnsPanel.Text");
			this.dnsPanel.Visible = ((bool)(resources.GetObject("dnsPanel.Visible")));
			// 
			// staticDnsRadio
			// 
			this.staticDnsRadio.AccessibleDescription = resources.GetString("staticDnsRadio.AccessibleDescription");
			this.staticDnsRadio.AccessibleName = resources.GetString("staticDnsRadio.AccessibleName");
			this.staticDnsRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("staticDnsRadio.Anchor")));
			this.staticDnsRadio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("staticDnsRadio.Appearance")));
			this.staticDnsRadio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("staticDnsRadio.BackgroundImage")));
			this.staticDnsRadio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("staticDnsRadio.CheckAlign")));
			this.staticDnsRadio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("staticDnsRadio.Dock")));
			this.staticDnsRadio.Enabled = ((bool)(resources.GetObject("staticDnsRadio.Enabled")));
			this.staticDnsRadio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("staticDnsRadio.FlatStyle")));
			this.staticDnsRadio.Font = ((System.Drawing.Font)(resources.GetObject("staticDnsRadio.Font")));
			this.staticDnsRadio.Image = ((System.Drawing.Image)(resources.GetObject("staticDnsRadio.Image")));
			this.staticDnsRadio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("staticDnsRadio.ImageAlign")));
			this.staticDnsRadio.ImageIndex = ((int)(resources.GetObject("staticDnsRadio.ImageIndex")));
			this.staticDnsRadio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("staticDnsRadio.ImeMode")));
			this.staticDnsRadio.Location = ((System.Drawing.Point)(resources.GetObject("staticDnsRadio.Location")));
			this.staticDnsRadio.Name = "staticDnsRadio";
			this.staticDnsRadio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("staticDnsRadio.RightToLeft")));
			this.staticDnsRadio.Size = ((System.Drawing.Size)(resources.GetObject("staticDnsRadio.Size")));
			this.staticDnsRadio.TabIndex = ((int)(resources.GetObject("staticDnsRadio.TabIndex")));
			this.staticDnsRadio.Text = resources.GetString("staticDnsRadio.Text");
			this.staticDnsRadio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("staticDnsRadio.TextAlign")));
			this.staticDnsRadio.Visible = ((bool)(resources.GetObject("staticDnsRadio.Visible")));
			this.staticDnsRadio.CheckedChanged += new System.EventHandler(this.staticDnsRadio_CheckedChanged);
			// 
			// staticDnsGroup
			// 
			this.staticDnsGroup.AccessibleDescription = resources.GetString("staticDnsGroup.AccessibleDescription");
			this.staticDnsGroup.AccessibleName = resources.GetString("staticDnsGroup.AccessibleName");
			this.staticDnsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("staticDnsGroup.Anchor")));
			this.staticDnsGroup.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("staticDnsGroup.BackgroundImage")));
			this.staticDnsGroup.Controls.Add(this.suffixText);
			this.staticDnsGroup.Controls.Add(this.suffixLabel);
			this.staticDnsGroup.Controls.Add(this.dns2Text);
			this.staticDnsGroup.Controls.Add(this.dns2Label);
			this.staticDnsGroup.Controls.Add(this.dns1Text);
			this.staticDnsGroup.Controls.Add(this.dns1Label);
			this.staticDnsGroup.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("staticDnsGroup.Dock")));
			this.staticDnsGroup.Enabled = ((bool)(resources.GetObject("staticDnsGroup.Enabled")));
			this.staticDnsGroup.Font = ((System.Drawing.Font)(resources.GetObject("staticDnsGroup.Font")));
			this.staticDnsGroup.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("staticDnsGroup.ImeMode")));
			this.staticDnsGroup.Location = ((System.Drawing.Point)(resources.GetObject("staticDnsGroup.Location")));
			this.staticDnsGroup.Name = "staticDnsGroup";
			this.staticDnsGroup.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("staticDnsGroup.RightToLeft")));
			this.staticDnsGroup.Size = ((System.Drawing.Size)(resources.GetObject("staticDnsGroup.Size")));
			this.staticDnsGroup.TabIndex = ((int)(resources.GetObject("staticDnsGroup.TabIndex")));
			this.staticDnsGroup.TabStop = false;
			this.staticDnsGroup.Text = resources.GetString("staticDnsGroup.Text");
			this.staticDnsGroup.Visible = ((bool)(resources.GetObject("staticDnsGroup.Visible")));
			// 
			// suffixText
			// 
			this.suffixText.AccessibleDescription = resources.GetString("suffixText.AccessibleDescription");
			this.suffixText.AccessibleName = resources.GetString("suffixText.AccessibleName");
			this.suffixText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("suffixText.Anchor")));
			this.suffixText.AutoSize = ((bool)(resources.GetObject("suffixText.AutoSize")));
			this.suffixText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("suffixText.BackgroundImage")));
			this.suffixText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("suffixText.Dock")));
			this.suffixText.Enabled = ((bool)(resources.GetObject("suffixText.Enabled")));
			this.suffixText.Font = ((System.Drawing.Font)(resources.GetObject("suffixText.Font")));
			this.suffixText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("suffixText.ImeMode")));
			this.suffixText.Location = ((System.Drawing.Point)(resources.GetObject("suffixText.Location")));
			this.suffixText.MaxLength = ((int)(resources.GetObject("suffixText.MaxLength")));
			this.suffixText.Multiline = ((bool)(resources.GetObject("suffixText.Multiline")));
			this.suffixText.Name = "suffixText";
			this.suffixText.PasswordChar = ((char)(resources.GetObject("suffixText.PasswordChar")));
			this.suffixText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("suffixText.RightToLeft")));
			this.suffixText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("suffixText.ScrollBars")));
			this.suffixText.Size = ((System.Drawing.Size)(resources.GetObject("suffixText.Size")));
			this.suffixText.TabIndex = ((int)(resources.GetObject("suffixText.TabIndex")));
			this.suffixText.Text = resources.GetString("suffixText.Text");
			this.suffixText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("suffixText.TextAlign")));
			this.suffixText.Visible = ((bool)(resources.GetObject("suffixText.Visible")));
			this.suffixText.WordWrap = ((bool)(resources.GetObject("suffixText.WordWrap")));
			// 
			// suffixLabel
			// 
			this.suffixLabel.AccessibleDescription = resources.GetString("suffixLabel.AccessibleDescription");
			this.suffixLabel.AccessibleName = resources.GetString("suffixLabel.AccessibleName");
			this.suffixLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("suffixLabel.Anchor")));
			this.suffixLabel.AutoSize = ((bool)(resources.GetObject("suffixLabel.AutoSize")));
			this.suffixLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("suffixLabel.Dock")));
			this.suffixLabel.Enabled = ((bool)(resources.GetObject("suffixLabel.Enabled")));
			this.suffixLabel.Font = ((System.Drawing.Font)(resources.GetObject("suffixLabel.Font")));
			this.suffixLabel.Image = ((System.Drawing.Image)(resources.GetObject("suffixLabel.Image")));
			this.suffixLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("suffixLabel.ImageAlign")));
			this.suffixLabel.ImageIndex = ((int)(resources.GetObject("suffixLabel.ImageIndex")));
			this.suffixLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("suffixLabel.ImeMode")));
			this.suffixLabel.Location = ((System.Drawing.Point)(resources.GetObject("suffixLabel.Location")));
			this.suffixLabel.Name = "suffixLabel";
			this.suffixLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("suffixLabel.RightToLeft")));
			this.suffixLabel.Size = ((System.Drawing.Size)(resources.GetObject("suffixLabel.Size")));
			this.suffixLabel.TabIndex = ((int)(resources.GetObject("suffixLabel.TabIndex")));
			this.suffixLabel.Text = resources.GetString("suffixLabel.Text");
			this.suffixLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("suffixLabel.TextAlign")));
			this.suffixLabel.Visible = ((bool)(resources.GetObject("suffixLabel.Visible")));
			// 
			// dns2Text
			// 
			this.dns2Text.AccessibleDescription = resources.GetString("dns2Text.AccessibleDescription");
			this.dns2Text.AccessibleName = resources.GetString("dns2Text.AccessibleName");
			this.dns2Text.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dns2Text.Anchor")));
			this.dns2Text.AutoSize = ((bool)(resources.GetObject("dns2Text.AutoSize")));
			this.dns2Text.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dns2Text.BackgroundImage")));
			this.dns2Text.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dns2Text.Dock")));
			this.dns2Text.Enabled = ((bool)(resources.GetObject("dns2Text.Enabled")));
			this.dns2Text.Font = ((System.Drawing.Font)(resources.GetObject("dns2Text.Font")));
			this.dns2Text.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dns2Text.ImeMode")));
			this.dns2Text.Location = ((System.Drawing.Point)(resources.GetObject("dns2Text.Location")));
			this.dns2Text.MaxLength = ((int)(resources.GetObject("dns2Text.MaxLength")));
			this.dns2Text.Multiline = ((bool)(resources.GetObject("dns2Text.Multiline")));
			this.dns2Text.Name = "dns2Text";
			this.dns2Text.PasswordChar = ((char)(resources.GetObject("dns2Text.PasswordChar")));
			this.dns2Text.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dns2Text.RightToLeft")));
			this.dns2Text.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("dns2Text.ScrollBars")));
			this.dns2Text.Size = ((System.Drawing.Size)(resources.GetObject("dns2Text.Size")));
			this.dns2Text.TabIndex = ((int)(resources.GetObject("dns2Text.TabIndex")));
			this.dns2Text.Text = resources.GetString("dns2Text.Text");
			this.dns2Text.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("dns2Text.TextAlign")));
			this.dns2Text.Visible = ((bool)(resources.GetObject("dns2Text.Visible")));
			this.dns2Text.WordWrap = ((bool)(resources.GetObject("dns2Text.WordWrap")));
			// 
			// dns2Label
			// 
			this.dns2Label.AccessibleDescription = resources.GetString("dns2Label.AccessibleDescription");
			this.dns2Label.AccessibleName = resources.GetString("dns2Label.AccessibleName");
			this.dns2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dns2Label.Anchor")));
			this.dns2Label.AutoSize = ((bool)(resources.GetObject("dns2Label.AutoSize")));
			this.dns2Label.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dns2Label.Dock")));
			this.dns2Label.Enabled = ((bool)(resources.GetObject("dns2Label.Enabled")));
			this.dns2Label.Font = ((System.Drawing.Font)(resources.GetObject("dns2Label.Font")));
			this.dns2Label.Image = ((System.Drawing.Image)(resources.GetObject("dns2Label.Image")));
			this.dns2Label.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dns2Label.ImageAlign")));
			this.dns2Label.ImageIndex = ((int)(resources.GetObject("dns2Label.ImageIndex")));
			this.dns2Label.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dns2Label.ImeMode")));
			this.dns2Label.Location = ((System.Drawing.Point)(resources.GetObject("dns2Label.Location")));
			this.dns2Label.Name = "dns2Label";
			this.dns2Label.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dns2Label.RightToLeft")));
			this.dns2Label.Size = ((System.Drawing.Size)(resources.GetObject("dns2Label.Size")));
			this.dns2Label.TabIndex = ((int)(resources.GetObject("dns2Label.TabIndex")));
			this.dns2Label.Text = resources.GetString("dns2Label.Text");
			this.dns2Label.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dns2Label.TextAlign")));
			this.dns2Label.Visible = ((bool)(resources.GetObject("dns2Label.Visible")));
			// 
			// dns1Text
			// 
			this.dns1Text.AccessibleDescription = resources.GetString("dns1Text.AccessibleDescription");
			this.dns1Text.AccessibleName = resources.GetString("dns1Text.AccessibleName");
			this.dns1Text.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dns1Text.Anchor")));
			this.dns1Text.AutoSize = ((bool)(resources.GetObject("dns1Text.AutoSize")));
			this.dns1Text.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dns1Text.BackgroundImage")));
			this.dns1Text.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dns1Text.Dock")));
			this.dns1Text.Enabled = ((bool)(resources.GetObject("dns1Text.Enabled")));
			this.dns1Text.Font = ((System.Drawing.Font)(resources.GetObject("dns1Text.Font")));
			this.dns1Text.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dns1Text.ImeMode")));
			this.dns1Text.Location = ((System.Drawing.Point)(resources.GetObject("dns1Text.Location")));
			this.dns1Text.MaxLength = ((int)(resources.GetObject("dns1Text.MaxLength")));
			this.dns1Text.Multiline = ((bool)(resources.GetObject("dns1Text.Multiline")));
			this.dns1Text.Name = "dns1Text";
			this.dns1Text.PasswordChar = ((char)(resources.GetObject("dns1Text.PasswordChar")));
			this.dns1Text.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dns1Text.RightToLeft")));
			this.dns1Text.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("dns1Text.ScrollBars")));
			this.dns1Text.Size = ((System.Drawing.Size)(resources.GetObject("dns1Text.Size")));
			this.dns1Text.TabIndex = ((int)(resources.GetObject("dns1Text.TabIndex")));
			this.dns1Text.Text = resources.GetString("dns1Text.Text");
			this.dns1Text.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("dns1Text.TextAlign")));
			this.dns1Text.Visible = ((bool)(resources.GetObject("dns1Text.Visible")));
			this.dns1Text.WordWrap = ((bool)(resources.GetObject("dns1Text.WordWrap")));
			// 
			// dns1Label
			// 
			this.dns1Label.AccessibleDescription = resources.GetString("dns1Label.AccessibleDescription");
			this.dns1Label.AccessibleName = resources.GetString("dns1Label.AccessibleName");
			this.dns1Label.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dns1Label.Anchor")));
			this.dns1Label.AutoSize = ((bool)(resources.GetObject("dns1Label.AutoSize")));
			this.dns1Label.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dns1Label.Dock")));
			this.dns1Label.Enabled = ((bool)(resources.GetObject("dns1Label.Enabled")));
			this.dns1Label.Font = ((System.Drawing.Font)(resources.GetObject("dns1Label.Font")));
			this.dns1Label.Image = ((System.Drawing.Image)(resources.GetObject("dns1Label.Image")));
			this.dns1Label.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dns1Label.ImageAlign")));
			this.dns1Label.ImageIndex = ((int)(resources.GetObject("dns1Label.ImageIndex")));
			this.dns1Label.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dns1Label.ImeMode")));
			this.dns1Label.Location = ((System.Drawing.Point)(resources.GetObject("dns1Label.Location")));
			this.dns1Label.Name = "dns1Label";
			this.dns1Label.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dns1Label.RightToLeft")));
			this.dns1Label.Size = ((System.Drawing.Size)(resources.GetObject("dns1Label.Size")));
			this.dns1Label.TabIndex = ((int)(resources.GetObject("dns1Label.TabIndex")));
			this.dns1Label.Text = resources.GetString("dns1Label.Text");
			this.dns1Label.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dns1Label.TextAlign")));
			this.dns1Label.Visible = ((bool)(resources.GetObject("dns1Label.Visible")));
			// 
			// dhcpDnsRadio
			// 
			this.dhcpDnsRadio.AccessibleDescription = resources.GetString("dhcpDnsRadio.AccessibleDescription");
			this.dhcpDnsRadio.AccessibleName = resources.GetString("dhcpDnsRadio.AccessibleName");
			this.dhcpDnsRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dhcpDnsRadio.Anchor")));
			this.dhcpDnsRadio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("dhcpDnsRadio.Appearance")));
			this.dhcpDnsRadio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dhcpDnsRadio.BackgroundImage")));
			this.dhcpDnsRadio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dhcpDnsRadio.CheckAlign")));
			this.dhcpDnsRadio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dhcpDnsRadio.Dock")));
			this.dhcpDnsRadio.Enabled = ((bool)(resources.GetObject("dhcpDnsRadio.Enabled")));
			this.dhcpDnsRadio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("dhcpDnsRadio.FlatStyle")));
			this.dhcpDnsRadio.Font = ((System.Drawing.Font)(resources.GetObject("dhcpDnsRadio.Font")));
			this.dhcpDnsRadio.Image = ((System.Drawing.Image)(resources.GetObject("dhcpDnsRadio.Image")));
			this.dhcpDnsRadio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dhcpDnsRadio.ImageAlign")));
			this.dhcpDnsRadio.ImageIndex = ((int)(resources.GetObject("dhcpDnsRadio.ImageIndex")));
			this.dhcpDnsRadio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dhcpDnsRadio.ImeMode")));
			this.dhcpDnsRadio.Location = ((System.Drawing.Point)(resources.GetObject("dhcpDnsRadio.Location")));
			this.dhcpDnsRadio.Name = "dhcpDnsRadio";
			this.dhcpDnsRadio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dhcpDnsRadio.RightToLeft")));
			this.dhcpDnsRadio.Size = ((System.Drawing.Size)(resources.GetObject("dhcpDnsRadio.Size")));
			this.dhcpDnsRadio.TabIndex = ((int)(resources.GetObject("dhcpDnsRadio.TabIndex")));
			this.dhcpDnsRadio.Text = resources.GetString("dhcpDnsRadio.Text");
			this.dhcpDnsRadio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("dhcpDnsRadio.TextAlign")));
			this.dhcpDnsRadio.Visible = ((bool)(resources.GetObject("dhcpDnsRadio.Visible")));
			// 
			// okButton
			// 
			this.okButton.AccessibleDescription = resources.GetString("okButton.AccessibleDescription");
			this.okButton.AccessibleName = resources.GetString("okButton.AccessibleName");
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("okButton.Anchor")));
			this.okButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("okButton.BackgroundImage")));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("okButton.Dock")));
			this.okButton.Enabled = ((bool)(resources.GetObject("okButton.Enabled")));
			this.okButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("okButton.FlatStyle")));
			this.okButton.Font = ((System.Drawing.Font)(resources.GetObject("okButton.Font")));
			this.okButton.Image = ((System.Drawing.Image)(resources.GetObject("okButton.Image")));
			this.okButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("okButton.ImageAlign")));
			this.okButton.ImageIndex = ((int)(resources.GetObject("okButton.ImageIndex")));
			this.okButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("okButton.ImeMode")));
			this.okButton.Location = ((System.Drawing.Point)(resources.GetObject("okButton.Location")));
			this.okButton.Name = "okButton";
			this.okButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("okButton.RightToLeft")));
			this.okButton.Size = ((System.Drawing.Size)(resources.GetObject("okButton.Size")));
			this.okButton.TabIndex = ((int)(resources.GetObject("okButton.TabIndex")));
			this.okButton.Text = resources.GetString("okButton.Text");
			this.okButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("okButton.TextAlign")));
			this.okButton.Visible = ((bool)(resources.GetObject("okButton.Visible")));
			// 
			// cancelButton
			// 
			this.cancelButton.AccessibleDescription = resources.GetString("cancelButton.AccessibleDescription");
			this.cancelButton.AccessibleName = resources.GetString("cancelButton.AccessibleName");
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cancelButton.Anchor")));
			this.cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cancelButton.BackgroundImage")));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cancelButton.Dock")));
			this.cancelButton.Enabled = ((bool)(resources.GetObject("cancelButton.Enabled")));
			this.cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cancelButton.FlatStyle")));
			this.cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("cancelButton.Font")));
			this.cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("cancelButton.Image")));
			this.cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelButton.ImageAlign")));
			this.cancelButton.ImageIndex = ((int)(resources.GetObject("cancelButton.ImageIndex")));
			this.cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cancelButton.ImeMode")));
			this.cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("cancelButton.Location")));
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cancelButton.RightToLeft")));
			this.cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("cancelButton.Size")));
			this.cancelButton.TabIndex = ((int)(resources.GetObject("cancelButton.TabIndex")));
			this.cancelButton.Text = resources.GetString("cancelButton.Text");
			this.cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelButton.TextAlign")));
			this.cancelButton.Visible = ((bool)(resources.GetObject("cancelButton.Visible")));
			// 
			// topPanel
			// 
			this.topPanel.AccessibleDescription = resources.GetString("topPanel.AccessibleDescription");
			this.topPanel.AccessibleName = resources.GetString("topPanel.AccessibleName");
			this.topPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("topPanel.Anchor")));
			this.topPanel.AutoScroll = ((bool)(resources.GetObject("topPanel.AutoScroll")));
			this.topPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("topPanel.AutoScrollMargin")));
			this.topPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("topPanel.AutoScrollMinSize")));
			this.topPanel.BackColor = System.Drawing.Color.Transparent;
			this.topPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("topPanel.BackgroundImage")));
			this.topPanel.Controls.Add(this.brickPicture);
			this.topPanel.Controls.Add(this.welcomeLabel);
			this.topPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("topPanel.Dock")));
			this.topPanel.Enabled = ((bool)(resources.GetObject("topPanel.Enabled")));
			this.topPanel.Font = ((System.Drawing.Font)(resources.GetObject("topPanel.Font")));
			this.topPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("topPanel.ImeMode")));
			this.topPanel.Location = ((System.Drawing.Point)(resources.GetObject("topPanel.Location")));
			this.topPanel.Name = "topPanel";
			this.topPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("topPanel.RightToLeft")));
			this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
			this.topPanel.TabIndex = ((int)(resources.GetObject("topPanel.TabIndex")));
			this.topPanel.Text = resources.GetString("topPanel.Text");
			this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
			// 
			// brickPicture
			// 
			this.brickPicture.AccessibleDescription = resources.GetString("brickPicture.AccessibleDescription");
			this.brickPicture.AccessibleName = resources.GetString("brickPicture.AccessibleName");
			this.brickPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("brickPicture.Anchor")));
			this.brickPicture.BackColor = System.Drawing.Color.Transparent;
			this.brickPicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("brickPicture.BackgroundImage")));
			this.brickPicture.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("brickPicture.Dock")));
			this.brickPicture.Enabled = ((bool)(resources.GetObject("brickPicture.Enabled")));
			this.brickPicture.Font = ((System.Drawing.Font)(resources.GetObject("brickPicture.Font")));
			this.brickPicture.Image = ((System.Drawing.Image)(resources.GetObject("brickPicture.Image")));
			this.brickPicture.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("brickPicture.ImeMode")));
			this.brickPicture.Location = ((System.Drawing.Point)(resources.GetObject("brickPicture.Location")));
			this.brickPicture.Name = "brickPicture";
			this.brickPicture.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("brickPicture.RightToLeft")));
			this.brickPicture.Size = ((System.Drawing.Size)(resources.GetObject("brickPicture.Size")));
			this.brickPicture.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("brickPicture.SizeMode")));
			this.brickPicture.TabIndex = ((int)(resources.GetObject("brickPicture.TabIndex")));
			this.brickPicture.TabStop = false;
			this.brickPicture.Text = resources.GetString("brickPicture.Text");
			this.brickPicture.Visible = ((bool)(resources.GetObject("brickPicture.Visible")));
			// 
			// welcomeLabel
			// 
			this.welcomeLabel.AccessibleDescription = resources.GetString("welcomeLabel.AccessibleDescription");
			this.welcomeLabel.AccessibleName = resources.GetString("welcomeLabel.AccessibleName");
			this.welcomeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("welcomeLabel.Anchor")));
			this.welcomeLabel.AutoSize = ((bool)(resources.GetObject("welcomeLabel.AutoSize")));
			this.welcomeLabel.BackColor = System.Drawing.Color.Transparent;
			this.welcomeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("welcomeLabel.Dock")));
			this.welcomeLabel.Enabled = ((bool)(resources.GetObject("welcomeLabel.Enabled")));
			this.welcomeLabel.Font = ((System.Drawing.Font)(resources.GetObject("welcomeLabel.Font")));
			this.welcomeLabel.ForeColor = System.Drawing.Color.White;
			this.welcomeLabel.Image = ((System.Drawing.Image)(resources.GetObject("welcomeLabel.Image")));
			this.welcomeLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("welcomeLabel.ImageAlign")));
			this.welcomeLabel.ImageIndex = ((int)(resources.GetObject("welcomeLabel.ImageIndex")));
			this.welcomeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("welcomeLabel.ImeMode")));
			this.welcomeLabel.Location = ((System.Drawing.Point)(resources.GetObject("welcomeLabel.Location")));
			this.welcomeLabel.Name = "welcomeLabel";
			this.welcomeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("welcomeLabel.RightToLeft")));
			this.welcomeLabel.Size = ((System.Drawing.Size)(resources.GetObject("welcomeLabel.Size")));
			this.welcomeLabel.TabIndex = ((int)(resources.GetObject("welcomeLabel.TabIndex")));
			this.welcomeLabel.Text = resources.GetString("welcomeLabel.Text");
			this.welcomeLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("welcomeLabel.TextAlign")));
			this.welcomeLabel.Visible = ((bool)(resources.GetObject("welcomeLabel.Visible")));
			// 
			// NetworkSettingsDlg
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.dnsPanel);
			this.Controls.Add(this.ipPanel);
			this.Controls.Add(this.introLabel);
			this.Controls.Add(this.topPanel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "NetworkSettingsDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.staticGroup.ResumeLayout(false);
			this.ipPanel.ResumeLayout(false);
			this.dnsPanel.ResumeLayout(false);
			this.staticDnsGroup.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
