using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Tells the user, once, that remote access to the backups is on by default, and lets the user
	/// turn it off.
	/// </summary>
	public class AccessDefaultDlg : BaseForm
	{
		private CheckBox optOutCheck;

		public AccessDefaultDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("AccessDefaultDlg.Title"));
			layout.Label(Resources.GetString("AccessDefaultDlg.Text"), 3);
			optOutCheck = (CheckBox)layout.Add(new CheckBox(), 22);
			optOutCheck.Text = Resources.GetString("AccessDefaultDlg.OptOut");
			layout.Buttons("Generic.OK")[0].DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Whether the user turned remote access off.
		/// </summary>
		public bool OptOut
		{
			get { return optOutCheck.Checked; }
		}
	}
}
