namespace Renbelix.Client.Forms.Wizard.Panels
{
    partial class RestorePasswordPanel
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestorePasswordPanel));
            this.verifyText = new System.Windows.Forms.TextBox();
            this.passwordText = new System.Windows.Forms.TextBox();
            this.verifyLabel = new System.Windows.Forms.Label();
            this.newLabel = new System.Windows.Forms.Label();
            this.pwdMatchMsg = new System.Windows.Forms.Label();
            this.pwdMismatchMsg = new System.Windows.Forms.Label();
            this.messageRtf = new Renbelix.Client.Forms.Wizard.Controls.TransparentRichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // verifyText
            // 
            resources.ApplyResources(this.verifyText, "verifyText");
            this.verifyText.Name = "verifyText";
            this.verifyText.TextChanged += new System.EventHandler(this.passwordText_TextChanged);
            // 
            // passwordText
            // 
            resources.ApplyResources(this.passwordText, "passwordText");
            this.passwordText.Name = "passwordText";
            this.passwordText.TextChanged += new System.EventHandler(this.passwordText_TextChanged);
            // 
            // verifyLabel
            // 
            resources.ApplyResources(this.verifyLabel, "verifyLabel");
            this.verifyLabel.BackColor = System.Drawing.Color.Transparent;
            this.verifyLabel.Name = "verifyLabel";
            // 
            // newLabel
            // 
            resources.ApplyResources(this.newLabel, "newLabel");
            this.newLabel.BackColor = System.Drawing.Color.Transparent;
            this.newLabel.Name = "newLabel";
            // 
            // pwdMatchMsg
            // 
            resources.ApplyResources(this.pwdMatchMsg, "pwdMatchMsg");
            this.pwdMatchMsg.BackColor = System.Drawing.Color.Transparent;
            this.pwdMatchMsg.Name = "pwdMatchMsg";
            // 
            // pwdMismatchMsg
            // 
            resources.ApplyResources(this.pwdMismatchMsg, "pwdMismatchMsg");
            this.pwdMismatchMsg.BackColor = System.Drawing.Color.Transparent;
            this.pwdMismatchMsg.Name = "pwdMismatchMsg";
            // 
            // messageRtf
            // 
            this.messageRtf.BackColor = System.Drawing.Color.White;
            this.messageRtf.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.messageRtf.DetectUrls = false;
            resources.ApplyResources(this.messageRtf, "messageRtf");
            this.messageRtf.Name = "messageRtf";
            this.messageRtf.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Name = "label1";
            // 
            // RestorePasswordPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.messageRtf);
            this.Controls.Add(this.pwdMismatchMsg);
            this.Controls.Add(this.pwdMatchMsg);
            this.Controls.Add(this.verifyLabel);
            this.Controls.Add(this.newLabel);
            this.Controls.Add(this.verifyText);
            this.Controls.Add(this.passwordText);
            this.Name = "RestorePasswordPanel";
            this.PanelCaption = "Set an Access Password for your Local Network (Optional)";
            this.ShortName = "Access Password";
            this.Controls.SetChildIndex(this.passwordText, 0);
            this.Controls.SetChildIndex(this.verifyText, 0);
            this.Controls.SetChildIndex(this.newLabel, 0);
            this.Controls.SetChildIndex(this.verifyLabel, 0);
            this.Controls.SetChildIndex(this.pwdMatchMsg, 0);
            this.Controls.SetChildIndex(this.pwdMismatchMsg, 0);
            this.Controls.SetChildIndex(this.messageRtf, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox verifyText;
        private System.Windows.Forms.TextBox passwordText;
        private System.Windows.Forms.Label verifyLabel;
        private System.Windows.Forms.Label newLabel;
        private System.Windows.Forms.Label pwdMatchMsg;
        private Client.Forms.Wizard.Controls.TransparentRichTextBox messageRtf;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label pwdMismatchMsg;
    }
}
