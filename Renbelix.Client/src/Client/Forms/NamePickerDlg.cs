/*
 * Builds a checklist of the address book's contacts and keeps their addresses in a list that runs
 * parallel to the rows, so a row's index finds its address. Friends reads the checked rows'
 * addresses and, when set, checks rows, adding rows for unknown addresses.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Renbelix.Client.Doc;
using Renbelix.Res;

namespace Renbelix.Client.Forms
{
	/// <summary>
	/// Picks the people to share with from the address book. Friends are their e-mail addresses;
	/// addresses that the address book lacks are listed too, so none is lost.
	/// </summary>
	public class NamePickerDlg : BaseForm
	{
		private CheckedListBox nameList;
		/// <summary>
		/// Holds each row's address at the same index as its row in nameList; AddName is the only
		/// place that appends, so the two stay aligned.
		/// </summary>
		private ArrayList emails = new ArrayList();

		public NamePickerDlg()
		{
			DialogLayout layout = new DialogLayout(this, Resources.GetString("NamePickerDlg.Title"));
			layout.Label(Resources.GetString("NamePickerDlg.Prompt"), 1);
			nameList = (CheckedListBox)layout.Add(new CheckedListBox(), 200);
			nameList.CheckOnClick = true;
			Button[] buttons = layout.Buttons("Generic.OK", "Generic.Cancel");
			buttons[0].DialogResult = DialogResult.OK;
			buttons[1].DialogResult = DialogResult.Cancel;

			// Reaches the address book through the client entity's main window; when there is no
			// book, the list starts empty.
			AddressBookNode book = ((ClientEntity)Engine.GetLocalEntity("ClientEntity")).MainForm.RootNode.AddressBookNode;
			if (book != null)
			{
				foreach (var node in book.Children)
				{
					ContactNode contact = node as ContactNode;
					if (contact != null)
						AddName(string.Format("{0} <{1}>", contact.DisplayName, contact.Email), contact.Email);
				}
			}
		}

		public string[] Friends
		{
			get
			{
				ArrayList friends = new ArrayList();
				// Maps each checked row back to its address through the shared index.
				foreach (int i in nameList.CheckedIndices)
					friends.Add(emails[i]);
				return (string[])friends.ToArray(typeof(string));
			}
			set
			{
				for (int i = 0; i < emails.Count; i++)
					nameList.SetItemChecked(i, false);
				// For example, an address missing from the book gets a row showing just that
				// address, which is then checked; Contains keeps a repeated address from adding a
				// second row.
				foreach (string email in value)
				{
					if (!emails.Contains(email))
						AddName(email, email);
					nameList.SetItemChecked(emails.IndexOf(email), true);
				}
			}
		}

		private void AddName(string text, string email)
		{
			emails.Add(email);
			nameList.Items.Add(text);
		}
	}
}
