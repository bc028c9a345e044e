using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Asks whether to replace an existing file: Yes, No, Cancel, or Yes to All, which answers Yes
	/// and sets YesAll so the caller stops asking.
	/// </summary>
	public class ConfirmFileReplaceDlg : BaseForm
	{
		private Label messageLabel;
		private bool yesAll = false;

		public ConfirmFileReplaceDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("Global.ProductName"));
			messageLabel = layout.Label(string.Empty, 4);
			Button[] buttons = layout.Buttons("Generic.Yes", "Generic.YesAll", "Generic.No", "Generic.Cancel");
			buttons[0].DialogResult = DialogResult.Yes;
			buttons[1].DialogResult = DialogResult.Yes;
			buttons[1].Click += new EventHandler(yesAllButton_Click);
			buttons[2].DialogResult = DialogResult.No;
			buttons[3].DialogResult = DialogResult.Cancel;
		}

		public string Message
		{
			get { return messageLabel.Text; }
			set { messageLabel.Text = value; }
		}

		public bool YesAll
		{
			get { return yesAll; }
		}

		private void yesAllButton_Click(object sender, EventArgs e)
		{
			yesAll = true;
		}
	}
}
