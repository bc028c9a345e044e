using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Asks for the e-mail address to register the account with, offering the addresses already
	/// known to the appliance. It closes with OK only on an address that Resources.CheckAddress
	/// accepts.
	/// </summary>
	public class RegisterDlg : BaseForm
	{
		private ComboBox addressBox;
		private Label errorLabel;

		public RegisterDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("RegisterDlg.Title"));
			layout.Label(Resources.GetString("RegisterDlg.Prompt"), 2);
			addressBox = (ComboBox)layout.Add(new ComboBox(), 22);
			errorLabel = layout.ErrorLabel();
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			buttons[0].Click += new EventHandler(okButton_Click);
			buttons[1].Click += new EventHandler(cancelButton_Click);
		}

		/// <summary>
		/// The addresses offered in the list; the first is filled in.
		/// </summary>
		public string[] EmailOptions
		{
			get
			{
				string[] options = new string[addressBox.Items.Count];
				addressBox.Items.CopyTo(options, 0);
				return options;
			}
			set
			{
				addressBox.Items.Clear();
				addressBox.Items.AddRange(value);
				if (value.Length > 0)
					addressBox.SelectedIndex = 0;
			}
		}

		public string EmailAddress
		{
			get { return addressBox.Text.Trim(); }
		}

		// The dialog is shown modeless, so both buttons close it themselves; its owner reads
		// DialogResult when it has closed.
		private void okButton_Click(object sender, EventArgs e)
		{
			if (!Resources.CheckAddress(EmailAddress))
			{
				errorLabel.Text = Resources.GetString("Dialog.BadAddress");
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
