using System;
using System.Windows.Forms;

using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Tells the user that this account may not open the backup.
	/// </summary>
	public class NoPermissionDlg : BaseForm
	{
		public NoPermissionDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("Global.ProductName"));
			layout.Label(Resources.GetString("NoPermissionDlg.Text"), 2);
			layout.Buttons("Generic.OK")[0].DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Shows the message modally over the owner, which may be null.
		/// </summary>
		public static new void Show(IWin32Window owner)
		{
			using (NoPermissionDlg dlg = new NoPermissionDlg())
			{
				dlg.ShowDialog(owner);
			}
		}
	}
}
