using System;
using System.Windows.Forms;

using Renbelix.Client.Doc;
using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Tells the user that the Windows firewall blocks the port that discovery listens on, and
	/// opens it on request. The discovery panel keeps the dialog, so closing it only hides it.
	/// </summary>
	public class FirewallDlg : BaseForm
	{
		private DiscoveryNode discovery;

		public FirewallDlg(DiscoveryNode discovery)
		{
			this.discovery = discovery;
			HideDontClose = true;
			DialogLayout layout = new DialogLayout(this, Resources.GetString("Global.ProductName"));
			layout.Label(Resources.GetString("FirewallDlg.Text"), 4);
			Button[] buttons = layout.Buttons("FirewallDlg.Open", "Generic.Close");
			buttons[0].Click += new EventHandler(openButton_Click);
			buttons[1].Click += new EventHandler(closeButton_Click);
		}

		private void openButton_Click(object sender, EventArgs e)
		{
			Hide();
			discovery.OpenXPFirewall(Resources.GetString("Global.ProductName"));
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Hide();
		}
	}
}
