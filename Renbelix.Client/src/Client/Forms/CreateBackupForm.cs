using System;
using System.Windows.Forms;

using Renbelix.Client.Doc;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Asks for the name of a new backup of a folder, and hands name, folder and restore info to
	/// whoever creates it.
	/// </summary>
	public class CreateBackupForm : BaseForm
	{
		public delegate void CreateBackupHandler(string name, string path, RestoreInfo restoreInfo);

		/// <summary>
		/// Raised when the user accepts the name.
		/// </summary>
		public event CreateBackupHandler CreateBackup;

		private string path;
		private RestoreInfo restoreInfo;
		private TextBox nameText;

		public CreateBackupForm(BackupsNode backups, string path, RestoreInfo restoreInfo)
		{
			this.path = path;
			this.restoreInfo = restoreInfo;

			DialogLayout layout = new DialogLayout(this, Resources.GetString("CreateBackupForm.Title"));
			nameText = layout.TextBox(Resources.Format("CreateBackupForm.Prompt", path), false);
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			buttons[0].Click += new EventHandler(okButton_Click);
			buttons[1].Click += new EventHandler(cancelButton_Click);

			// The name offered is the restore info's, else the folder's (the root's is its path),
			// numbered when another backup already has it.
			string folder = path.TrimEnd('\\', '/');
			string name = (restoreInfo != null && restoreInfo.DisplayName != null)
				? restoreInfo.DisplayName : folder.Substring(folder.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			if (name.Length == 0)
				name = path;
			string offered = name;
			for (int n = 2; backups != null && IsTaken(backups, offered); n++)
				offered = string.Format("{0} ({1})", name, n);
			nameText.Text = offered;
		}

		private static bool IsTaken(BackupsNode backups, string name)
		{
			foreach (var backup in backups.Children)
			{
				if (backup.DisplayName == name)
					return true;
			}
			return false;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (CreateBackup != null)
				CreateBackup(nameText.Text.Trim(), path, restoreInfo);
			Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
