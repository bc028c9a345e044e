/*
 * Collects a contact's name and e-mail address. The OK button checks the trimmed address and keeps
 * the dialog open, with an error shown, until the address passes.
 */
using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Asks for an address book entry's name and e-mail address. It closes with OK only on an
	/// address that Resources.CheckAddress accepts.
	/// </summary>
	public class NewContactDlg : BaseForm
	{
		private TextBox nameText;
		private TextBox emailText;
		private Label errorLabel;

		public NewContactDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("NewContactDlg.Title"));
			nameText = layout.TextBox(Resources.GetString("NewContactDlg.Name"), false);
			emailText = layout.TextBox(Resources.GetString("NewContactDlg.Email"), false);
			errorLabel = layout.ErrorLabel();
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			// OK gets a click handler instead of a DialogResult, so the dialog closes only when
			// the handler sets one.
			buttons[0].Click += new EventHandler(okButton_Click);
			buttons[1].DialogResult = DialogResult.Cancel;
		}

		public string ContactName
		{
			// Both getters trim, so callers and the address check see the text without surrounding
			// spaces.
			get { return nameText.Text.Trim(); }
			set { nameText.Text = value; }
		}

		public string ContactEmail
		{
			get { return emailText.Text.Trim(); }
			set { emailText.Text = value; }
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (!Resources.CheckAddress(ContactEmail))
			{
				errorLabel.Text = Resources.GetString("Dialog.BadAddress");
				return;
			}
			// Clears any earlier error, then setting DialogResult closes the modal dialog.
			errorLabel.Text = string.Empty;
			DialogResult = DialogResult.OK;
		}
	}
}
