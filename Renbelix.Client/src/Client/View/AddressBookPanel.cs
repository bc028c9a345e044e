/*
 * Shows an address book node's contacts in a grid and turns panel commands into changes on that
 * node. QueryContext sets each command's state from how many rows are selected, and passes the
 * cases it leaves open to the base panel. ExecuteCommand then works through AddressBookNode, which
 * is the attached node cast to that type.
 */
namespace Renbelix.Client.View
{
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Janus.Windows.GridEX;
	using DevComponents.DotNetBar;
	using Renbelix.Client.Doc;
	using Renbelix.Client;
	using Renbelix.Client.Forms;

	/// <summary>
	/// Summary description for AddressBookPanel.
	/// </summary>
	public class AddressBookPanel : GridPanel
	{
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AddressBookPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set after InitializeComponent; these two values are also the ones the add and edit
			// dialogs read and write.
			this.Columns = new string[] { "DisplayName", "Email" };
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		/// <summary>
		/// Activating a row runs addressEdit, which acts on the current selection rather than on
		/// the node passed in.
		/// </summary>
		protected override void OnNodeActivated(ENode node)
		{
			ExecuteCommand("addressEdit");
		}

		public override void Attach(ENode node)
		{
			base.Attach (node);
		}

		public override void Detach()
		{
			base.Detach ();
		}

		/// <summary>
		/// For example, with three rows selected, addressEdit is Disabled, addressDeleteSelected is
		/// Normal, and addressDelete falls through to the base state.
		/// </summary>
		public override TaskState QueryContext(string element)
		{
			ENode[] selectedNodes = SelectedNodes;
			bool empty = (selectedNodes.Length == 0);
			bool multi = (selectedNodes.Length > 1);
			bool single = (selectedNodes.Length == 1);

			switch(element)
			{
				case "welcomeAddressBook":
					return TaskState.Selected;

				case "addressImport":
					break;

				case "addressAdd":
				case "addressBookGroup":
					return TaskState.Normal;
				case "addressEdit":
					return single ? TaskState.Normal : TaskState.Disabled;
				case "addressDelete":
					if (single) return TaskState.Normal;
					// With two or more rows selected, the state of addressDelete is left to the
					// base class.
					if (!empty) break;
					return TaskState.Disabled;
				case "addressShare":
					// Sharing needs at least one selected row and a sharing node on the root.
					if (empty || RootNode.SharingNode == null) return TaskState.Disabled;
					return TaskState.Normal;
				case "addressDeleteSelected":
					if (multi) return TaskState.Normal;
					break;
			}

			return base.QueryContext (element);
		}

		public override void ExecuteCommand(string command)
		{
			switch(command)
			{
				case "addressDelete":
				case "addressDeleteSelected":
                    // Selected nodes that are not contacts are skipped.
                    foreach (ENode node in this.SelectedNodes)
                    {
                        ContactNode contact = node as ContactNode;
                        if (contact != null)
                        {
                            AddressBookNode.ClearContact(contact);
                        }
                    }
					break;

				case "addressAdd":
                    NewContactDlg dlg = new NewContactDlg();
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        AddressBookNode.AddContact(dlg.ContactName, dlg.ContactEmail);
                    }
					break;
				case "addressEdit":
					// Assumes at least one selected row; QueryContext enables this command only
					// when exactly one row is selected.
					ContactNode contactNode = SelectedNodes[0] as ContactNode;
					if (contactNode == null) break;

					NewContactDlg dlg2 = new NewContactDlg();
					dlg2.ContactName = contactNode.DisplayName;
					dlg2.ContactEmail = contactNode.Email;
					if (dlg2.ShowDialog(this) != DialogResult.OK) break;
					// If neither field changed, the contact is not removed and added again.
					if (dlg2.ContactName == contactNode.DisplayName && dlg2.ContactEmail == contactNode.Email) break;

					// An edit removes the old contact and then adds a new one, so the edited entry
					// is a new node.
					AddressBookNode.ClearContact(contactNode);
					AddressBookNode.AddContact(dlg2.ContactName, dlg2.ContactEmail);
					break;
				case "addressShare":
					ArrayList SelectedEmails = new ArrayList();
                    foreach (ENode node in this.SelectedNodes)
                    {
                        // Unlike the delete path, this cast has no check, so every selected node
                        // is expected to be a contact.
                        ContactNode contact = (ContactNode)node;
                        SelectedEmails.Add(contact.Email);
                    }
					EditShareForm edit = new EditShareForm(RootNode.SharingNode);
					string [] selectedEmailsString = (string []) SelectedEmails.ToArray(typeof(string));
					edit.RemoteUsers = selectedEmailsString;
					// The form opens without blocking, with the selected emails filled in as
					// remote users.
					edit.Show();
					break;
				case "addressImport":
				default:
					base.ExecuteCommand (command);
					break;
			}
		}

		public AddressBookNode AddressBookNode
		{
			// A direct cast, so attaching a node of another type makes this getter throw
			// InvalidCastException.
			get { return (AddressBookNode) Node; }
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddressBookPanel));
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			// 
			// topPanel
			// 
			this.topPanel.AccessibleDescription = ((string)(resources.GetObject("topPanel.AccessibleDescription")));
			this.topPanel.AccessibleName = ((string)(resources.GetObject("topPanel.AccessibleName")));
			this.topPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("topPanel.Anchor")));
			this.topPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("topPanel.BackgroundImage")));
			this.topPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("topPanel.Dock")));
			this.topPanel.Enabled = ((bool)(resources.GetObject("topPanel.Enabled")));
			this.topPanel.Font = ((System.Drawing.Font)(resources.GetObject("topPanel.Font")));
			this.topPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("topPanel.ImeMode")));
			this.topPanel.Location = ((System.Drawing.Point)(resources.GetObject("topPanel.Location")));
			this.topPanel.Name = "topPanel";
			this.topPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("topPanel.RightToLeft")));
			this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
			this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
			this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
			// 
			// AddressBookPanel
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "AddressBookPanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = "Address Book";
		}


		protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
		{
			// Changes raised by any node other than the attached one are ignored.
			if (node != this.Node) return;

			switch(property)
			{
				case "DiscoverCount": break;
			}
		}
	}
}
