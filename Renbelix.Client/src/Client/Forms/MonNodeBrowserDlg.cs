/*
 * Shows a dialog for choosing a folder from a live tree of backup and shared folders under a
 * RootNode. Two fixed header items hold one item per share folder the local client and user may
 * read: backups made by this user, and shares offered by others. Each tree item is cached on its
 * FolderNode under the "BrowseNode" key and tagged back to it. Children load on first expand
 * through a placeholder, and roster add and delete events keep the tree current, moved onto the UI
 * thread with BeginInvoke. Closing unhooks every handler and clears the cached links through
 * Detach.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using Janus.Windows.GridEX;

using Renbelix;
using Renbelix.Core;
using Renbelix.Client.Doc;
using Renbelix.Protocol;

namespace Renbelix.Client.Forms {
	public class MonNodeBrowserDlg : BaseForm {
		//
		// Private member fields
		//
		private RootNode root;

		/// <summary>
		/// The two header items. They carry no Tag, can't be selected, and get no roster handlers
		/// of their own.
		/// </summary>
		private TreeNode backups, shares;

		private System.Windows.Forms.Label promptLabel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TreeView folderTree;
		private System.Windows.Forms.Button okButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Hooks root deletions before the controls exist, so the dialog can close itself once the
		/// explore node is gone.
		/// </summary>
		public MonNodeBrowserDlg(RootNode root) {
			this.root = root;
			this.root.RosterDelete += new ENode.RosterHandler(root_RosterDelete);
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			InitTree();
		}

		/// <summary>
		/// Detach walks every share item recursively, clearing its "BrowseNode" link and removing
		/// the folder handlers. This stops the FolderNodes from holding on to the closed dialog.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);
			root.RosterDelete -= new ENode.RosterHandler(root_RosterDelete);
			if (root.BackupsNode != null) {
				foreach (TreeNode n in backups.Nodes) {
					Detach(n);
				}
			}
			if (root.SharingNode != null) {
				foreach (TreeNode n in shares.Nodes) {
					Detach(n);
				}
			}
			BackupsNode.RosterAdd -= new ENode.RosterHandler(topLevel_RosterAdd);
			BackupsNode.RosterDelete -= new ENode.RosterHandler(topLevel_RosterDelete);
			SharingNode.RosterAdd -= new ENode.RosterHandler(topLevel_RosterAdd);
			SharingNode.RosterDelete -= new ENode.RosterHandler(topLevel_RosterDelete);
		}

		[Category("Appearance"), Description("Text that appears at the top of the browser")]
		public string PromptText {
			get {
				return promptLabel.Text;
			}
			set {
				promptLabel.Text = value;
			}
		}

		[Browsable(false)]
		public FolderNode SelectedNode {
			get {
				if (folderTree.SelectedNode == null) {
					return null;
				}
				return folderTree.SelectedNode.Tag as FolderNode;
			}
		}

		private BackupsNode BackupsNode {
			get {
				return this.root.BackupsNode;
			}
		}

		private SharingNode SharingNode {
			get {
				return this.root.SharingNode;
			}
		}

		//
		// Private methods
		//
		private void folderTree_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
			// Header items have no Tag, so they expand without loading anything.
			if (!(e.Node.Tag is FolderNode)) {
				return;
			}
			Cursor = Cursors.WaitCursor;
			DrillDown(e.Node);
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Cancelling selection on a header keeps the previous selection. OK is then enabled only
		/// if that earlier selection is a real folder item.
		/// </summary>
		private void folderTree_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
			if (e.Node == backups || e.Node == shares) {
				e.Cancel = true;
				TreeNode n = folderTree.SelectedNode;
				okButton.Enabled = n != null && n != backups && n != shares;
			} else {
				okButton.Enabled = true;
			}
		}

		private void root_RosterDelete(ENode node, ENode child) {
			// Roster events may arrive on another thread; the call is posted back to the UI thread
			// asynchronously and this run returns.
			if (InvokeRequired) {
				ENode.RosterHandler d = new ENode.RosterHandler(root_RosterDelete);
				BeginInvoke(d, new object[] { node, child });
				return;
			}
			if (root.ExploreNode == null) {
				Close();
			}
		}

		private void topLevel_RosterAdd(ENode node, ENode child) {
			if (InvokeRequired) {
				ENode.RosterHandler d = new ENode.RosterHandler(topLevel_RosterAdd);
				BeginInvoke(d, new object[] { node, child });
				return;
			}
			try {
				ShareNode shareNode = child as ShareNode;
				// Both header parents share this handler, told apart by the parent's type. Backups
				// shows only shares from me and Sharing only shares from others; each needs a
				// folder and ReadFile permission.
				if (shareNode.Folder != null && shareNode.Allowed(SharePermission.ReadFile, root.RenbelixNode.LocalClientID, root.RenbelixNode.LocalUserID)) {
					if (node is BackupsNode) {
						if (shareNode.FromMe) {
							backups.Nodes.Add(TreeNodeForFolderNode(shareNode.Folder));
						}
					} else {
						if (!shareNode.FromMe) {
							shares.Nodes.Add(TreeNodeForFolderNode(shareNode.Folder));
						}
					}
				}
			} catch (ArgumentException ex) {
				// An ArgumentException is reported to the engine instead of being rethrown.
				Engine.GetEngine().UnexpectedException(ex);
			}
		}

		private void topLevel_RosterDelete(ENode node, ENode child) {
			if (InvokeRequired) {
				ENode.RosterHandler d = new ENode.RosterHandler(topLevel_RosterDelete);
				BeginInvoke(d, new object[] { node, child });
				return;
			}
			ShareNode shareNode = child as ShareNode;
			// The item exists only if the folder was already shown; otherwise there is nothing to
			// remove.
			TreeNode treeNode = shareNode.Folder == null ? null : shareNode.Folder["BrowseNode"] as TreeNode;
			if (treeNode != null) {
				treeNode.Remove();
				Detach(treeNode);
			}
		}

		private void folderNode_RosterAdd(ENode node, ENode child) {
			if (!(child is FolderNode)) {
				return;
			}
			if (InvokeRequired) {
				ENode.RosterHandler d = new ENode.RosterHandler(folderNode_RosterAdd);
				BeginInvoke(d, new object[] { node, child });
				return;
			}
			// TreeNodeForFolderNode returns the parent's cached item, creating one if needed. When
			// the first real child arrives after DrillDown cleared the placeholder, the count is
			// 1, so the parent expands.
			TreeNode n = TreeNodeForFolderNode((FolderNode)node);
			n.Nodes.Add(TreeNodeForFolderNode((FolderNode)child));
			if (n.Nodes.Count == 1) {
				n.Expand();
			}
		}

		private void folderNode_RosterDelete(ENode node, ENode child) {
			if (!(child is FolderNode)) {
				return;
			}
			if (InvokeRequired) {
				ENode.RosterHandler d = new ENode.RosterHandler(folderNode_RosterDelete);
				BeginInvoke(d, new object[] { node, child });
				return;
			}
			TreeNode treeNode = child["BrowseNode"] as TreeNode;
			if (treeNode != null) {
				treeNode.Remove();
				Detach(treeNode);
			}
		}

		private void InitTree() {
			folderTree.BeginUpdate();
			folderTree.ImageList = Res.Resources.ShellImages.SmallIcons;
			folderTree.CollapseAll();
			// Each header gets the same icon for its normal and selected states.
			int iconIndex = Res.Resources.ShellImages.ForSpecial("backup");
			backups = new TreeNode(Res.Resources.GetString("MonNodeBrowserDlg.Backups"), iconIndex, iconIndex);
			iconIndex = Res.Resources.ShellImages.ForSpecial("sharing");
			shares = new TreeNode(Res.Resources.GetString("MonNodeBrowserDlg.Shares"), iconIndex, iconIndex);
			folderTree.Nodes.Add(backups);
			folderTree.Nodes.Add(shares);

			// Handlers are hooked before the existing children are replayed through the same add
			// handler, which runs directly here on the UI thread.
			BackupsNode.RosterAdd += new ENode.RosterHandler(topLevel_RosterAdd);
			BackupsNode.RosterDelete += new ENode.RosterHandler(topLevel_RosterDelete);
			SharingNode.RosterAdd += new ENode.RosterHandler(topLevel_RosterAdd);
			SharingNode.RosterDelete += new ENode.RosterHandler(topLevel_RosterDelete);

			foreach (ENode node in BackupsNode.Children) {
				// The cast throws if a child is not a ShareNode.
				ShareNode shareNode = (ShareNode)node;
				topLevel_RosterAdd(BackupsNode, shareNode);
			}
			foreach (ENode node in SharingNode.Children) {
				ShareNode shareNode = (ShareNode)node;
				topLevel_RosterAdd(SharingNode, shareNode);
			}
			backups.Expand();
			shares.Expand();
			folderTree.EndUpdate();
		}

		/// <summary>
		/// Walks the item and all its descendants. The "BrowseNode" check makes unhooking happen
		/// once per FolderNode, and placeholder items are skipped because their Tag is a string.
		/// </summary>
		private void Detach(TreeNode treeNode) {
			ENode node = treeNode.Tag as ENode;
			if (node != null && node["BrowseNode"] != null) {
				node["BrowseNode"] = null;
				node.RosterAdd -= new ENode.RosterHandler(folderNode_RosterAdd);
				node.RosterDelete -= new ENode.RosterHandler(folderNode_RosterDelete);
			}
			foreach (TreeNode n in treeNode.Nodes) {
				Detach(n);
			}
		}

		/// <summary>
		/// Reuses the cached item, so a FolderNode always maps to one tree item. A new item gets a
		/// placeholder child, which shows an expand button until DrillDown replaces it.
		/// </summary>
		private TreeNode TreeNodeForFolderNode(FolderNode folderNode) {
			TreeNode treeNode = folderNode["BrowseNode"] as TreeNode;
			if (treeNode == null) {
				treeNode = new TreeNode(folderNode.DisplayName, folderNode.IconIndex, folderNode.IconIndex);
				folderNode["BrowseNode"] = treeNode;
				treeNode.Tag = folderNode;
				treeNode.NodeFont = new Font(folderTree.Font, folderNode.FontStyle);
				TreeNode n = new TreeNode();
				n.Tag = "dummy";
				treeNode.Nodes.Add(n);
				treeNode.Collapse();
			}
			return treeNode;
		}

		private void DrillDown(TreeNode treeNode) {
			folderTree.BeginUpdate();
			FolderNode folderNode = treeNode.Tag as FolderNode;
			// Only the first expand, while the lone placeholder is present, loads children and
			// subscribes. Later expands skip this, so handlers are never added twice.
			if (treeNode.Nodes.Count == 1 && "dummy".Equals(treeNode.Nodes[0].Tag)) {
				treeNode.Nodes.Clear();
				foreach (ENode n in folderNode.Children) {
					folderNode_RosterAdd(folderNode, n);
				}
				folderNode.RosterAdd += new ENode.RosterHandler(folderNode_RosterAdd);
				folderNode.RosterDelete += new ENode.RosterHandler(folderNode_RosterDelete);
			}
			// on empty folder, update to see if there really isn't anything in it
			if (treeNode.Nodes.Count == 0) {
				// Runs only when the folder still has no items after loading.
				folderNode.Update();
				// give the roster add some time to finish
				System.Threading.Thread.Sleep(2000);
			}
			folderTree.EndUpdate();
		}

		/// <summary>
		/// Designer layout. OK starts disabled until BeforeSelect enables it, and the two buttons
		/// set the dialog result.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MonNodeBrowserDlg));
			this.promptLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.folderTree = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// promptLabel
			// 
			this.promptLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.promptLabel.BackColor = System.Drawing.Color.Transparent;
			this.promptLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.promptLabel.Location = new System.Drawing.Point(12, 8);
			this.promptLabel.Name = "promptLabel";
			this.promptLabel.Size = new System.Drawing.Size(436, 48);
			this.promptLabel.TabIndex = 0;
			this.promptLabel.Text = "Choose a folder:";
			this.promptLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancelButton.BackColor = System.Drawing.Color.Transparent;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point(364, 299);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.okButton.BackColor = System.Drawing.Color.Transparent;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Enabled = false;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(276, 299);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 24);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			// 
			// folderTree
			// 
			this.folderTree.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.folderTree.HideSelection = false;
			this.folderTree.ImageIndex = -1;
			this.folderTree.Location = new System.Drawing.Point(8, 72);
			this.folderTree.Name = "folderTree";
			this.folderTree.SelectedImageIndex = -1;
			this.folderTree.Size = new System.Drawing.Size(436, 215);
			this.folderTree.TabIndex = 7;
			this.folderTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.folderTree_BeforeSelect);
			this.folderTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.folderTree_BeforeExpand);
			// 
			// MonNodeBrowserDlg
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(456, 333);
			this.Controls.Add(this.folderTree);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.promptLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(232, 200);
			this.Name = "MonNodeBrowserDlg";
			this.Text = "Browse for Folder on Renbelix Personal Server";
			this.ResumeLayout(false);

		}
	}
}
