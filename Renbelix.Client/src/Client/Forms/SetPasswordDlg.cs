using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Asks for the current restore password and a new one, twice. It closes with OK only when both
	/// entries of the new password are the same; the appliance checks the current one.
	/// </summary>
	public class SetPasswordDlg : BaseForm
	{
		private TextBox oldText;
		private TextBox newText;
		private TextBox confirmText;
		private Label errorLabel;

		public SetPasswordDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("SetPasswordDlg.Title"));
			oldText = layout.TextBox(Resources.GetString("SetPasswordDlg.Old"), true);
			newText = layout.TextBox(Resources.GetString("SetPasswordDlg.New"), true);
			confirmText = layout.TextBox(Resources.GetString("SetPasswordDlg.Confirm"), true);
			errorLabel = layout.ErrorLabel();
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			buttons[0].Click += new EventHandler(okButton_Click);
			buttons[1].DialogResult = DialogResult.Cancel;
		}

		public string OldPassword
		{
			get { return oldText.Text; }
		}

		public string Password
		{
			get { return newText.Text; }
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (newText.Text != confirmText.Text)
			{
				errorLabel.Text = Resources.GetString("SetPasswordDlg.Mismatch");
				return;
			}
			errorLabel.Text = string.Empty;
			DialogResult = DialogResult.OK;
		}
	}
}
