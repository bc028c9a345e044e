namespace Renbelix.Client.Forms.Wizard.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    partial class LicenseKeyControl
    {
        private System.Windows.Forms.TextBox licenseText5;
        private System.Windows.Forms.TextBox licenseText4;
        private System.Windows.Forms.TextBox licenseText3;
        private System.Windows.Forms.TextBox licenseText2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox licenseText1;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        
        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(LicenseKeyControl));
            this.licenseText5 = new System.Windows.Forms.TextBox();
            this.licenseText4 = new System.Windows.Forms.TextBox();
            this.licenseText3 = new System.Windows.Forms.TextBox();
            this.licenseText2 = new System.Windows.Forms.TextBox();
            this.licenseText1 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // licenseText5
            // 
            this.licenseText5.AccessibleDescription = resources.GetString("licenseText5.AccessibleDescription");
            this.licenseText5.AccessibleName = resources.GetString("licenseText5.AccessibleName");
            this.licenseText5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("licenseText5.Anchor")));
            this.licenseText5.AutoSize = ((bool)(resources.GetObject("licenseText5.AutoSize")));
            this.licenseText5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("licenseText5.BackgroundImage")));
            this.licenseText5.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.licenseText5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("licenseText5.Dock")));
            this.licenseText5.Enabled = ((bool)(resources.GetObject("licenseText5.Enabled")));
            this.licenseText5.Font = ((System.Drawing.Font)(resources.GetObject("licenseText5.Font")));
            this.licenseText5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("licenseText5.ImeMode")));
            this.licenseText5.Location = ((System.Drawing.Point)(resources.GetObject("licenseText5.Location")));
            this.licenseText5.MaxLength = ((int)(resources.GetObject("licenseText5.MaxLength")));
            this.licenseText5.Multiline = ((bool)(resources.GetObject("licenseText5.Multiline")));
            this.licenseText5.Name = "licenseText5";
            this.licenseText5.PasswordChar = ((char)(resources.GetObject("licenseText5.PasswordChar")));
            this.licenseText5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("licenseText5.RightToLeft")));
            this.licenseText5.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("licenseText5.ScrollBars")));
            this.licenseText5.Size = ((System.Drawing.Size)(resources.GetObject("licenseText5.Size")));
            this.licenseText5.TabIndex = ((int)(resources.GetObject("licenseText5.TabIndex")));
            this.licenseText5.Text = resources.GetString("licenseText5.Text");
            this.licenseText5.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("licenseText5.TextAlign")));
            this.licenseText5.Visible = ((bool)(resources.GetObject("licenseText5.Visible")));
            this.licenseText5.WordWrap = ((bool)(resources.GetObject("licenseText5.WordWrap")));
            this.licenseText5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.licensetext_KeyDown);
            this.licenseText5.TextChanged += new System.EventHandler(this.licenseText_TextChanged);
            this.licenseText5.Enter += new System.EventHandler(this.licensetext_Enter);
            // 
            // licenseText4
            // 
            this.licenseText4.AccessibleDescription = resources.GetString("licenseText4.AccessibleDescription");
            this.licenseText4.AccessibleName = resources.GetString("licenseText4.AccessibleName");
            this.licenseText4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("licenseText4.Anchor")));
            this.licenseText4.AutoSize = ((bool)(resources.GetObject("licenseText4.AutoSize")));
            this.licenseText4.BackColor = System.Drawing.SystemColors.Window;
            this.licenseText4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("licenseText4.BackgroundImage")));
            this.licenseText4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.licenseText4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("licenseText4.Dock")));
            this.licenseText4.Enabled = ((bool)(resources.GetObject("licenseText4.Enabled")));
            this.licenseText4.Font = ((System.Drawing.Font)(resources.GetObject("licenseText4.Font")));
            this.licenseText4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("licenseText4.ImeMode")));
            this.licenseText4.Location = ((System.Drawing.Point)(resources.GetObject("licenseText4.Location")));
            this.licenseText4.MaxLength = ((int)(resources.GetObject("licenseText4.MaxLength")));
            this.licenseText4.Multiline = ((bool)(resources.GetObject("licenseText4.Multiline")));
            this.licenseText4.Name = "licenseText4";
            this.licenseText4.PasswordChar = ((char)(resources.GetObject("licenseText4.PasswordChar")));
            this.licenseText4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("licenseText4.RightToLeft")));
            this.licenseText4.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("licenseText4.ScrollBars")));
            this.licenseText4.Size = ((System.Drawing.Size)(resources.GetObject("licenseText4.Size")));
            this.licenseText4.TabIndex = ((int)(resources.GetObject("licenseText4.TabIndex")));
            this.licenseText4.Text = resources.GetString("licenseText4.Text");
            this.licenseText4.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("licenseText4.TextAlign")));
            this.licenseText4.Visible = ((bool)(resources.GetObject("licenseText4.Visible")));
            this.licenseText4.WordWrap = ((bool)(resources.GetObject("licenseText4.WordWrap")));
            this.licenseText4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.licensetext_KeyDown);
            this.licenseText4.TextChanged += new System.EventHandler(this.licenseText_TextChanged);
            this.licenseText4.Enter += new System.EventHandler(this.licensetext_Enter);
            // 
            // licenseText3
            // 
            this.licenseText3.AccessibleDescription = resources.GetString("licenseText3.AccessibleDescription");
            this.licenseText3.AccessibleName = resources.GetString("licenseText3.AccessibleName");
            this.licenseText3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("licenseText3.Anchor")));
            this.licenseText3.AutoSize = ((bool)(resources.GetObject("licenseText3.AutoSize")));
            this.licenseText3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("licenseText3.BackgroundImage")));
            this.licenseText3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.licenseText3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("licenseText3.Dock")));
            this.licenseText3.Enabled = ((bool)(resources.GetObject("licenseText3.Enabled")));
            this.licenseText3.Font = ((System.Drawing.Font)(resources.GetObject("licenseText3.Font")));
            this.licenseText3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("licenseText3.ImeMode")));
            this.licenseText3.Location = ((System.Drawing.Point)(resources.GetObject("licenseText3.Location")));
            this.licenseText3.MaxLength = ((int)(resources.GetObject("licenseText3.MaxLength")));
            this.licenseText3.Multiline = ((bool)(resources.GetObject("licenseText3.Multiline")));
            this.licenseText3.Name = "licenseText3";
            this.licenseText3.PasswordChar = ((char)(resources.GetObject("licenseText3.PasswordChar")));
            this.licenseText3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("licenseText3.RightToLeft")));
            this.licenseText3.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("licenseText3.ScrollBars")));
            this.licenseText3.Size = ((System.Drawing.Size)(resources.GetObject("licenseText3.Size")));
            this.licenseText3.TabIndex = ((int)(resources.GetObject("licenseText3.TabIndex")));
            this.licenseText3.Text = resources.GetString("licenseText3.Text");
            this.licenseText3.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("licenseText3.TextAlign")));
            this.licenseText3.Visible = ((bool)(resources.GetObject("licenseText3.Visible")));
            this.licenseText3.WordWrap = ((bool)(resources.GetObject("licenseText3.WordWrap")));
            this.licenseText3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.licensetext_KeyDown);
            this.licenseText3.TextChanged += new System.EventHandler(this.licenseText_TextChanged);
            this.licenseText3.Enter += new System.EventHandler(this.licensetext_Enter);
            // 
            // licenseText2
            // 
            this.licenseText2.AccessibleDescription = resources.GetString("licenseText2.AccessibleDescription");
            this.licenseText2.AccessibleName = resources.GetString("licenseText2.AccessibleName");
            this.licenseText2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("licenseText2.Anchor")));
            this.licenseText2.AutoSize = ((bool)(resources.GetObject("licenseText2.AutoSize")));
            this.licenseText2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("licenseText2.BackgroundImage")));
            this.licenseText2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.licenseText2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("licenseText2.Dock")));
            this.licenseText2.Enabled = ((bool)(resources.GetObject("licenseText2.Enabled")));
            this.licenseText2.Font = ((System.Drawing.Font)(resources.GetObject("licenseText2.Font")));
            this.licenseText2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("licenseText2.ImeMode")));
            this.licenseText2.Location = ((System.Drawing.Point)(resources.GetObject("licenseText2.Location")));
            this.licenseText2.MaxLength = ((int)(resources.GetObject("licenseText2.MaxLength")));
            this.licenseText2.Multiline = ((bool)(resources.GetObject("licenseText2.Multiline")));
            this.licenseText2.Name = "licenseText2";
            this.licenseText2.PasswordChar = ((char)(resources.GetObject("licenseText2.PasswordChar")));
            this.licenseText2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("licenseText2.RightToLeft")));
            this.licenseText2.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("licenseText2.ScrollBars")));
            this.licenseText2.Size = ((System.Drawing.Size)(resources.GetObject("licenseText2.Size")));
            this.licenseText2.TabIndex = ((int)(resources.GetObject("licenseText2.TabIndex")));
            this.licenseText2.Text = resources.GetString("licenseText2.Text");
            this.licenseText2.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("licenseText2.TextAlign")));
            this.licenseText2.Visible = ((bool)(resources.GetObject("licenseText2.Visible")));
            this.licenseText2.WordWrap = ((bool)(resources.GetObject("licenseText2.WordWrap")));
            this.licenseText2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.licensetext_KeyDown);
            this.licenseText2.TextChanged += new System.EventHandler(this.licenseText_TextChanged);
            this.licenseText2.Enter += new System.EventHandler(this.licensetext_Enter);
            // 
            // licenseText1
            // 
            this.licenseText1.AccessibleDescription = resources.GetString("licenseText1.AccessibleDescription");
            this.licenseText1.AccessibleName = resources.GetString("licenseText1.AccessibleName");
            this.licenseText1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("licenseText1.Anchor")));
            this.licenseText1.AutoSize = ((bool)(resources.GetObject("licenseText1.AutoSize")));
            this.licenseText1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("licenseText1.BackgroundImage")));
            this.licenseText1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.licenseText1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("licenseText1.Dock")));
            this.licenseText1.Enabled = ((bool)(resources.GetObject("licenseText1.Enabled")));
            this.licenseText1.Font = ((System.Drawing.Font)(resources.GetObject("licenseText1.Font")));
            this.licenseText1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("licenseText1.ImeMode")));
            this.licenseText1.Location = ((System.Drawing.Point)(resources.GetObject("licenseText1.Location")));
            this.licenseText1.MaxLength = ((int)(resources.GetObject("licenseText1.MaxLength")));
            this.licenseText1.Multiline = ((bool)(resources.GetObject("licenseText1.Multiline")));
            this.licenseText1.Name = "licenseText1";
            this.licenseText1.PasswordChar = ((char)(resources.GetObject("licenseText1.PasswordChar")));
            this.licenseText1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("licenseText1.RightToLeft")));
            this.licenseText1.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("licenseText1.ScrollBars")));
            this.licenseText1.Size = ((System.Drawing.Size)(resources.GetObject("licenseText1.Size")));
            this.licenseText1.TabIndex = ((int)(resources.GetObject("licenseText1.TabIndex")));
            this.licenseText1.Text = resources.GetString("licenseText1.Text");
            this.licenseText1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("licenseText1.TextAlign")));
            this.licenseText1.Visible = ((bool)(resources.GetObject("licenseText1.Visible")));
            this.licenseText1.WordWrap = ((bool)(resources.GetObject("licenseText1.WordWrap")));
            this.licenseText1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.licensetext_KeyDown);
            this.licenseText1.TextChanged += new System.EventHandler(this.licenseText_TextChanged);
            this.licenseText1.Enter += new System.EventHandler(this.licensetext_Enter);
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = resources.GetString("panel1.AccessibleDescription");
            this.panel1.AccessibleName = resources.GetString("panel1.AccessibleName");
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panel1.Anchor")));
            this.panel1.AutoScroll = ((bool)(resources.GetObject("panel1.AutoScroll")));
            this.panel1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMargin")));
            this.panel1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMinSize")));
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panel1.Dock")));
            this.panel1.Enabled = ((bool)(resources.GetObject("panel1.Enabled")));
            this.panel1.Font = ((System.Drawing.Font)(resources.GetObject("panel1.Font")));
            this.panel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panel1.ImeMode")));
            this.panel1.Location = ((System.Drawing.Point)(resources.GetObject("panel1.Location")));
            this.panel1.Name = "panel1";
            this.panel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panel1.RightToLeft")));
            this.panel1.Size = ((System.Drawing.Size)(resources.GetObject("panel1.Size")));
            this.panel1.TabIndex = ((int)(resources.GetObject("panel1.TabIndex")));
            this.panel1.Text = resources.GetString("panel1.Text");
            this.panel1.Visible = ((bool)(resources.GetObject("panel1.Visible")));
            // 
            // LicenseKeyControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.licenseText5);
            this.Controls.Add(this.licenseText4);
            this.Controls.Add(this.licenseText3);
            this.Controls.Add(this.licenseText2);
            this.Controls.Add(this.licenseText1);
            this.Controls.Add(this.panel1);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "LicenseKeyControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.Move += new System.EventHandler(this.licensekeycontrol_Moved);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
