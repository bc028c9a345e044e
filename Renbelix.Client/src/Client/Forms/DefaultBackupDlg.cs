using System;
using System.Windows.Forms;

using Renbelix.Client.Forms.Wizard.Controls;
using Renbelix.Core.Sharing;
using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Offers the recommended folders for backup, with those already backed up checked and fixed,
	/// and hands the newly checked ones to whoever creates the backups. The main window keeps the
	/// dialog, so closing it only hides it.
	/// </summary>
	public class DefaultBackupDlg : BaseForm
	{
		public delegate void CreateBackupsHandler(string[] paths);

		/// <summary>
		/// Raised with the checked folders when the user accepts them.
		/// </summary>
		public event CreateBackupsHandler CreateBackups;

		private RecommendedBackupsControl backupsControl;

		public DefaultBackupDlg()
		{
			HideDontClose = true;
			DialogLayout layout = new DialogLayout(this, Resources.GetString("DefaultBackupDlg.Title"));
			layout.Label(Resources.GetString("DefaultBackupDlg.Prompt"), 2);
			backupsControl = (RecommendedBackupsControl)layout.Add(new RecommendedBackupsControl(), 192);
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			buttons[0].Click += new EventHandler(okButton_Click);
			buttons[1].Click += new EventHandler(cancelButton_Click);
		}

		/// <summary>
		/// Fills the list anew; the sharing engine tells which folders are already backed up.
		/// </summary>
		public void Init(FileSharing sharing)
		{
			backupsControl.Init(sharing);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Hide();
			if (CreateBackups != null)
				CreateBackups(backupsControl.SelectedPaths);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			Hide();
		}
	}
}
