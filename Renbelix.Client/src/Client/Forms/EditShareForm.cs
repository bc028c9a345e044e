/*
 * Lets the user create or edit a monitor share: pick a folder, choose recipients in a checkable
 * tree of remote e-mail addresses and local clients and users, tick extra permissions and write a
 * message, then post the result. A caller may set Share before the form is shown. The setter
 * stores the ShareInfo and calls ExtractInfo, which does nothing until OnLoad has built the two
 * tree roots and the remoteAdd link. OnLoad then calls ExtractInfo again so the controls show the
 * share, and it applies any remote recipients buffered in remoteToAdd. On OK, the Share getter
 * rebuilds the cached ShareInfo from the controls, SanityCheck vets it, and the sharing node posts
 * it with the granting share ID. The tree handlers keep remoteAdd last under the remote root,
 * cascade ticks between clients and users, and ignore ticks made from code.
 */
using System;
using System.Resources;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Protocol;
using Renbelix.Core;
using ResourceLib = Renbelix.Res.Resources;

namespace Renbelix.Client.Forms
{
    /// <summary>
    /// The dialog keeps its state in plain fields and in the tree itself. rootNode, found from the
    /// sharing node, gives access to the RenbelixNode, to remote-access state and to the folder
    /// browser's root.
    /// </summary>
    public class EditShareForm : BaseForm
	{
		const SharePermission PermAddFiles    = SharePermission.AddFile;
		const SharePermission PermEditFile    = (SharePermission)524294;
		const SharePermission PermDownload    = (SharePermission.DownloadFiles | SharePermission.ViewFile);
		const SharePermission PermShare       = (SharePermission)1049344;
		const SharePermission PermRemote      = (SharePermission.RemoteAccess | SharePermission.ViewFile);
		const SharePermission PermSubscribe   = SharePermission.SubscribeChanges;
		/// <summary>
		/// The SharePermission getter starts from this set, so unticking both boxes still grants
		/// download, remote access and change subscription.
		/// </summary>
		const SharePermission PermDefault     = (PermDownload | PermRemote | PermSubscribe);

		/// <summary>
		/// The write box stands for this whole combination, and the setter ticks it only when every
		/// one of these bits is present.
		/// </summary>
		const SharePermission PermWriteToFolder = (PermEditFile | PermAddFiles);
		const SharePermission PermDownloadImages = SharePermission.DownloadFullImage;

		/// <summary>
		/// Holds remote recipients assigned before OnLoad has created the remote root. It stays
		/// null if none were assigned.
		/// </summary>
		string[] remoteToAdd = null;
		/// <summary>
		/// The cached object handed out by Share. It stays null until Share is set or first read,
		/// and ExtractInfo treats null as "nothing to load".
		/// </summary>
		ShareInfo shareInfo;

		/// <summary>
		/// Controls whether the user and message panels are enabled, and whether OK posts the share
		/// or only closes the form.
		/// </summary>
		bool   readOnly        = false;
		bool   settingChecks   = false;
		/// <summary>
		/// The clickable "add address" node. It is null until OnLoad, and has no parent while a new
		/// address is being edited.
		/// </summary>
		TreeNode remoteAdd   = null;
		/// <summary>
		/// Passed to PostShare. It comes from the edited share's own ID, or from the share that
		/// owns a folder picked in the browser.
		/// </summary>
		string grantingShareID = null;

		/// <summary>
		/// Set only by the SharingNode setter. Most other members reach the RenbelixNode,
		/// remote-access node and command requests through it.
		/// </summary>
		RootNode rootNode    = null;

		string monID;
		string relpath;
		string monName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label welcomeLabel;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Label folderLabel;
		private System.Windows.Forms.PictureBox folderPicture;
		private System.Windows.Forms.Panel folderPanel;
		private System.Windows.Forms.Panel userPanel;
		private System.Windows.Forms.Panel messagePanel;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.LinkLabel helpLink;
		private System.Windows.Forms.TreeView userTree;
		private System.Windows.Forms.LinkLabel addressBookLink;
		private System.Windows.Forms.PictureBox welcomePicture;
		private System.Windows.Forms.Label permLabel;
		private System.Windows.Forms.TextBox messageText;
		private System.Windows.Forms.Label recipientLabel;
		private System.Windows.Forms.Label twoLabel;
		private System.Windows.Forms.Label threeLabel;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Label oneLabel;
		private System.Windows.Forms.Label folderIntroLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Panel welcomePanel;
		private System.Windows.Forms.CheckBox permDownloadImages;
		private System.Windows.Forms.CheckBox permWriteToFolder;

		/// <summary>
		/// The sharing node is stored first because the properties and OnLoad reach the root node
		/// through it.
		/// </summary>
		public EditShareForm( SharingNode sharingNode )
		{
			// If RootNode.Of finds no root, the setter calls Close before any control exists.
			SharingNode = sharingNode;

			InitializeComponent();
            // This must follow InitializeComponent, which is where welcomePicture is created.
            welcomePicture.Image = Renbelix.Res.Resources.ShellImages.GetIcon(Renbelix.Res.Resources.ShellImages.ForSpecial("sharing"),true);
		}

		/// <summary>
		/// Each read rebuilds the cached ShareInfo from the current controls. An edited share keeps
		/// its own ID, creator IDs and Action; a new one gets fresh ones.
		/// </summary>
		public ShareInfo Share
		{
			get
			{
				if( null == shareInfo )
				{
					// A share first created here keeps the Action value ShareInfo gives by
					// default. Only the Share setter marks it as an edit.
					shareInfo = new ShareInfo();
				}

				string name;
				int sep;

				// Every share this form builds is a monitor share, whatever the type of an edited
				// share was before.
				shareInfo.ShareType   = ShareType.MonitorShare;
				if(Relpath == null || String.Empty == Relpath || "/" == Relpath)
				{
					shareInfo.Name = MonitorName;
				}
				else
				{
					// The share is named after the last segment of Relpath. For example, "/a/b/c/"
					// trims to "a/b/c", so the name becomes "c". A root or empty path falls back
					// to the monitor name.
					name = Relpath.Trim(new char[]{'/'});
					sep = name.LastIndexOf('/');
					if(sep != -1)
					{
						name = name.Substring(sep+1);
					}
					shareInfo.Name = name;
				}
				// Creator IDs are filled only when unset, so editing a share does not change who
				// created it.
				if(shareInfo.LocalCreatorID == null)
				{
					shareInfo.LocalCreatorID  = RenbelixNode.LocalUserID;
				}
				if(shareInfo.RemoteCreatorID  == 0 )
				{
					shareInfo.RemoteCreatorID = RenbelixNode.RegisteredID;
				}

				// Line endings are first collapsed to "\n" and then all expanded to "\r\n". For
				// example, "a\nb\r\nc" becomes "a\r\nb\r\nc", with no doubled "\r".
				shareInfo.Message         = messageText.Text.Replace("\r\n", "\n").Replace("\n", "\r\n");
                              
				// When MonID or Relpath is null, the value already on the ShareInfo is left in
				// place rather than cleared.
				if(MonID != null)
				{
					shareInfo.MonitorID = this.MonID;
				}

				if(Relpath != null)
				{
					shareInfo.Relpath = this.Relpath;
				}

				Tracer.FormatIf( Tracer.GUI, "Setting share '{0}' SharePermission = {1} [{2}]", MonitorName, (int)SharePermission, SharePermission );
				// This reads the form's SharePermission property, so the result is PermDefault
				// plus whatever the two boxes add.
				shareInfo.SharePermission = SharePermission;  

				// The lists are cleared before refilling, because the same ShareInfo object is
				// returned on every read.
				shareInfo.RemoteUsers.Clear();
				shareInfo.LocalClients.Clear();
				shareInfo.LocalUsers.Clear();

				// RemoteUsers falls back to remoteToAdd before the tree exists. After that it
				// lists only e-mail nodes.
				shareInfo.RemoteUsers.AddRange( RemoteUsers );
				shareInfo.LocalClients.AddRange( LocalClients );
				shareInfo.LocalUsers.AddRange( LocalUsers );

				return shareInfo;
			}
			set
			{
				// This must be set before ExtractInfo runs, which reads it. Before OnLoad has
				// built the tree, ExtractInfo returns at once and OnLoad calls it again.
				shareInfo = value;
				// Marking the share as an edit comes before ExtractInfo and before any later read
				// of Share, which returns this same object.
				shareInfo.Action = InfoAction.Edit;

				ExtractInfo();
				// The granting ID is taken from the share itself, so posting an edit refers back
				// to the share being changed.
				this.grantingShareID = shareInfo.ID;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
				// Changing the flag re-applies the panel enabling at once, whether or not the form
				// has loaded.
				CheckEnables();
			}
		}

		public SharePermission SharePermission
		{
			get
			{
				// The result always starts from PermDefault, and each ticked box adds its bits on
				// top.
				SharePermission perms = PermDefault;
 
				if(permWriteToFolder.Checked)
				{
					perms |= PermWriteToFolder;
				}

				if(permDownloadImages.Checked)
				{
					perms |= PermDownloadImages;
				}

				return perms;
			}
			// settingChecks stops permCheck_CheckedChanged from reacting while the boxes are set
			// from code.
			set
			{
				settingChecks = true;
				// The write box is ticked only when every bit of PermWriteToFolder is present, not
				// just some of them.
				this.permWriteToFolder.Checked  = ((value & PermWriteToFolder) == PermWriteToFolder);
				this.permDownloadImages.Checked =  ((value & PermDownloadImages) == PermDownloadImages );
				settingChecks = false;

				// Runs after the flag is cleared, so the panels reflect ReadOnly whatever the
				// boxes now show.
				CheckEnables();
			}
		}

		/// <summary>
		/// This copies the monitor, path and granting share from a folder picked in the browser.
		/// </summary>
		public FolderNode FolderNode
		{
			set
			{
				// Relpath is assigned after MonitorName, so the folder label ends up built from
				// both new values.
				this.MonID = value.ShareNode.ShareInfo.MonitorID;
				this.MonitorName  = value.ShareNode.ShareInfo.Name;
				this.Relpath  = value.Relpath;
				// A folder picked in the browser makes its owning share the granting share.
				this.grantingShareID = value.ShareNode.ShareInfo.ID;
			}
		}

		public string MonitorName
		{
			get
			{
				return this.monName;
			}
			set
			{
				monName = value;
				// The label reads "[name]/relpath" with the trailing slashes trimmed. For example,
				// a root path gives "[Docs]" rather than "[Docs]/".
				folderLabel.Text = string.Format("[{0}]/{1}",MonitorName,Relpath).TrimEnd(new char[]{'/'});
			}
		}

		public string MonID
		{
			get
			{
				return this.monID;
			}
			set
			{
				// Unlike MonitorName and Relpath, this setter does not touch the folder label.
				monID = value;
			}
		}

		public string Relpath
		{
			get
			{
				return this.relpath;
			}
			set
			{
				relpath = value;
				// This is the same label format as in MonitorName, so whichever of the two is set
				// last leaves the label current.
				folderLabel.Text = string.Format("[{0}]/{1}",MonitorName,Relpath).TrimEnd(new char[]{'/'});
			}
		}

		/// <summary>
		/// The tree keeps a fixed layout: Nodes[0] is the remote root, whose last child is the
		/// remoteAdd link while it is attached, and Nodes[1] is the local root. E-mail nodes are
		/// the only ones with a null Tag.
		/// </summary>
		public string[] RemoteUsers
		{
			get
			{
				// Before OnLoad builds the tree, recipients are kept in remoteToAdd, and OnLoad
				// applies them later.
				if(userTree.Nodes.Count == 0)
				{
					return remoteToAdd;
				}
				TreeNode root = userTree.Nodes[0];
				// The initial capacity leaves out one node for the remoteAdd link that normally
				// sits at the end.
				ArrayList remotes = new ArrayList(root.Nodes.Count-1);
				foreach(TreeNode node in root.Nodes)
				{
					// Only e-mail nodes have a null Tag, so the root's link node (Tag "remoteAdd")
					// is skipped here.
					if(node.Tag == null)
					{
						remotes.Add(node.Text);
					}
				}
				// Addresses come out in tree order, which is the order they were inserted above
				// the link.
				return (string[])remotes.ToArray(typeof(string));
			}
			set
			{
				// The value is held until OnLoad creates the remote root.
				if(userTree.Nodes.Count == 0)
				{
					this.remoteToAdd = value;
					return;
				}

				TreeNode root = userTree.Nodes[0];

				// clear out incumbents
				while(root.Nodes.Count > 1)
				{
					root.Nodes.RemoveAt(0);
				}

				// add in new recipients
				foreach(string recipient in value)
				{
					// Each address is inserted just above the link and starts ticked.
					InsertRemote(recipient);
				}
				// Refreshes the remote root's tick, since the recipient count may have dropped to
				// zero.
				UpdateTree();
			}
		}

		/// <summary>
		/// A client is listed only when its node is ticked.
		/// </summary>
		public string[] LocalClients
		{
			get
			{
				// Nodes[1] is the local root, so this getter needs the tree that OnLoad builds.
				TreeNode root = userTree.Nodes[1];
				ArrayList result = new ArrayList();

				foreach(TreeNode node in root.Nodes)
				{
					if(node.Checked)
					{
						// Local root children carry a ClientInfo Tag, as set in OnLoad.
						result.Add(((ClientInfo)node.Tag).ID);
					}
				}

				return (string[])result.ToArray(typeof(string));
			}
			set
			{
				TreeNode client;

				// Ticking a client also ticks all of its users, so the tree matches what the user
				// would see after clicking it. IDs with no node are ignored.
				foreach(string clientId in value)
				{
					// IDs with no matching node (ClientNode returns null) are skipped without
					// error.
					client = ClientNode(clientId);
					if(client != null)
					{
						client.Checked = true;
						foreach(TreeNode sub in client.Nodes)
						{
							sub.Checked = true;
						}
					}
				}
				// The remote root tick depends only on remote nodes, but UpdateTree also clears
				// any header or link selection.
				UpdateTree();
			}
		}

		public string[] LocalUsers
		{
			get
			{
				TreeNode root = userTree.Nodes[1];
				ArrayList result = new ArrayList();

				// Users under a ticked client are skipped, because the client entry already covers
				// all of its users.
				foreach(TreeNode client in root.Nodes)
				{
					// For example, if client C is ticked with users U1 and U2, only C is reported.
					// If C is unticked and only U1 is ticked, U1 alone is reported.
					if(!client.Checked)
					{
						foreach(TreeNode user in client.Nodes)
						{
							if(user.Checked)
							{
								result.Add(((UserInfo)user.Tag).ID);
							}
						}
					}
				}

				return (string[])result.ToArray(typeof(string));
			}
			set
			{
				TreeNode user;

				foreach(string userId in value)
				{
					// Ticking a user from code does not change its client, because AfterCheck
					// ignores non-user actions.
					user = UserNode(userId);
					if(user != null)
					{
						user.Checked = true;
					}
				}
				// Only the selection and the remote root tick are refreshed. Local ticks are left
				// as set.
				UpdateTree();
			}
		}

		/// <summary>
		/// If the root or the sharing node is missing, the form is closed, but the getter still
		/// returns whatever value it has.
		/// </summary>
		protected SharingNode SharingNode
		{
			get
			{
				// Close does not stop the getter, so a caller still gets the value, which may be
				// null.
				if(rootNode.SharingNode == null)
				{
					this.Close();
				}
				return rootNode.SharingNode;
			}
			set
			{
				// The root node is resolved once here and reused by every later lookup.
				rootNode = RootNode.Of(value);
				if(rootNode == null)
				{
					this.Close();
				}
			}
		}

		protected RenbelixNode RenbelixNode
		{
			get
			{
				// As with SharingNode, the form is closed but the value is still returned.
				if(rootNode.RenbelixNode == null)
				{
					this.Close();
				}
				return rootNode.RenbelixNode;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // Only the designer container is disposed here. Fonts created for tree nodes are
                // not tracked by it.
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		/// <summary>
		/// The tree is built here rather than in the constructor. RemoteUsers and ExtractInfo
		/// depend on that, and they buffer or skip their work until it exists.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The base OnLoad runs before the tree is built.
			base.OnLoad (e);

			// The string tags "remote" and "local" are what the check, collapse and select
			// handlers switch on.
			TreeNode remote = new TreeNode(ResourceLib.GetString( "EditShareForm.RemoteNodeText" ));
			remote.Tag = "remote";
			userTree.Nodes.Add(remote);

			TreeNode local = new TreeNode(ResourceLib.GetString( "EditShareForm.LocalNodeText" ));
			local.Tag = "local";
			userTree.Nodes.Add(local);

            remoteAdd = new TreeNode(ResourceLib.GetString("EditShareForm.AddAddressPrompt"));
            // The link is drawn one point larger, italic, underlined and blue, so it looks like a
            // hyperlink inside the tree.
            remoteAdd.NodeFont = new Font(userTree.Font.FontFamily, userTree.Font.Size+1, FontStyle.Italic | FontStyle.Underline);
			remoteAdd.ForeColor = Color.Blue;
			remoteAdd.Tag = "remoteAdd";

			// At this point the link is the remote root's only child, so later inserts at Count -
			// 1 land above it.
			remote.Nodes.Add(remoteAdd);

			// Recipients assigned before loading are applied now that the remote root exists. The
			// setter clears everything but the link first.
			if(remoteToAdd != null)
			{
				RemoteUsers = remoteToAdd;
			}

			// Local users and known clients both come from the RenbelixNode found through the
			// sharing node's root.
			RenbelixNode renbelix = RootNode.Of(SharingNode).RenbelixNode;
			UserInfo[] users = renbelix.LocalUsers;
			ClientInfo[] clients = renbelix.KnownClients;
			TreeNode clientNode;
			TreeNode userNode;

			foreach ( ClientInfo client in clients )
			{
				// Only local clients are listed. The current local user is left out, since sharing
				// with yourself is not offered.
				if( !client.Remote )
				{
					// The client node's label marks it as covering all of that client's users.
					clientNode = new TreeNode( client.Name + " (All Users)");
					clientNode.Checked = false;
					clientNode.Tag = client;
                    clientNode.NodeFont = new Font(userTree.Font, FontStyle.Regular);

					// The client is inserted before the last child of the local root, keeping the
					// same ordering as the remote list.
					local.Nodes.Insert(local.Nodes.Count - 1, clientNode);

					// now insert all of the users under this client
					foreach( UserInfo user in users )
					{
						// A user goes under the client whose ID matches its ClientID. A user with
						// no local client is never shown.
						if(	user.ClientID == client.ID
							&& user.ID != renbelix.LocalUserID)
						{
							userNode = new TreeNode( user.Name);
							userNode.Checked = false;
							userNode.Tag = user;
                            userNode.NodeFont = new Font(userTree.Font, FontStyle.Regular);
							clientNode.Nodes.Add( userNode );
						}
					}
					// Clients start collapsed, with their users hidden under them.
					clientNode.Collapse();
				}
			}

			// Both roots are expanded here, and BeforeCollapse stops the user from collapsing them
			// again.
			remote.Expand();
			local.Expand();
			// ExtractInfo runs again now that the tree exists, so a Share set before loading is
			// applied.
			ExtractInfo();
			// Sets the remote root tick from the recipients just loaded.
			UpdateTree();
		}

		private void userTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Only a real mouse selection of the remoteAdd link starts a new address. Selections
			// made from code are ignored.
			if( e.Action == TreeViewAction.ByMouse && e.Node.Tag is string )
			{
				switch( (string)e.Node.Tag )
				{
					case "remoteAdd":
						// If remote access is off, CheckRemoteAllowed asks the user and may close
						// the form. In that case no node is added.
						if(CheckRemoteAllowed())
						{
							// A blank node is added and the link is detached while it is edited.
							// AfterLabelEdit puts the link back.
							TreeNode toEdit = InsertRemote("");
							// Detaching the link is what makes UpdateTree and AfterLabelEdit see
							// an edit in progress.
							remoteAdd.Remove();
							// Selecting the blank node from code does not re-enter this handler,
							// because the action is not ByMouse.
							userTree.SelectedNode = toEdit;
							// The edit is started after the current selection event has finished,
							// by way of BeginInvoke.
							BeginInvoke(new Renbelix.Core.Invoker.V(toEdit.BeginEdit));
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// The checkbox on remoteAdd is never toggled. Clicking it acts like clicking the link.
		/// </summary>
		private void userTree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
		{
			// Cancelling the check keeps the link's box clear. The synthetic ByMouse event then
			// passes the mouse-only test in AfterSelect.
			if( e.Node == remoteAdd)
			{
				e.Cancel = true;
				userTree_AfterSelect(userTree, new TreeViewEventArgs(remoteAdd,TreeViewAction.ByMouse));
			}
		}

		private void addressBookLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if(CheckRemoteAllowed())
			{
				// The picker starts from the current addresses, and on OK its list replaces them
				// all.
				NamePickerDlg picker = new NamePickerDlg();
				picker.Friends = RemoteUsers;
				if( picker.ShowDialog(this) == DialogResult.OK )
				{
					// The RemoteUsers setter removes every existing address before inserting the
					// picked ones, so the picker's list is the complete new set.
					RemoteUsers = picker.Friends;
				}
			}
		}

		/// <summary>
		/// A null Label means the edit was cancelled, so the node's existing text is checked
		/// instead.
		/// </summary>
		private void userTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			string newText = e.Label == null ? e.Node.Text : e.Label;
			
			// Validity is decided by ResourceLib.CheckAddress. Both a new label and the old text
			// go through it.
			if( !ResourceLib.CheckAddress(newText))
			{
				// On Retry, the edit is reopened. Otherwise the new text is dropped, and the node
				// is removed if its old text is also not a valid address, as with a blank new
				// entry.
				if(newText != null 
					&& newText != String.Empty 
					&& DialogResult.Retry == MessageBox.Show( ResourceLib.GetString( "EditShareForm.BadEmail.Text" ), ResourceLib.GetString( "EditShareForm.BadEmail.Title" ), MessageBoxButtons.RetryCancel ))
				{
					// The edit is reopened after this event has returned, so the node keeps its
					// old text meanwhile.
					e.CancelEdit = true;
					BeginInvoke( new Renbelix.Core.Invoker.V(e.Node.BeginEdit ) );
					return;
				}

				e.CancelEdit = true;
				if( !ResourceLib.CheckAddress( e.Node.Text ) )
				{
					// A blank new entry has empty text. When that text fails the address check,
					// the node is removed rather than left empty in the list.
					e.Node.Remove();
				}
			}

			// The remoteAdd link is restored as the last child if an edit had detached it.
			if( null == remoteAdd.Parent )
			{
				// Nodes[0] is the remote root, and Add places the link after every address.
				userTree.Nodes[0].Nodes.Add( remoteAdd );
			}

			// Runs on every path, so the remote root tick matches the final node count after adds,
			// removals or cancels.
			UpdateTree();
		}

		private void userTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Only e-mail nodes (Tag null) may be renamed.
			if( e.Node.Tag != null )
			{
				e.CancelEdit = true;
			}
		}

		private void userTree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Checks made from code arrive with other actions and return here, so the cascades
			// below do not start themselves again.
			if( !(e.Action == TreeViewAction.ByMouse
				|| e.Action == TreeViewAction.ByKeyboard ) )
			{
				return;
			}

			// Unticking an address means removing it. If the user declines, the tick is restored.
			if( e.Node.Tag == null )
			{
				// it's one of the addresses...
				if( MessageBox.Show( ResourceLib.Format( "EditShareForm.RemoveRecipient.Text", e.Node.Text ), ResourceLib.GetString( "EditShareForm.RemoveRecipient.Title" ), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
				{
					e.Node.Remove();
					UpdateTree();
					return;
				}
				else
				{
					// Setting Checked from code raises AfterCheck again, but the early action test
					// ends that call at once.
					e.Node.Checked = true;
					return;
				}
			}
			else if( e.Node.Tag is ClientInfo )
			{
				// all users are set to the same state as the client...
				if( e.Node.Checked )
				{
					// These user ticks are made from code, so they do not start the user branch
					// below.
					foreach( TreeNode user in e.Node.Nodes )
					{
						user.Checked = true;
					}
				}
				else
				{
					foreach( TreeNode user in e.Node.Nodes )
					{
						user.Checked = false;
					}
				}
			}
			else if( e.Node.Tag is UserInfo )
			{
				// if user is unchecked clear the client
				if( !e.Node.Checked)
				{
					// Unticking one user clears its client, because the client tick stands for all
					// users.
					e.Node.Parent.Checked = false;
				}
			}
			else switch( e.Node.Tag as string )
			{
				case "remote":
					// The remote root always holds the remoteAdd link. A count above 1 therefore
					// means real recipients exist.
					if( e.Node.Nodes.Count > 1 )
					{
						if( MessageBox.Show( ResourceLib.GetString( "EditShareForm.RemoveAll.Text" ), ResourceLib.GetString( "EditShareForm.RemoveRecipient.Title" ), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
						{
							// Everything but the trailing remoteAdd link is removed.
							while( e.Node.Nodes.Count > 1 )
							{
								// This removes from the front and stops at one node, the trailing
								// link.
								e.Node.Nodes.RemoveAt( 0 );
							}
							UpdateTree();
						}
					}
					else
					{
						// With no recipients, ticking the remote root acts like clicking the link,
						// starting a new address if remote access is on.
						userTree_AfterSelect(userTree, new TreeViewEventArgs(remoteAdd,TreeViewAction.ByMouse));
					}

					break;
				case "local":
					// Every client and user under the local root takes the local root's new state.
					foreach( TreeNode client in e.Node.Nodes )
					{
						client.Checked = e.Node.Checked;
						foreach( TreeNode user in client.Nodes )
						{
							user.Checked = e.Node.Checked;
						}
					}

					break;

				default:
					break;
			}
			// Besides clearing header selection, this recomputes the remote root tick from its
			// count, so the user's own click on that root does not decide its state.
			UpdateTree();
		}

		/// <summary>
		/// Prevent user from collapsing 'Recipients' and 'Friends' label nodes.
		/// </summary>
		private void userTree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			string tag = e.Node.Tag as string;
			if( tag != null )
			{
				// Only collapses the user asks for are cancelled. Other collapse actions on the
				// roots go through.
				if( TreeViewAction.Collapse == e.Action )
				{
					if( tag == "local" || tag == "remote" )
					{
						e.Cancel = true;
					}
				}
			}
		}

		private void userTree_MouseMove(object sender, MouseEventArgs e)
		{
			// remoteAdd is null before OnLoad and may be hidden when scrolled away. In both cases
			// the cursor is left alone.
			if( remoteAdd != null 
				&& remoteAdd.IsVisible )
			{
				if( remoteAdd.Bounds.Contains( new Point( e.X, e.Y ) ) )
				{
					userTree.Cursor = Cursors.Hand;
				}
				else
				{
					// The cursor is reset only if this handler set the hand, so other cursors are
					// left untouched.
					if(userTree.Cursor == Cursors.Hand)
					{
						userTree.Cursor = Cursors.Default;
					}
				}
			}
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			// The browser is rooted at the same rootNode the form uses.
			MonNodeBrowserDlg browse = new MonNodeBrowserDlg(rootNode);
			browse.PromptText = ResourceLib.GetString( "EditShareForm.BrowsePrompt" );
			if(browse.ShowDialog(this) == DialogResult.OK)
			{
				// On OK, the picked folder replaces the monitor, path, label and granting share in
				// one step.
				this.FolderNode = browse.SelectedNode;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Share is read first, so the check sees the current control state. The form closes
			// before posting, and a read-only form posts nothing.
			ShareInfo info = Share;
			if(SanityCheck(info))
			{
				this.Close();
				if( ! this.ReadOnly )
				{
					this.SharingNode.PostShare(this.grantingShareID, info);
					// This is set only after a post, and it records the sharing node the form
					// worked on.
					rootNode.SuggestedRoot = this.SharingNode;
				}
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void permCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ticks made from code by the SharePermission setter are ignored here.
			if(!settingChecks)
			{
				CheckEnables();
			}
		}

		private void helpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the help topic for share permissions.
			ResourceLib.LaunchHelp( "sharePermissions" );
		}

		private TreeNode InsertRemote( string email )
		{
			TreeNode root = userTree.Nodes[0];
			TreeNode newNode = new TreeNode( email );
			// New address nodes start ticked. Unticking one by mouse or key asks whether to remove
			// it.
			newNode.Checked = true;
			newNode.NodeFont = new Font(userTree.Font, FontStyle.Regular);

			// New addresses go before the remoteAdd link, which keeps the link last.
			root.Nodes.Insert( root.Nodes.Count - 1, newNode );
			return newNode;
		}

		private void UpdateTree()
		{
			TreeNode root = userTree.Nodes[0];

			// The remote root is ticked only when it holds real recipients. The threshold is 1
			// while the link is attached and 0 while it is detached for an edit.
			root.Checked = root.Nodes.Count > (remoteAdd.Parent == null ? 0 : 1);

			// Header and link nodes are deselected, so that picking the same one again raises
			// AfterSelect.
			if( userTree.SelectedNode != null
				&& userTree.SelectedNode.Tag != null )
			{
				userTree.SelectedNode = null;
			}
		}

		/// <summary>
		/// Both lookups return null when no node matches. The casts rely on every local child
		/// carrying a ClientInfo and every grandchild a UserInfo.
		/// </summary>
		private TreeNode UserNode(string userId)
		{
			foreach(TreeNode client in userTree.Nodes[1].Nodes)
			{
				foreach(TreeNode user in client.Nodes)
				{
					// Every local grandchild is assumed to carry a UserInfo Tag. The first node
					// whose ID matches wins.
					if(((UserInfo)user.Tag).ID == userId)
					{
						return user;
					}
				}
			}
			return null;
		}

		private TreeNode ClientNode(string clientId)
		{
			foreach(TreeNode client in userTree.Nodes[1].Nodes)
			{
				// The first client with a matching ID is returned. It is found among local-root
				// children only.
				if(((ClientInfo)client.Tag).ID == clientId)
				{
					return client;
				}
			}
			return null;
		}

		private void ExtractInfo()
		{
			// This does nothing until OnLoad has made both roots and a share has been set.
			if( userTree.Nodes.Count < 2 || shareInfo == null )
			{
				return;
			}
			// The message is loaded as stored. The Share getter later normalizes its line endings
			// to "\r\n".
			messageText.Text = shareInfo.Message;
			// An existing share's folder cannot be changed, so browsing is hidden.
			browseButton.Visible = false;

			// Both setters refresh the folder label, Relpath last, so the label shows the stored
			// path.
			MonID = shareInfo.MonitorID;
			Relpath = shareInfo.Relpath;

			// The displayed monitor name comes from the matching share node's SourceBackup. If
			// several match, the last one wins.
			foreach( ENode n in this.SharingNode.ExploreNode.Children)
			{
				// Every child of the explore node is cast to ShareNode, so a child of another type
				// would throw here.
				ShareNode node = (ShareNode)n;
				if(node.ShareInfo.MonitorID == shareInfo.MonitorID )
				{
					this.MonitorName = node.SourceBackup;
				}
			}

			// This replaces any recipients already in the tree with the share's own list.
			RemoteUsers = (string[])shareInfo.RemoteUsers.ToArray(typeof(string));
			// Users are set before clients, and ticking a client ticks all of its users as well.
			LocalUsers = (string[])shareInfo.LocalUsers.ToArray(typeof(string));
			LocalClients = (string[])shareInfo.LocalClients.ToArray(typeof(string));

			Tracer.FormatIf( Tracer.GUI, "Got share '{0}' SharePermission = {1} [{2}]", MonitorName, (int)shareInfo.SharePermission, shareInfo.SharePermission );
			// The setter ticks the boxes under the settingChecks guard and then re-applies panel
			// enabling.
			SharePermission = shareInfo.SharePermission;
		}

		/// <summary>
		/// A share needs at least one recipient of any kind, a monitor, and some permission.
		/// </summary>
		private bool SanityCheck(ShareInfo info)
		{
			// Remote addresses, local clients and local users all count. For example, one ticked
			// client and no addresses passes.
			if(info.LocalClients.Count
				+ info.RemoteUsers.Count
				+ info.LocalUsers.Count == 0)
			{
				MessageBox.Show( ResourceLib.GetString( "EditShareForm.NoUsers.Text" ), ResourceLib.GetString( "EditShareForm.Insane.Title" ), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// An empty ID fails the same way as a missing one. A new share gets its monitor only
			// from the folder browser.
			if(info.MonitorID == null || String.Empty == info.MonitorID)
			{
				MessageBox.Show( ResourceLib.GetString( "EditShareForm.NoFolder.Text" ), ResourceLib.GetString( "EditShareForm.Insane.Title" ), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;

			}

			// When info comes from the Share getter, its permission starts from PermDefault.
			if(info.SharePermission == 0)
			{
				MessageBox.Show( ResourceLib.GetString( "EditShareForm.NoPerms.Text" ), ResourceLib.GetString( "EditShareForm.Insane.Title" ), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			return true;
		}

		/// <summary>
		/// This returns true only when remote access is already on. Yes closes the form and opens
		/// remote-access setup. Cancel closes the form. No leaves it open, and the caller does
		/// nothing.
		/// </summary>
		private bool CheckRemoteAllowed()
		{
			RemoteAccessNode node = rootNode.RemoteAccessNode;
			// With access enabled, no question is asked and the caller goes ahead.
			if(node.AccessEnabled)
			{
				return true;
			}
			DialogResult result = MessageBox.Show(this, ResourceLib.GetString("EditShareForm.NeedAccess.Text"), ResourceLib.GetString("EditShareForm.NeedAccess.Title"), MessageBoxButtons.YesNoCancel);
			switch(result)
			{
				case DialogResult.Yes:
					// The form closes before the remote-access setup command is requested.
					this.Close();
					rootNode.OnCommandRequest("welcomeRemoteAccess");
					break;
				case DialogResult.Cancel:
					this.Close();
					break;
				default:
					break;
			}                       
			return false;
		}

		private void CheckEnables()
		{
			// The flag is raised here so that enabling or disabling panels does not feed back into
			// permCheck_CheckedChanged.
			settingChecks = true;
			// Only the user and message panels depend on ReadOnly. The folder and button panels
			// stay as they are.
			userPanel.Enabled = !ReadOnly;
			messagePanel.Enabled = !ReadOnly;

			settingChecks = false;

		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditShareForm));
			this.welcomeLabel = new System.Windows.Forms.Label();
			this.welcomePicture = new System.Windows.Forms.PictureBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.folderLabel = new System.Windows.Forms.Label();
			this.folderPicture = new System.Windows.Forms.PictureBox();
			this.permLabel = new System.Windows.Forms.Label();
			this.messageText = new System.Windows.Forms.TextBox();
			this.recipientLabel = new System.Windows.Forms.Label();
			this.twoLabel = new System.Windows.Forms.Label();
			this.threeLabel = new System.Windows.Forms.Label();
			this.messageLabel = new System.Windows.Forms.Label();
			this.oneLabel = new System.Windows.Forms.Label();
			this.folderIntroLabel = new System.Windows.Forms.Label();
			this.welcomePanel = new System.Windows.Forms.Panel();
			this.folderPanel = new System.Windows.Forms.Panel();
			this.userPanel = new System.Windows.Forms.Panel();
			this.permDownloadImages = new System.Windows.Forms.CheckBox();
			this.permWriteToFolder = new System.Windows.Forms.CheckBox();
			this.userTree = new System.Windows.Forms.TreeView();
			this.helpLink = new System.Windows.Forms.LinkLabel();
			this.addressBookLink = new System.Windows.Forms.LinkLabel();
			this.messagePanel = new System.Windows.Forms.Panel();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.welcomePanel.SuspendLayout();
			this.folderPanel.SuspendLayout();
			this.userPanel.SuspendLayout();
			this.messagePanel.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// welcomeLabel
			// 
			this.welcomeLabel.AccessibleDescription = resources.GetString("welcomeLabel.AccessibleDescription");
			this.welcomeLabel.AccessibleName = resources.GetString("welcomeLabel.AccessibleName");
			this.welcomeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("welcomeLabel.Anchor")));
			this.welcomeLabel.AutoSize = ((bool)(resources.GetObject("welcomeLabel.AutoSize")));
			this.welcomeLabel.BackColor = System.Drawing.Color.Transparent;
			this.welcomeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("welcomeLabel.Dock")));
			this.welcomeLabel.Enabled = ((bool)(resources.GetObject("welcomeLabel.Enabled")));
			this.welcomeLabel.Font = ((System.Drawing.Font)(resources.GetObject("welcomeLabel.Font")));
			this.welcomeLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.welcomeLabel.Image = ((System.Drawing.Image)(resources.GetObject("welcomeLabel.Image")));
			this.welcomeLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("welcomeLabel.ImageAlign")));
			this.welcomeLabel.ImageIndex = ((int)(resources.GetObject("welcomeLabel.ImageIndex")));
			this.welcomeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("welcomeLabel.ImeMode")));
			this.welcomeLabel.Location = ((System.Drawing.Point)(resources.GetObject("welcomeLabel.Location")));
			this.welcomeLabel.Name = "welcomeLabel";
			this.welcomeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("welcomeLabel.RightToLeft")));
			this.welcomeLabel.Size = ((System.Drawing.Size)(resources.GetObject("welcomeLabel.Size")));
			this.welcomeLabel.TabIndex = ((int)(resources.GetObject("welcomeLabel.TabIndex")));
			this.welcomeLabel.Text = resources.GetString("welcomeLabel.Text");
			this.welcomeLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("welcomeLabel.TextAlign")));
			this.welcomeLabel.Visible = ((bool)(resources.GetObject("welcomeLabel.Visible")));
			// 
			// welcomePicture
			// 
			this.welcomePicture.AccessibleDescription = resources.GetString("welcomePicture.AccessibleDescription");
			this.welcomePicture.AccessibleName = resources.GetString("welcomePicture.AccessibleName");
			this.welcomePicture.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("welcomePicture.Anchor")));
			this.welcomePicture.BackColor = System.Drawing.Color.Transparent;
			this.welcomePicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("welcomePicture.BackgroundImage")));
			this.welcomePicture.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("welcomePicture.Dock")));
			this.welcomePicture.Enabled = ((bool)(resources.GetObject("welcomePicture.Enabled")));
			this.welcomePicture.Font = ((System.Drawing.Font)(resources.GetObject("welcomePicture.Font")));
			this.welcomePicture.Image = ((System.Drawing.Image)(resources.GetObject("welcomePicture.Image")));
			this.welcomePicture.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("welcomePicture.ImeMode")));
			this.welcomePicture.Location = ((System.Drawing.Point)(resources.GetObject("welcomePicture.Location")));
			this.welcomePicture.Name = "welcomePicture";
			this.welcomePicture.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("welcomePicture.RightToLeft")));
			this.welcomePicture.Size = ((System.Drawing.Size)(resources.GetObject("welcomePicture.Size")));
			this.welcomePicture.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("welcomePicture.SizeMode")));
			this.welcomePicture.TabIndex = ((int)(resources.GetObject("welcomePicture.TabIndex")));
			this.welcomePicture.TabStop = false;
			this.welcomePicture.Text = resources.GetString("welcomePicture.Text");
			this.welcomePicture.Visible = ((bool)(resources.GetObject("welcomePicture.Visible")));
			// 
			// browseButton
			// 
			this.browseButton.AccessibleDescription = resources.GetString("browseButton.AccessibleDescription");
			this.browseButton.AccessibleName = resources.GetString("browseButton.AccessibleName");
			this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("browseButton.Anchor")));
			this.browseButton.BackColor = System.Drawing.Color.Transparent;
			this.browseButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("browseButton.BackgroundImage")));
			this.browseButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("browseButton.Dock")));
			this.browseButton.Enabled = ((bool)(resources.GetObject("browseButton.Enabled")));
			this.browseButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("browseButton.FlatStyle")));
			this.browseButton.Font = ((System.Drawing.Font)(resources.GetObject("browseButton.Font")));
			this.browseButton.Image = ((System.Drawing.Image)(resources.GetObject("browseButton.Image")));
			this.browseButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("browseButton.ImageAlign")));
			this.browseButton.ImageIndex = ((int)(resources.GetObject("browseButton.ImageIndex")));
			this.browseButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("browseButton.ImeMode")));
			this.browseButton.Location = ((System.Drawing.Point)(resources.GetObject("browseButton.Location")));
			this.browseButton.Name = "browseButton";
			this.browseButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("browseButton.RightToLeft")));
			this.browseButton.Size = ((System.Drawing.Size)(resources.GetObject("browseButton.Size")));
			this.browseButton.TabIndex = ((int)(resources.GetObject("browseButton.TabIndex")));
			this.browseButton.Text = resources.GetString("browseButton.Text");
			this.browseButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("browseButton.TextAlign")));
			this.browseButton.Visible = ((bool)(resources.GetObject("browseButton.Visible")));
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// folderLabel
			// 
			this.folderLabel.AccessibleDescription = resources.GetString("folderLabel.AccessibleDescription");
			this.folderLabel.AccessibleName = resources.GetString("folderLabel.AccessibleName");
			this.folderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("folderLabel.Anchor")));
			this.folderLabel.AutoSize = ((bool)(resources.GetObject("folderLabel.AutoSize")));
			this.folderLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.folderLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("folderLabel.Dock")));
			this.folderLabel.Enabled = ((bool)(resources.GetObject("folderLabel.Enabled")));
			this.folderLabel.Font = ((System.Drawing.Font)(resources.GetObject("folderLabel.Font")));
			this.folderLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.folderLabel.Image = ((System.Drawing.Image)(resources.GetObject("folderLabel.Image")));
			this.folderLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("folderLabel.ImageAlign")));
			this.folderLabel.ImageIndex = ((int)(resources.GetObject("folderLabel.ImageIndex")));
			this.folderLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("folderLabel.ImeMode")));
			this.folderLabel.Location = ((System.Drawing.Point)(resources.GetObject("folderLabel.Location")));
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("folderLabel.RightToLeft")));
			this.folderLabel.Size = ((System.Drawing.Size)(resources.GetObject("folderLabel.Size")));
			this.folderLabel.TabIndex = ((int)(resources.GetObject("folderLabel.TabIndex")));
			this.folderLabel.Text = resources.GetString("folderLabel.Text");
			this.folderLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("folderLabel.TextAlign")));
			this.folderLabel.Visible = ((bool)(resources.GetObject("folderLabel.Visible")));
			// 
			// folderPicture
			// 
			this.folderPicture.AccessibleDescription = resources.GetString("folderPicture.AccessibleDescription");
			this.folderPicture.AccessibleName = resources.GetString("folderPicture.AccessibleName");
			this.folderPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("folderPicture.Anchor")));
			this.folderPicture.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.folderPicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("folderPicture.BackgroundImage")));
			this.folderPicture.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("folderPicture.Dock")));
			this.folderPicture.Enabled = ((bool)(resources.GetObject("folderPicture.Enabled")));
			this.folderPicture.Font = ((System.Drawing.Font)(resources.GetObject("folderPicture.Font")));
			this.folderPicture.Image = ((System.Drawing.Image)(resources.GetObject("folderPicture.Image")));
			this.folderPicture.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("folderPicture.ImeMode")));
			this.folderPicture.Location = ((System.Drawing.Point)(resources.GetObject("folderPicture.Location")));
			this.folderPicture.Name = "folderPicture";
			this.folderPicture.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("folderPicture.RightToLeft")));
			this.folderPicture.Size = ((System.Drawing.Size)(resources.GetObject("folderPicture.Size")));
			this.folderPicture.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("folderPicture.SizeMode")));
			this.folderPicture.TabIndex = ((int)(resources.GetObject("folderPicture.TabIndex")));
			this.folderPicture.TabStop = false;
			this.folderPicture.Text = resources.GetString("folderPicture.Text");
			this.folderPicture.Visible = ((bool)(resources.GetObject("folderPicture.Visible")));
			// 
			// permLabel
			// 
			this.permLabel.AccessibleDescription = resources.GetString("permLabel.AccessibleDescription");
			this.permLabel.AccessibleName = resources.GetString("permLabel.AccessibleName");
			this.permLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("permLabel.Anchor")));
			this.permLabel.AutoSize = ((bool)(resources.GetObject("permLabel.AutoSize")));
			this.permLabel.BackColor = System.Drawing.Color.Transparent;
			this.permLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("permLabel.Dock")));
			this.permLabel.Enabled = ((bool)(resources.GetObject("permLabel.Enabled")));
			this.permLabel.Font = ((System.Drawing.Font)(resources.GetObject("permLabel.Font")));
			this.permLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.permLabel.Image = ((System.Drawing.Image)(resources.GetObject("permLabel.Image")));
			this.permLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permLabel.ImageAlign")));
			this.permLabel.ImageIndex = ((int)(resources.GetObject("permLabel.ImageIndex")));
			this.permLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("permLabel.ImeMode")));
			this.permLabel.Location = ((System.Drawing.Point)(resources.GetObject("permLabel.Location")));
			this.permLabel.Name = "permLabel";
			this.permLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("permLabel.RightToLeft")));
			this.permLabel.Size = ((System.Drawing.Size)(resources.GetObject("permLabel.Size")));
			this.permLabel.TabIndex = ((int)(resources.GetObject("permLabel.TabIndex")));
			this.permLabel.Text = resources.GetString("permLabel.Text");
			this.permLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permLabel.TextAlign")));
			this.permLabel.Visible = ((bool)(resources.GetObject("permLabel.Visible")));
			// 
			// messageText
			// 
			this.messageText.AcceptsReturn = true;
			this.messageText.AcceptsTab = true;
			this.messageText.AccessibleDescription = resources.GetString("messageText.AccessibleDescription");
			this.messageText.AccessibleName = resources.GetString("messageText.AccessibleName");
			this.messageText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("messageText.Anchor")));
			this.messageText.AutoSize = ((bool)(resources.GetObject("messageText.AutoSize")));
			this.messageText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("messageText.BackgroundImage")));
			this.messageText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("messageText.Dock")));
			this.messageText.Enabled = ((bool)(resources.GetObject("messageText.Enabled")));
			this.messageText.Font = ((System.Drawing.Font)(resources.GetObject("messageText.Font")));
			this.messageText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("messageText.ImeMode")));
			this.messageText.Location = ((System.Drawing.Point)(resources.GetObject("messageText.Location")));
			this.messageText.MaxLength = ((int)(resources.GetObject("messageText.MaxLength")));
			this.messageText.Multiline = ((bool)(resources.GetObject("messageText.Multiline")));
			this.messageText.Name = "messageText";
			this.messageText.PasswordChar = ((char)(resources.GetObject("messageText.PasswordChar")));
			this.messageText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("messageText.RightToLeft")));
			this.messageText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("messageText.ScrollBars")));
			this.messageText.Size = ((System.Drawing.Size)(resources.GetObject("messageText.Size")));
			this.messageText.TabIndex = ((int)(resources.GetObject("messageText.TabIndex")));
			this.messageText.Text = resources.GetString("messageText.Text");
			this.messageText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("messageText.TextAlign")));
			this.messageText.Visible = ((bool)(resources.GetObject("messageText.Visible")));
			this.messageText.WordWrap = ((bool)(resources.GetObject("messageText.WordWrap")));
			// 
			// recipientLabel
			// 
			this.recipientLabel.AccessibleDescription = resources.GetString("recipientLabel.AccessibleDescription");
			this.recipientLabel.AccessibleName = resources.GetString("recipientLabel.AccessibleName");
			this.recipientLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("recipientLabel.Anchor")));
			this.recipientLabel.AutoSize = ((bool)(resources.GetObject("recipientLabel.AutoSize")));
			this.recipientLabel.BackColor = System.Drawing.Color.Transparent;
			this.recipientLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("recipientLabel.Dock")));
			this.recipientLabel.Enabled = ((bool)(resources.GetObject("recipientLabel.Enabled")));
			this.recipientLabel.Font = ((System.Drawing.Font)(resources.GetObject("recipientLabel.Font")));
			this.recipientLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.recipientLabel.Image = ((System.Drawing.Image)(resources.GetObject("recipientLabel.Image")));
			this.recipientLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("recipientLabel.ImageAlign")));
			this.recipientLabel.ImageIndex = ((int)(resources.GetObject("recipientLabel.ImageIndex")));
			this.recipientLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("recipientLabel.ImeMode")));
			this.recipientLabel.Location = ((System.Drawing.Point)(resources.GetObject("recipientLabel.Location")));
			this.recipientLabel.Name = "recipientLabel";
			this.recipientLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("recipientLabel.RightToLeft")));
			this.recipientLabel.Size = ((System.Drawing.Size)(resources.GetObject("recipientLabel.Size")));
			this.recipientLabel.TabIndex = ((int)(resources.GetObject("recipientLabel.TabIndex")));
			this.recipientLabel.Text = resources.GetString("recipientLabel.Text");
			this.recipientLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("recipientLabel.TextAlign")));
			this.recipientLabel.Visible = ((bool)(resources.GetObject("recipientLabel.Visible")));
			// 
			// twoLabel
			// 
			this.twoLabel.AccessibleDescription = resources.GetString("twoLabel.AccessibleDescription");
			this.twoLabel.AccessibleName = resources.GetString("twoLabel.AccessibleName");
			this.twoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("twoLabel.Anchor")));
			this.twoLabel.AutoSize = ((bool)(resources.GetObject("twoLabel.AutoSize")));
			this.twoLabel.BackColor = System.Drawing.Color.Transparent;
			this.twoLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("twoLabel.Dock")));
			this.twoLabel.Enabled = ((bool)(resources.GetObject("twoLabel.Enabled")));
			this.twoLabel.Font = ((System.Drawing.Font)(resources.GetObject("twoLabel.Font")));
			this.twoLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.twoLabel.Image = ((System.Drawing.Image)(resources.GetObject("twoLabel.Image")));
			this.twoLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("twoLabel.ImageAlign")));
			this.twoLabel.ImageIndex = ((int)(resources.GetObject("twoLabel.ImageIndex")));
			this.twoLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("twoLabel.ImeMode")));
			this.twoLabel.Location = ((System.Drawing.Point)(resources.GetObject("twoLabel.Location")));
			this.twoLabel.Name = "twoLabel";
			this.twoLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("twoLabel.RightToLeft")));
			this.twoLabel.Size = ((System.Drawing.Size)(resources.GetObject("twoLabel.Size")));
			this.twoLabel.TabIndex = ((int)(resources.GetObject("twoLabel.TabIndex")));
			this.twoLabel.Text = resources.GetString("twoLabel.Text");
			this.twoLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("twoLabel.TextAlign")));
			this.twoLabel.Visible = ((bool)(resources.GetObject("twoLabel.Visible")));
			// 
			// threeLabel
			// 
			this.threeLabel.AccessibleDescription = resources.GetString("threeLabel.AccessibleDescription");
			this.threeLabel.AccessibleName = resources.GetString("threeLabel.AccessibleName");
			this.threeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("threeLabel.Anchor")));
			this.threeLabel.AutoSize = ((bool)(resources.GetObject("threeLabel.AutoSize")));
			this.threeLabel.BackColor = System.Drawing.Color.Transparent;
			this.threeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("threeLabel.Dock")));
			this.threeLabel.Enabled = ((bool)(resources.GetObject("threeLabel.Enabled")));
			this.threeLabel.Font = ((System.Drawing.Font)(resources.GetObject("threeLabel.Font")));
			this.threeLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.threeLabel.Image = ((System.Drawing.Image)(resources.GetObject("threeLabel.Image")));
			this.threeLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("threeLabel.ImageAlign")));
			this.threeLabel.ImageIndex = ((int)(resources.GetObject("threeLabel.ImageIndex")));
			this.threeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("threeLabel.ImeMode")));
			this.threeLabel.Location = ((System.Drawing.Point)(resources.GetObject("threeLabel.Location")));
			this.threeLabel.Name = "threeLabel";
			this.threeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("threeLabel.RightToLeft")));
			this.threeLabel.Size = ((System.Drawing.Size)(resources.GetObject("threeLabel.Size")));
			this.threeLabel.TabIndex = ((int)(resources.GetObject("threeLabel.TabIndex")));
			this.threeLabel.Text = resources.GetString("threeLabel.Text");
			this.threeLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("threeLabel.TextAlign")));
			this.threeLabel.Visible = ((bool)(resources.GetObject("threeLabel.Visible")));
			// 
			// messageLabel
			// 
			this.messageLabel.AccessibleDescription = resources.GetString("messageLabel.AccessibleDescription");
			this.messageLabel.AccessibleName = resources.GetString("messageLabel.AccessibleName");
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("messageLabel.Anchor")));
			this.messageLabel.AutoSize = ((bool)(resources.GetObject("messageLabel.AutoSize")));
			this.messageLabel.BackColor = System.Drawing.Color.Transparent;
			this.messageLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("messageLabel.Dock")));
			this.messageLabel.Enabled = ((bool)(resources.GetObject("messageLabel.Enabled")));
			this.messageLabel.Font = ((System.Drawing.Font)(resources.GetObject("messageLabel.Font")));
			this.messageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.messageLabel.Image = ((System.Drawing.Image)(resources.GetObject("messageLabel.Image")));
			this.messageLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("messageLabel.ImageAlign")));
			this.messageLabel.ImageIndex = ((int)(resources.GetObject("messageLabel.ImageIndex")));
			this.messageLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("messageLabel.ImeMode")));
			this.messageLabel.Location = ((System.Drawing.Point)(resources.GetObject("messageLabel.Location")));
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("messageLabel.RightToLeft")));
			this.messageLabel.Size = ((System.Drawing.Size)(resources.GetObject("messageLabel.Size")));
			this.messageLabel.TabIndex = ((int)(resources.GetObject("messageLabel.TabIndex")));
			this.messageLabel.Text = resources.GetString("messageLabel.Text");
			this.messageLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("messageLabel.TextAlign")));
			this.messageLabel.Visible = ((bool)(resources.GetObject("messageLabel.Visible")));
			// 
			// oneLabel
			// 
			this.oneLabel.AccessibleDescription = resources.GetString("oneLabel.AccessibleDescription");
			this.oneLabel.AccessibleName = resources.GetString("oneLabel.AccessibleName");
			this.oneLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("oneLabel.Anchor")));
			this.oneLabel.AutoSize = ((bool)(resources.GetObject("oneLabel.AutoSize")));
			this.oneLabel.BackColor = System.Drawing.Color.Transparent;
			this.oneLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("oneLabel.Dock")));
			this.oneLabel.Enabled = ((bool)(resources.GetObject("oneLabel.Enabled")));
			this.oneLabel.Font = ((System.Drawing.Font)(resources.GetObject("oneLabel.Font")));
			this.oneLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.oneLabel.Image = ((System.Drawing.Image)(resources.GetObject("oneLabel.Image")));
			this.oneLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oneLabel.ImageAlign")));
			this.oneLabel.ImageIndex = ((int)(resources.GetObject("oneLabel.ImageIndex")));
			this.oneLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("oneLabel.ImeMode")));
			this.oneLabel.Location = ((System.Drawing.Point)(resources.GetObject("oneLabel.Location")));
			this.oneLabel.Name = "oneLabel";
			this.oneLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("oneLabel.RightToLeft")));
			this.oneLabel.Size = ((System.Drawing.Size)(resources.GetObject("oneLabel.Size")));
			this.oneLabel.TabIndex = ((int)(resources.GetObject("oneLabel.TabIndex")));
			this.oneLabel.Text = resources.GetString("oneLabel.Text");
			this.oneLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("oneLabel.TextAlign")));
			this.oneLabel.Visible = ((bool)(resources.GetObject("oneLabel.Visible")));
			// 
			// folderIntroLabel
			// 
			this.folderIntroLabel.AccessibleDescription = resources.GetString("folderIntroLabel.AccessibleDescription");
			this.folderIntroLabel.AccessibleName = resources.GetString("folderIntroLabel.AccessibleName");
			this.folderIntroLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("folderIntroLabel.Anchor")));
			this.folderIntroLabel.AutoSize = ((bool)(resources.GetObject("folderIntroLabel.AutoSize")));
			this.folderIntroLabel.BackColor = System.Drawing.Color.Transparent;
			this.folderIntroLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("folderIntroLabel.Dock")));
			this.folderIntroLabel.Enabled = ((bool)(resources.GetObject("folderIntroLabel.Enabled")));
			this.folderIntroLabel.Font = ((System.Drawing.Font)(resources.GetObject("folderIntroLabel.Font")));
			this.folderIntroLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.folderIntroLabel.Image = ((System.Drawing.Image)(resources.GetObject("folderIntroLabel.Image")));
			this.folderIntroLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("folderIntroLabel.ImageAlign")));
			this.folderIntroLabel.ImageIndex = ((int)(resources.GetObject("folderIntroLabel.ImageIndex")));
			this.folderIntroLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("folderIntroLabel.ImeMode")));
			this.folderIntroLabel.Location = ((System.Drawing.Point)(resources.GetObject("folderIntroLabel.Location")));
			this.folderIntroLabel.Name = "folderIntroLabel";
			this.folderIntroLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("folderIntroLabel.RightToLeft")));
			this.folderIntroLabel.Size = ((System.Drawing.Size)(resources.GetObject("folderIntroLabel.Size")));
			this.folderIntroLabel.TabIndex = ((int)(resources.GetObject("folderIntroLabel.TabIndex")));
			this.folderIntroLabel.Text = resources.GetString("folderIntroLabel.Text");
			this.folderIntroLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("folderIntroLabel.TextAlign")));
			this.folderIntroLabel.Visible = ((bool)(resources.GetObject("folderIntroLabel.Visible")));
			// 
			// welcomePanel
			// 
			this.welcomePanel.AccessibleDescription = resources.GetString("welcomePanel.AccessibleDescription");
			this.welcomePanel.AccessibleName = resources.GetString("welcomePanel.AccessibleName");
			this.welcomePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("welcomePanel.Anchor")));
			this.welcomePanel.AutoScroll = ((bool)(resources.GetObject("welcomePanel.AutoScroll")));
			this.welcomePanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("welcomePanel.AutoScrollMargin")));
			this.welcomePanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("welcomePanel.AutoScrollMinSize")));
			this.welcomePanel.BackColor = System.Drawing.Color.Transparent;
			this.welcomePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("welcomePanel.BackgroundImage")));
			this.welcomePanel.Controls.Add(this.welcomeLabel);
			this.welcomePanel.Controls.Add(this.welcomePicture);
			this.welcomePanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("welcomePanel.Dock")));
			this.welcomePanel.Enabled = ((bool)(resources.GetObject("welcomePanel.Enabled")));
			this.welcomePanel.Font = ((System.Drawing.Font)(resources.GetObject("welcomePanel.Font")));
			this.welcomePanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("welcomePanel.ImeMode")));
			this.welcomePanel.Location = ((System.Drawing.Point)(resources.GetObject("welcomePanel.Location")));
			this.welcomePanel.Name = "welcomePanel";
			this.welcomePanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("welcomePanel.RightToLeft")));
			this.welcomePanel.Size = ((System.Drawing.Size)(resources.GetObject("welcomePanel.Size")));
			this.welcomePanel.TabIndex = ((int)(resources.GetObject("welcomePanel.TabIndex")));
			this.welcomePanel.Text = resources.GetString("welcomePanel.Text");
			this.welcomePanel.Visible = ((bool)(resources.GetObject("welcomePanel.Visible")));
			// 
			// folderPanel
			// 
			this.folderPanel.AccessibleDescription = resources.GetString("folderPanel.AccessibleDescription");
			this.folderPanel.AccessibleName = resources.GetString("folderPanel.AccessibleName");
			this.folderPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("folderPanel.Anchor")));
			this.folderPanel.AutoScroll = ((bool)(resources.GetObject("folderPanel.AutoScroll")));
			this.folderPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("folderPanel.AutoScrollMargin")));
			this.folderPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("folderPanel.AutoScrollMinSize")));
			this.folderPanel.BackColor = System.Drawing.Color.Transparent;
			this.folderPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("folderPanel.BackgroundImage")));
			this.folderPanel.Controls.Add(this.folderIntroLabel);
			this.folderPanel.Controls.Add(this.folderPicture);
			this.folderPanel.Controls.Add(this.folderLabel);
			this.folderPanel.Controls.Add(this.browseButton);
			this.folderPanel.Controls.Add(this.oneLabel);
			this.folderPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("folderPanel.Dock")));
			this.folderPanel.Enabled = ((bool)(resources.GetObject("folderPanel.Enabled")));
			this.folderPanel.Font = ((System.Drawing.Font)(resources.GetObject("folderPanel.Font")));
			this.folderPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("folderPanel.ImeMode")));
			this.folderPanel.Location = ((System.Drawing.Point)(resources.GetObject("folderPanel.Location")));
			this.folderPanel.Name = "folderPanel";
			this.folderPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("folderPanel.RightToLeft")));
			this.folderPanel.Size = ((System.Drawing.Size)(resources.GetObject("folderPanel.Size")));
			this.folderPanel.TabIndex = ((int)(resources.GetObject("folderPanel.TabIndex")));
			this.folderPanel.Text = resources.GetString("folderPanel.Text");
			this.folderPanel.Visible = ((bool)(resources.GetObject("folderPanel.Visible")));
			// 
			// userPanel
			// 
			this.userPanel.AccessibleDescription = resources.GetString("userPanel.AccessibleDescription");
			this.userPanel.AccessibleName = resources.GetString("userPanel.AccessibleName");
			this.userPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("userPanel.Anchor")));
			this.userPanel.AutoScroll = ((bool)(resources.GetObject("userPanel.AutoScroll")));
			this.userPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("userPanel.AutoScrollMargin")));
			this.userPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("userPanel.AutoScrollMinSize")));
			this.userPanel.BackColor = System.Drawing.Color.Transparent;
			this.userPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("userPanel.BackgroundImage")));
			this.userPanel.Controls.Add(this.permDownloadImages);
			this.userPanel.Controls.Add(this.permWriteToFolder);
			this.userPanel.Controls.Add(this.userTree);
			this.userPanel.Controls.Add(this.helpLink);
			this.userPanel.Controls.Add(this.recipientLabel);
			this.userPanel.Controls.Add(this.permLabel);
			this.userPanel.Controls.Add(this.twoLabel);
			this.userPanel.Controls.Add(this.addressBookLink);
			this.userPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("userPanel.Dock")));
			this.userPanel.Enabled = ((bool)(resources.GetObject("userPanel.Enabled")));
			this.userPanel.Font = ((System.Drawing.Font)(resources.GetObject("userPanel.Font")));
			this.userPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("userPanel.ImeMode")));
			this.userPanel.Location = ((System.Drawing.Point)(resources.GetObject("userPanel.Location")));
			this.userPanel.Name = "userPanel";
			this.userPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("userPanel.RightToLeft")));
			this.userPanel.Size = ((System.Drawing.Size)(resources.GetObject("userPanel.Size")));
			this.userPanel.TabIndex = ((int)(resources.GetObject("userPanel.TabIndex")));
			this.userPanel.Text = resources.GetString("userPanel.Text");
			this.userPanel.Visible = ((bool)(resources.GetObject("userPanel.Visible")));
			// 
			// permDownloadImages
			// 
			this.permDownloadImages.AccessibleDescription = resources.GetString("permDownloadImages.AccessibleDescription");
			this.permDownloadImages.AccessibleName = resources.GetString("permDownloadImages.AccessibleName");
			this.permDownloadImages.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("permDownloadImages.Anchor")));
			this.permDownloadImages.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("permDownloadImages.Appearance")));
			this.permDownloadImages.BackColor = System.Drawing.Color.Transparent;
			this.permDownloadImages.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("permDownloadImages.BackgroundImage")));
			this.permDownloadImages.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permDownloadImages.CheckAlign")));
			this.permDownloadImages.Checked = true;
			this.permDownloadImages.CheckState = System.Windows.Forms.CheckState.Checked;
			this.permDownloadImages.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("permDownloadImages.Dock")));
			this.permDownloadImages.Enabled = ((bool)(resources.GetObject("permDownloadImages.Enabled")));
			this.permDownloadImages.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("permDownloadImages.FlatStyle")));
			this.permDownloadImages.Font = ((System.Drawing.Font)(resources.GetObject("permDownloadImages.Font")));
			this.permDownloadImages.ForeColor = System.Drawing.SystemColors.ControlText;
			this.permDownloadImages.Image = ((System.Drawing.Image)(resources.GetObject("permDownloadImages.Image")));
			this.permDownloadImages.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permDownloadImages.ImageAlign")));
			this.permDownloadImages.ImageIndex = ((int)(resources.GetObject("permDownloadImages.ImageIndex")));
			this.permDownloadImages.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("permDownloadImages.ImeMode")));
			this.permDownloadImages.Location = ((System.Drawing.Point)(resources.GetObject("permDownloadImages.Location")));
			this.permDownloadImages.Name = "permDownloadImages";
			this.permDownloadImages.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("permDownloadImages.RightToLeft")));
			this.permDownloadImages.Size = ((System.Drawing.Size)(resources.GetObject("permDownloadImages.Size")));
			this.permDownloadImages.TabIndex = ((int)(resources.GetObject("permDownloadImages.TabIndex")));
			this.permDownloadImages.Text = resources.GetString("permDownloadImages.Text");
			this.permDownloadImages.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permDownloadImages.TextAlign")));
			this.permDownloadImages.Visible = ((bool)(resources.GetObject("permDownloadImages.Visible")));
			// 
			// permWriteToFolder
			// 
			this.permWriteToFolder.AccessibleDescription = resources.GetString("permWriteToFolder.AccessibleDescription");
			this.permWriteToFolder.AccessibleName = resources.GetString("permWriteToFolder.AccessibleName");
			this.permWriteToFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("permWriteToFolder.Anchor")));
			this.permWriteToFolder.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("permWriteToFolder.Appearance")));
			this.permWriteToFolder.BackColor = System.Drawing.Color.Transparent;
			this.permWriteToFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("permWriteToFolder.BackgroundImage")));
			this.permWriteToFolder.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permWriteToFolder.CheckAlign")));
			this.permWriteToFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("permWriteToFolder.Dock")));
			this.permWriteToFolder.Enabled = ((bool)(resources.GetObject("permWriteToFolder.Enabled")));
			this.permWriteToFolder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("permWriteToFolder.FlatStyle")));
			this.permWriteToFolder.Font = ((System.Drawing.Font)(resources.GetObject("permWriteToFolder.Font")));
			this.permWriteToFolder.ForeColor = System.Drawing.SystemColors.ControlText;
			this.permWriteToFolder.Image = ((System.Drawing.Image)(resources.GetObject("permWriteToFolder.Image")));
			this.permWriteToFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permWriteToFolder.ImageAlign")));
			this.permWriteToFolder.ImageIndex = ((int)(resources.GetObject("permWriteToFolder.ImageIndex")));
			this.permWriteToFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("permWriteToFolder.ImeMode")));
			this.permWriteToFolder.Location = ((System.Drawing.Point)(resources.GetObject("permWriteToFolder.Location")));
			this.permWriteToFolder.Name = "permWriteToFolder";
			this.permWriteToFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("permWriteToFolder.RightToLeft")));
			this.permWriteToFolder.Size = ((System.Drawing.Size)(resources.GetObject("permWriteToFolder.Size")));
			this.permWriteToFolder.TabIndex = ((int)(resources.GetObject("permWriteToFolder.TabIndex")));
			this.permWriteToFolder.Text = resources.GetString("permWriteToFolder.Text");
			this.permWriteToFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("permWriteToFolder.TextAlign")));
			this.permWriteToFolder.Visible = ((bool)(resources.GetObject("permWriteToFolder.Visible")));
			// 
			// userTree
			// 
			this.userTree.AccessibleDescription = resources.GetString("userTree.AccessibleDescription");
			this.userTree.AccessibleName = resources.GetString("userTree.AccessibleName");
			this.userTree.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("userTree.Anchor")));
			this.userTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("userTree.BackgroundImage")));
			this.userTree.CheckBoxes = true;
			this.userTree.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("userTree.Dock")));
			this.userTree.Enabled = ((bool)(resources.GetObject("userTree.Enabled")));
			this.userTree.Font = ((System.Drawing.Font)(resources.GetObject("userTree.Font")));
			this.userTree.FullRowSelect = true;
			this.userTree.ImageIndex = ((int)(resources.GetObject("userTree.ImageIndex")));
			this.userTree.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("userTree.ImeMode")));
			this.userTree.Indent = ((int)(resources.GetObject("userTree.Indent")));
			this.userTree.ItemHeight = ((int)(resources.GetObject("userTree.ItemHeight")));
			this.userTree.LabelEdit = true;
			this.userTree.Location = ((System.Drawing.Point)(resources.GetObject("userTree.Location")));
			this.userTree.Name = "userTree";
			this.userTree.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("userTree.RightToLeft")));
			this.userTree.SelectedImageIndex = ((int)(resources.GetObject("userTree.SelectedImageIndex")));
			this.userTree.ShowRootLines = false;
			this.userTree.Size = ((System.Drawing.Size)(resources.GetObject("userTree.Size")));
			this.userTree.TabIndex = ((int)(resources.GetObject("userTree.TabIndex")));
			this.userTree.Text = resources.GetString("userTree.Text");
			this.userTree.Visible = ((bool)(resources.GetObject("userTree.Visible")));
			this.userTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.userTree_AfterCheck);
			this.userTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.userTree_AfterSelect);
			this.userTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.userTree_AfterLabelEdit);
			this.userTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.userTree_BeforeCollapse);
			this.userTree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.userTree_BeforeCheck);
			this.userTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.userTree_MouseMove);
			this.userTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.userTree_BeforeLabelEdit);
			// 
			// helpLink
			// 
			this.helpLink.AccessibleDescription = resources.GetString("helpLink.AccessibleDescription");
			this.helpLink.AccessibleName = resources.GetString("helpLink.AccessibleName");
			this.helpLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("helpLink.Anchor")));
			this.helpLink.AutoSize = ((bool)(resources.GetObject("helpLink.AutoSize")));
			this.helpLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("helpLink.Dock")));
			this.helpLink.Enabled = ((bool)(resources.GetObject("helpLink.Enabled")));
			this.helpLink.Font = ((System.Drawing.Font)(resources.GetObject("helpLink.Font")));
			this.helpLink.Image = ((System.Drawing.Image)(resources.GetObject("helpLink.Image")));
			this.helpLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("helpLink.ImageAlign")));
			this.helpLink.ImageIndex = ((int)(resources.GetObject("helpLink.ImageIndex")));
			this.helpLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("helpLink.ImeMode")));
			this.helpLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("helpLink.LinkArea")));
			this.helpLink.Location = ((System.Drawing.Point)(resources.GetObject("helpLink.Location")));
			this.helpLink.Name = "helpLink";
			this.helpLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("helpLink.RightToLeft")));
			this.helpLink.Size = ((System.Drawing.Size)(resources.GetObject("helpLink.Size")));
			this.helpLink.TabIndex = ((int)(resources.GetObject("helpLink.TabIndex")));
			this.helpLink.TabStop = true;
			this.helpLink.Text = resources.GetString("helpLink.Text");
			this.helpLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("helpLink.TextAlign")));
			this.helpLink.Visible = ((bool)(resources.GetObject("helpLink.Visible")));
			this.helpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLink_LinkClicked);
			// 
			// addressBookLink
			// 
			this.addressBookLink.AccessibleDescription = resources.GetString("addressBookLink.AccessibleDescription");
			this.addressBookLink.AccessibleName = resources.GetString("addressBookLink.AccessibleName");
			this.addressBookLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("addressBookLink.Anchor")));
			this.addressBookLink.AutoSize = ((bool)(resources.GetObject("addressBookLink.AutoSize")));
			this.addressBookLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("addressBookLink.Dock")));
			this.addressBookLink.Enabled = ((bool)(resources.GetObject("addressBookLink.Enabled")));
			this.addressBookLink.Font = ((System.Drawing.Font)(resources.GetObject("addressBookLink.Font")));
			this.addressBookLink.Image = ((System.Drawing.Image)(resources.GetObject("addressBookLink.Image")));
			this.addressBookLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("addressBookLink.ImageAlign")));
			this.addressBookLink.ImageIndex = ((int)(resources.GetObject("addressBookLink.ImageIndex")));
			this.addressBookLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("addressBookLink.ImeMode")));
			this.addressBookLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("addressBookLink.LinkArea")));
			this.addressBookLink.Location = ((System.Drawing.Point)(resources.GetObject("addressBookLink.Location")));
			this.addressBookLink.Name = "addressBookLink";
			this.addressBookLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("addressBookLink.RightToLeft")));
			this.addressBookLink.Size = ((System.Drawing.Size)(resources.GetObject("addressBookLink.Size")));
			this.addressBookLink.TabIndex = ((int)(resources.GetObject("addressBookLink.TabIndex")));
			this.addressBookLink.TabStop = true;
			this.addressBookLink.Text = resources.GetString("addressBookLink.Text");
			this.addressBookLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("addressBookLink.TextAlign")));
			this.addressBookLink.Visible = ((bool)(resources.GetObject("addressBookLink.Visible")));
			this.addressBookLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.addressBookLink_LinkClicked);
			// 
			// messagePanel
			// 
			this.messagePanel.AccessibleDescription = resources.GetString("messagePanel.AccessibleDescription");
			this.messagePanel.AccessibleName = resources.GetString("messagePanel.AccessibleName");
			this.messagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("messagePanel.Anchor")));
			this.messagePanel.AutoScroll = ((bool)(resources.GetObject("messagePanel.AutoScroll")));
			this.messagePanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("messagePanel.AutoScrollMargin")));
			this.messagePanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("messagePanel.AutoScrollMinSize")));
			this.messagePanel.BackColor = System.Drawing.Color.Transparent;
			this.messagePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("messagePanel.BackgroundImage")));
			this.messagePanel.Controls.Add(this.messageLabel);
			this.messagePanel.Controls.Add(this.messageText);
			this.messagePanel.Controls.Add(this.threeLabel);
			this.messagePanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("messagePanel.Dock")));
			this.messagePanel.Enabled = ((bool)(resources.GetObject("messagePanel.Enabled")));
			this.messagePanel.Font = ((System.Drawing.Font)(resources.GetObject("messagePanel.Font")));
			this.messagePanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("messagePanel.ImeMode")));
			this.messagePanel.Location = ((System.Drawing.Point)(resources.GetObject("messagePanel.Location")));
			this.messagePanel.Name = "messagePanel";
			this.messagePanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("messagePanel.RightToLeft")));
			this.messagePanel.Size = ((System.Drawing.Size)(resources.GetObject("messagePanel.Size")));
			this.messagePanel.TabIndex = ((int)(resources.GetObject("messagePanel.TabIndex")));
			this.messagePanel.Text = resources.GetString("messagePanel.Text");
			this.messagePanel.Visible = ((bool)(resources.GetObject("messagePanel.Visible")));
			// 
			// bottomPanel
			// 
			this.bottomPanel.AccessibleDescription = resources.GetString("bottomPanel.AccessibleDescription");
			this.bottomPanel.AccessibleName = resources.GetString("bottomPanel.AccessibleName");
			this.bottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("bottomPanel.Anchor")));
			this.bottomPanel.AutoScroll = ((bool)(resources.GetObject("bottomPanel.AutoScroll")));
			this.bottomPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("bottomPanel.AutoScrollMargin")));
			this.bottomPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("bottomPanel.AutoScrollMinSize")));
			this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.bottomPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bottomPanel.BackgroundImage")));
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("bottomPanel.Dock")));
			this.bottomPanel.Enabled = ((bool)(resources.GetObject("bottomPanel.Enabled")));
			this.bottomPanel.Font = ((System.Drawing.Font)(resources.GetObject("bottomPanel.Font")));
			this.bottomPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("bottomPanel.ImeMode")));
			this.bottomPanel.Location = ((System.Drawing.Point)(resources.GetObject("bottomPanel.Location")));
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("bottomPanel.RightToLeft")));
			this.bottomPanel.Size = ((System.Drawing.Size)(resources.GetObject("bottomPanel.Size")));
			this.bottomPanel.TabIndex = ((int)(resources.GetObject("bottomPanel.TabIndex")));
			this.bottomPanel.Text = resources.GetString("bottomPanel.Text");
			this.bottomPanel.Visible = ((bool)(resources.GetObject("bottomPanel.Visible")));
			// 
			// cancelButton
			// 
			this.cancelButton.AccessibleDescription = resources.GetString("cancelButton.AccessibleDescription");
			this.cancelButton.AccessibleName = resources.GetString("cancelButton.AccessibleName");
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cancelButton.Anchor")));
			this.cancelButton.BackColor = System.Drawing.Color.Transparent;
			this.cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cancelButton.BackgroundImage")));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cancelButton.Dock")));
			this.cancelButton.Enabled = ((bool)(resources.GetObject("cancelButton.Enabled")));
			this.cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cancelButton.FlatStyle")));
			this.cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("cancelButton.Font")));
			this.cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("cancelButton.Image")));
			this.cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelButton.ImageAlign")));
			this.cancelButton.ImageIndex = ((int)(resources.GetObject("cancelButton.ImageIndex")));
			this.cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cancelButton.ImeMode")));
			this.cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("cancelButton.Location")));
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cancelButton.RightToLeft")));
			this.cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("cancelButton.Size")));
			this.cancelButton.TabIndex = ((int)(resources.GetObject("cancelButton.TabIndex")));
			this.cancelButton.Text = resources.GetString("cancelButton.Text");
			this.cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cancelButton.TextAlign")));
			this.cancelButton.Visible = ((bool)(resources.GetObject("cancelButton.Visible")));
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.AccessibleDescription = resources.GetString("okButton.AccessibleDescription");
			this.okButton.AccessibleName = resources.GetString("okButton.AccessibleName");
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("okButton.Anchor")));
			this.okButton.BackColor = System.Drawing.Color.Transparent;
			this.okButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("okButton.BackgroundImage")));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("okButton.Dock")));
			this.okButton.Enabled = ((bool)(resources.GetObject("okButton.Enabled")));
			this.okButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("okButton.FlatStyle")));
			this.okButton.Font = ((System.Drawing.Font)(resources.GetObject("okButton.Font")));
			this.okButton.Image = ((System.Drawing.Image)(resources.GetObject("okButton.Image")));
			this.okButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("okButton.ImageAlign")));
			this.okButton.ImageIndex = ((int)(resources.GetObject("okButton.ImageIndex")));
			this.okButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("okButton.ImeMode")));
			this.okButton.Location = ((System.Drawing.Point)(resources.GetObject("okButton.Location")));
			this.okButton.Name = "okButton";
			this.okButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("okButton.RightToLeft")));
			this.okButton.Size = ((System.Drawing.Size)(resources.GetObject("okButton.Size")));
			this.okButton.TabIndex = ((int)(resources.GetObject("okButton.TabIndex")));
			this.okButton.Text = resources.GetString("okButton.Text");
			this.okButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("okButton.TextAlign")));
			this.okButton.Visible = ((bool)(resources.GetObject("okButton.Visible")));
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// EditShareForm
			// 
			this.AcceptButton = this.okButton;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cancelButton;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.userPanel);
			this.Controls.Add(this.messagePanel);
			this.Controls.Add(this.folderPanel);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.welcomePanel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "EditShareForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.welcomePanel.ResumeLayout(false);
			this.folderPanel.ResumeLayout(false);
			this.userPanel.ResumeLayout(false);
			this.messagePanel.ResumeLayout(false);
			this.bottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
