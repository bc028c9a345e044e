/*
 * Gets an optional access password from two text boxes whose TextChanged events, wired in the
 * designer, call CheckPwdMatch to set isCompleted and toggle the match or mismatch label.
 */
using System;
using System.Windows.Forms;

namespace Renbelix.Client.Forms.Wizard.Panels
{
    public partial class RestorePasswordPanel : BaseWizardPanel
    {
        public RestorePasswordPanel()
        {
            InitializeComponent();

            wantMoreInfoButton = true;

            SetPanelImage("Key_48_{0}.png");
            messageRtf.Rtf = GetPanelResourceString("RestorePasswordPanel", "Message.RTF");
        }

        public override bool OnNavigateEnter()
        {
            CheckPwdMatch();
            isVisited = true;
            return true;
        }

        private void CheckPwdMatch()
        {
            // Two empty boxes count as a match, so the panel is complete when no password is
            // entered.
            var isMatched = passwordText.Text == verifyText.Text;

            isCompleted = isMatched;

            if (passwordText.Text.Length == 0 && verifyText.Text.Length == 0)
            {
                pwdMatchMsg.Visible = pwdMismatchMsg.Visible = false;
            }
            else
            {
                pwdMatchMsg.Visible = isMatched;
                pwdMismatchMsg.Visible = !isMatched;
            }
        }

        public string Password
        {
            get { return passwordText.Text; }
            // Both boxes get the same value, so they match; each assignment fires TextChanged and
            // reruns the check.
            set { passwordText.Text = verifyText.Text = value; }
        }

        private void passwordText_TextChanged(object sender, EventArgs e)
        {
            CheckPwdMatch();
        }
    }
}
