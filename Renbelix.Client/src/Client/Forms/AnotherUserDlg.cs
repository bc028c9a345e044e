using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Tells the user that the client ran for another user, whose copy was closed so that it runs
	/// for this one now. The user can turn the message off for good.
	/// </summary>
	public class AnotherUserDlg : BaseForm
	{
		private ClientEntity client;
		private CheckBox hideCheck;

		public AnotherUserDlg(ClientEntity client, string otherUser)
		{
			this.client = client;
			DialogLayout layout = new DialogLayout(this, Resources.GetString("Global.ProductName"));
			layout.Label(Resources.Format("AnotherUserDlg.Text", otherUser, client.LocalUser), 3);
			hideCheck = (CheckBox)layout.Add(new CheckBox(), 22);
			hideCheck.Text = Resources.GetString("AnotherUserDlg.Hide");
			layout.Buttons("Generic.OK")[0].Click += new EventHandler(okButton_Click);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			client.HideUserSwitch = hideCheck.Checked;
			base.OnClosed(e);
		}
	}
}
