using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Asks for the restore password of the backups of the given user.
	/// </summary>
	public class PasswordDlg : BaseForm
	{
		private TextBox passwordText;

		public PasswordDlg(string source)
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("PasswordDlg.Title"));
			passwordText = layout.TextBox(Resources.Format("PasswordDlg.Prompt", source), true);
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			buttons[0].DialogResult = DialogResult.OK;
			buttons[1].DialogResult = DialogResult.Cancel;
		}

		public string Password
		{
			get { return passwordText.Text; }
		}
	}
}
