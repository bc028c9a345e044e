using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Renbelix.Client.Forms;
using Renbelix.Client.Util;
using Xunit;

namespace Renbelix.Tests
{
	/// <summary>
	/// The dialogs' checks, through their own OK buttons on shown forms (WinForms under Mono needs
	/// a display: run the tests under xvfb-run).
	/// </summary>
	public class DialogTests
	{
		// Types the texts into the dialog's fields in order and presses its OK button.
		static void Enter(Form dlg, params string[] texts)
		{
			Control[] fields = dlg.Controls.Cast<Control>().Where(c => c is TextBox || c is ComboBox).ToArray();
			for (int i = 0; i < texts.Length; i++)
				fields[i].Text = texts[i];
			((Button)dlg.AcceptButton).PerformClick();
		}

		[Fact]
		public void RegisterDlgClosesWithOKOnlyOnAnAddressThatCheckAddressAccepts()
		{
			RegisterDlg dlg = new RegisterDlg();
			// What the main window reads when the dialog has closed
			DialogResult closedWith = DialogResult.None;
			string address = null;
			dlg.Closed += delegate { closedWith = dlg.DialogResult; address = dlg.EmailAddress; };
			dlg.EmailOptions = new string[] { "someone at example.com" };
			dlg.Show();

			Enter(dlg);
			Assert.True(dlg.Visible);
			Enter(dlg, "someone@example.com");
			Assert.Equal(DialogResult.OK, closedWith);
			Assert.Equal("someone@example.com", address);
		}

		[Fact]
		public void SetPasswordDlgRefusesTwoDifferentEntriesOfTheNewPassword()
		{
			using (SetPasswordDlg dlg = new SetPasswordDlg())
			{
				dlg.Show();
				Enter(dlg, "old", "new", "neu");
				Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
				Enter(dlg, "old", "new", "new");
				Assert.Equal(DialogResult.OK, dlg.DialogResult);
				Assert.Equal("old", dlg.OldPassword);
				Assert.Equal("new", dlg.Password);
			}
		}

		[Fact]
		public void TheSuggestedBackupsLeaveOutOnlyAFolderInsideAnotherSelectedOne()
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "<Data>"
				+ "<Folder displayName=\"Docs\" csidl_hex=\"5\" pathFormat=\"{0}/Docs\" selected=\"true\"/>"
				+ "<Folder displayName=\"Docs2\" csidl_hex=\"5\" pathFormat=\"{0}/Docs2\" selected=\"true\"/>"
				+ "<Folder displayName=\"Old\" csidl_hex=\"5\" pathFormat=\"{0}/Docs/Old\" selected=\"true\"/>"
				+ "</Data>");
			RecommendedBackupsManager suggested = new RecommendedBackupsManager();
			suggested.InitFromXMLFile(file);
			File.Delete(file);

			Assert.Equal(new string[] { home + "/Docs", home + "/Docs2" }, suggested.SelectedPaths.OrderBy(p => p));
		}
	}
}
