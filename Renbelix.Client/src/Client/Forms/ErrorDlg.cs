using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Tells the user of an error that stops the client, with the details for a support request.
	/// </summary>
	public class ErrorDlg : BaseForm
	{
		private Label messageLabel;
		private TextBox detailsText;

		public ErrorDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("Global.ProductName"));
			messageLabel = layout.Label(string.Empty, 3);
			detailsText = (TextBox)layout.Add(new TextBox(), 160);
			detailsText.Multiline = true;
			detailsText.ReadOnly = true;
			detailsText.ScrollBars = ScrollBars.Both;
			layout.Buttons("Generic.OK")[0].DialogResult = DialogResult.OK;
		}

		public string ErrorMessage
		{
			get { return messageLabel.Text; }
			set { messageLabel.Text = value; }
		}

		public string ErrorDetails
		{
			get { return detailsText.Text; }
			set { detailsText.Text = value; }
		}
	}
}
