/*
 * Shows the folder shares of a SharingNode in a grid, grouped by source, and runs the share
 * commands offered for the current selection. QueryContext first works out facts about the
 * selection (count, deleted and subscribed state) and maps each command name to a TaskState.
 * ExecuteCommand then performs the matching action, such as confirmed deletion, editing,
 * navigation, subscribing, mapping, copying out or undeleting. Any command neither method resolves
 * goes to the base panel. Attach and the roster add and delete handlers call CheckNoShares, which
 * switches between the grid and an empty-state label with a create button.
 */
namespace Renbelix.Client.View
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using Janus.Windows.GridEX;

	using Renbelix.Client.Doc;
	using Renbelix.Client.Forms;
	using Renbelix.Core;
	using Renbelix.Protocol;
	using Renbelix.Res;
	using Renbelix.Util;

	/// <summary>
	/// The panel class displaying the folder shares.
	/// </summary>
	public class SharingPanel : GridPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// A single dialog instance serves both subscribe and copy, so the folder picked last stays
		/// in SelectedPath and is offered again next time.
		/// </summary>
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;

		/// <summary>
		/// Visible only while the sharing node has no children; CheckNoShares keeps both controls
		/// and ViewList in step.
		/// </summary>
		private System.Windows.Forms.Label noShareLabel;
		private System.Windows.Forms.Button shareButton;

		/// <summary>
		/// Set to the selection count at the start of a copy and compared with 10 right after to
		/// decide whether to show the freeze notice.
		/// </summary>
		private int indexSelectedFolders = 0;

		/// <summary>
		/// Initializes a new instance of the SharingPanel class
		/// </summary>
		public SharingPanel () 
		{
			InitializeComponent();
			// GroupBy takes the first group column, "Source", so the grid opens with shares
			// grouped by where they come from.
			Columns = new string[] {"DisplayName", "Source", "SourceBackup", "Subfolder", "LocalPath" };
			GroupByColumns = new string[] { "Source" };
			GroupBy = GroupByColumns[0];
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Handle "navigation" activation (double-click or enter)
		/// </summary>
		/// <param name="node"></param>
		protected override void OnNodeActivated(ENode node)
		{
			// Any node that is not a ShareNode is ignored, and so is a share with no Folder.
			ShareNode shareNode = node as ShareNode;
			if (shareNode == null)	// Only shares may be "navigated" to through the "Sharing" link under Backups.
				return;

			if (shareNode.Folder != null)
			{
				// Navigation needs Read permission on the share; without it the no-permission
				// dialog is shown instead.
				if (ExploreNode.AllAllowed(new ENode[] { node }, SharePermission.Read))
				{
					OnNavigate(shareNode.Folder);
					return;
				}
				NoPermissionDlg.Show(null);
				return;
			}
		}

		/// <value>Access to sharing root node</value>
		public SharingNode SharingNode
		{
			// The cast throws if the attached Node is not a SharingNode, so this panel must only
			// be attached to one.
			get { return (SharingNode)Node; }
		}

		/// <value>Access to sharing root exploring node</value>
		public ExploreNode ExploreNode
		{
			get	{ return SharingNode.ExploreNode; }
		}

		/// <summary>
		/// Initialize with data
		/// </summary>
		public override void Attach(ENode node)
		{
			// Update and CheckNoShares both go through SharingNode, so they run after base.Attach
			// and only when a node was actually given.
			base.Attach(node);
			if (node == null)
				return;
			SharingNode.Update();
			CheckNoShares();
		}

		/// <summary>
		/// Detach from data
		/// </summary>
		public override void Detach()
		{
			base.Detach();
		}

		/// <summary>
		/// Decode context command
		/// </summary>
		public override TaskState QueryContext(string element)
		{
			// Determine various conditions in advance so we can group the command states:
			ENode[] nodes = SelectedNodes;
			// With an empty selection all three all-flags stay true because the loop body never
			// runs; every command that uses them also tests the selection count first.
			int nSelected = nodes.Length;
			bool multiSelection = nSelected > 1;
			bool singleSelection = nSelected == 1;
			bool singleExplored = singleSelection && nodes[0] is ShareNode && ((ShareNode)nodes[0]).Folder != null;
			bool allDeleted = true;
			bool allSubscribed = true;
			bool allNotDeleted = true;
			// The loop casts each selected node to ShareNode, so a selection holding any other
			// node type throws here.
			foreach (ShareNode node in nodes)
			{
				// A node counts as deleted only when it has a folder marked IsDeleted;
				// allDeleted is cleared by every other node, including nodes with no folder at
				// all.
				if (node.Folder != null && node.Folder.IsDeleted)
					allNotDeleted = false;
				else
					allDeleted = false;
				if (node.Subscription == null)
					allSubscribed = false;
				// Once neither allSubscribed nor allDeleted can become true again the loop stops,
				// so allNotDeleted only reflects the nodes seen up to that point.
				if (!allSubscribed && !allDeleted)
					break;	// mixed	
			}
			// Walk from most general to most specific:
			switch (element)
			{
				// The welcome and group entries and shareCreate do not depend on the selection.
				case "welcomeSharing":
					return TaskState.Selected;
				case "welcomeGroup":
					return TaskState.Normal;
				case "shareGroup":
					return TaskState.Normal;
				case "shareCreate":
					return TaskState.Normal;
				case "shareEdit":
					// Edit and view need exactly one share that has a Folder, plus Edit or Read
					// permission respectively.
					if (singleExplored && ExploreNode.AllAllowed(nodes, SharePermission.Edit))
						return TaskState.Normal;
					return TaskState.Disabled;
				case "shareViewFiles":
					if (singleExplored && ExploreNode.AllAllowed(nodes, SharePermission.Read))
						return TaskState.Normal;
					return TaskState.Disabled;
				case "shareDelete":
					// Deleting one share needs Delete permission and a share created by this user;
					// with a multi-selection the command falls through to the base panel.
					if (singleSelection)
					{
						ShareNode node = SelectedNodes[0] as ShareNode;
						if (ExploreNode.AllAllowed(nodes, SharePermission.Delete) && node.FromMe)
							return TaskState.Normal;
						return TaskState.Disabled;
					}
					break;
				case "shareDeleteSelected":
					if (multiSelection)
					{
						// A single share in the selection that is not FromMe disables the whole
						// bulk delete.
						foreach (ShareNode node in SelectedNodes)
						{
							if (!node.FromMe)
								return TaskState.Disabled;
						}
						return !(ExploreNode.AllAllowed( nodes, SharePermission.Delete)) ? TaskState.Disabled : TaskState.Normal;
					}
					break;
				case "shareForceSynch":
				case "shareForceSynchSelected":
					// Force sync is only offered in developer mode, and it is enabled as soon as
					// any selected share is subscribed; otherwise the base panel decides.
					if (RootNode.DeveloperMode)
					{
						foreach (ShareNode node in nodes)
						{
							if (node.Subscribed)
								return TaskState.Normal;
						}
					}
					break;
				case "shareSubscribe":
					if (singleExplored && ExploreNode.AllAllowed(nodes, SharePermission.Subscribable))
					{
						ShareNode node = SelectedNodes[0] as ShareNode;
						if (node != null && node.Folder != null && !node.Folder.IsDeleted && !node.FromMe)
						{
							// An already subscribed share hides Subscribe rather than disabling
							// it. Deleted shares and the user's own shares are disabled.
							if (!node.Subscribed)
								return TaskState.Normal;
							return TaskState.Hidden;
						}
					}
					return TaskState.Disabled;
				case "shareUnsubscribe":
					if (singleExplored)
					{
						ShareNode node = SelectedNodes[0] as ShareNode;
						if (node != null && node.Subscribed)
							return TaskState.Normal;
					}
					break;
				case "shareMapRemote":	// nodes[0] is share
					if (singleSelection)
					{
						ShareNode node = nodes[0] as ShareNode;
						// Mapping to a local folder is only offered for shares of type stPuller.
						if (node != null && node.ShareType == ShareType.stPuller)
							return TaskState.Normal;
					}
					break;
				case "folderCopyFolder":
					if (singleExplored)
					{
						if (allNotDeleted && ExploreNode.AllAllowed(nodes, SharePermission.ReadBackup))
							return TaskState.Normal;
					}
					// A single selection that fails the checks is disabled, and a multi-selection
					// goes to the base panel so that folderCopySelected governs it.
					if (!multiSelection)
						return TaskState.Disabled;
					break;
				case "folderCopySelected":
					if (multiSelection)
					{
						if (allNotDeleted && ExploreNode.AllAllowed(nodes, SharePermission.ReadBackup))
							return TaskState.Normal;
					}
					// A multi-selection containing a deleted share is disabled; single or empty
					// selections fall through to the base panel.
					if (multiSelection && !allNotDeleted)
						return TaskState.Disabled;
					break;					
				case "folderUndeleteFolder":
					// Each else belongs to the innermost if, so Disabled is returned only when
					// every earlier test passed and Write permission is missing; any other failure
					// goes to the base panel.
					if (singleExplored)
						if (allDeleted)
							if (allSubscribed)
								if (ExploreNode.AllAllowed(nodes, SharePermission.Write))
									return TaskState.Normal;
								else
									return TaskState.Disabled;
					break;
				case "folderUndeleteSelected":
					if (multiSelection)
						if (allDeleted)
							if (allSubscribed)
								if (ExploreNode.AllAllowed(nodes, SharePermission.Write))
									return TaskState.Normal;
								else
									return TaskState.Disabled;
					break;
			}
			return base.QueryContext(element);	// No resolution - parent must take charge
		}

		/// <summary>
		/// Execute context command
		/// </summary>
		public override void ExecuteCommand(string command)
		{
			switch (command)
			{
				case "shareCreate":
					// Creating a share is handled by the root node, not by this panel.
					RootNode.OnCommandRequest(command);
					return;
				case "shareDelete":
				case "shareDeleteSelected":
					foreach (ENode node in SelectedNodes)
					{
						ShareNode shareNode = node as ShareNode;
						if (shareNode != null)
						{
							// The default button is Cancel. Yes deletes this share, No skips only
							// this share, and Cancel abandons the rest of the selection.
							DialogResult drDlg = MessageBox.Show(
								this, 
								string.Format(Resources.GetString("SharingPanel.DeleteConfirmTemplate"), shareNode.DisplayName), 
								Resources.GetString("SharingPanel.DeleteConfirmTitle"), 
								MessageBoxButtons.YesNoCancel, 
								MessageBoxIcon.Question, 
								MessageBoxDefaultButton.Button3);
							if (drDlg == DialogResult.Yes || drDlg == DialogResult.OK)
								SharingNode.DeleteShare(shareNode, string.Empty);
							else if (drDlg == DialogResult.Cancel)	// Skip delete
								return;
						}
					}
					return;
				case "shareEdit":
					// This relies on QueryContext enabling the command only for a single
					// selection; SelectedNodes[0] needs a non-empty selection.
					ShareNode editNode = SelectedNodes[0] as ShareNode;
					if (editNode != null)
					{
						EditShareForm form = new EditShareForm(SharingNode);
						form.Share = editNode.ShareInfo;
						// Shares not created by this user open in the form read-only.
						form.ReadOnly = !editNode.FromMe;
						form.Show();
					}
					return;
				case "shareViewFiles":
					ShareNode viewFilesNode = SelectedNodes[0] as ShareNode;
					if (viewFilesNode != null && viewFilesNode.Folder != null)
						OnNavigate(viewFilesNode.Folder);
					return;
				case "shareForceSynch":
				case "shareForceSynchSelected":
					foreach (ENode node in SelectedNodes)
					{
						ShareNode shareNode = node as ShareNode;
						// No null check is made after the cast, so this expects the selection to
						// hold only shares.
						if (shareNode.Subscribed)
							shareNode.Subscription.ForceSync();
					}
					return;
				case "shareSubscribe":
					ShareNode subscribeNode = SelectedNodes[0] as ShareNode;
					if (subscribeNode == null)
						return;

					// The warning text depends on whether the user may write to the share.
					string warning = ExploreNode.AllAllowed(SelectedNodes, SharePermission.Write) ? Resources.GetString("SharingPanel.SyncWarning.Writable.Text") : Resources.GetString("SharingPanel.SyncWarning.ReadOnly.Text");
					if (DialogResult.OK != MessageBox.Show(this, warning, Resources.GetString("SharingPanel.SyncWarning.Title"),MessageBoxButtons.OKCancel,MessageBoxIcon.Information))
						return;
					if (DialogResult.OK != folderBrowserDialog.ShowDialog(this))
						return;
					// Check free space (> share size.)
					if (!RootNode.RenbelixNode.CanWritePath(folderBrowserDialog.SelectedPath))
					{
						MessageBox.Show( this, 
							Resources.GetString("BackupsPanel.UnwritableTargetFolder.Text"), 
							Resources.GetString("BackupsPanel.UnwritableTargetFolder.Title"), 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						return;
					}
					// ActualSize is multiplied by 1024 to compare with free bytes, e.g. an
					// ActualSize of 2048 needs 2,097,152 free bytes.
					if (GenUtil.FreeSpaceBytes(folderBrowserDialog.SelectedPath) < (subscribeNode.Size.ActualSize * 1024L))
					{
						MessageBox.Show(this,
							Resources.GetString("FolderPanel.SpaceLimited.Text"),
							Resources.GetString("FolderPanel.SpaceLimited.Title"), 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						return;
					}
                    // Check exact name for possible file conflict:
			        string localPath2 = Path.Combine(folderBrowserDialog.SelectedPath, subscribeNode.DisplayName);
			        // If the file check itself throws, the exception is reported and the checks
			        // carry on as if no file were found.
			        try
			        {
			            if (File.Exists(localPath2))
			            {
			                MessageBox.Show(
			                    this,
			                    Resources.Format("BackupsPanel.FileNameConflictTemplate", subscribeNode.DisplayName),
			                    Resources.GetString("BackupsPanel.FileNameConflictTitle"),
			                    MessageBoxButtons.OK,
			                    MessageBoxIcon.Error);
			                return;
			            }
			        }
			        catch (Exception ex)
			        {
			            Engine.SuspiciousException(ex, "Testing for file with same name as folder backup target");
			        }
			        // Check for conflict with prefix.suffix equivalents of folder name:
			        if (subscribeNode.Folder != null)
			        {
			            string path = Path.Combine(folderBrowserDialog.SelectedPath, subscribeNode.DisplayName);
			            string message;
			            // CanSubscribe can veto the target path and supplies the message shown to
			            // the user.
			            if (!ExploreNode.CanSubscribe(path, out message))
			            {
			                MessageBox.Show(
			                    message,
			                    Resources.GetString("SharingPanel.CantSubscribe.Title"),
			                    MessageBoxButtons.OK,
			                    MessageBoxIcon.Warning);
			                return;
			            }
			            // Unlike copying, subscribing never offers to overwrite an existing
			            // folder; it just stops.
			            if (Directory.Exists(path))
			            {
			                MessageBox.Show(
			                    this,
			                    Resources.Format("SharingPanel.ForderOverwriteDeniedTemplate", subscribeNode.DisplayName),
			                    Resources.GetString("SharingPanel.SynchronizationConflictTitle"),
			                    MessageBoxButtons.OK,
			                    MessageBoxIcon.Information);
			                return;
			            }
			            // The subscription path is the chosen folder combined with the share's
			            // display name, the same path that was checked above.
			            subscribeNode.Subscribe(Path.Combine(folderBrowserDialog.SelectedPath,subscribeNode.DisplayName));
			        }
					// For a share without a Folder, the dialogs and checks above run but no
					// subscription is made.
					return;
				case "shareUnsubscribe":
					ShareNode unsubscribeNode = SelectedNodes[0] as ShareNode;
					if (unsubscribeNode == null)
						return;
					unsubscribeNode.Unsubscribe();
					return;
				case "shareMapRemote":
					// MapLocal runs only after the user confirms with OK.
					if (DialogResult.OK == MessageBox.Show(this, Resources.GetString("SharingPanel.MapConfirm.Text"), Resources.GetString("SharingPanel.MapConfirm.Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
					{
						ShareNode remoteNode = SelectedNodes[0] as ShareNode;	// same
						if (remoteNode == null)
							return;
						remoteNode.MapLocal();
					}
					return;
				case "folderCopyFolder":
				case "folderCopySelected":
					if (DialogResult.OK != folderBrowserDialog.ShowDialog(this))
						return;
					indexSelectedFolders = SelectedNodes.Length;
					// Ten or more selected shares trigger an informational notice before the copy;
					// 15000u is passed as the notice's extra argument.
					if (indexSelectedFolders >= 10)
					{
						MessageBoxEx.Show(this, Resources.GetString("BackupsPanel.FreezeNotification.Text"), Resources.GetString("BackupsPanel.FreezeNotification.Title"),
							MessageBoxButtons.OK, MessageBoxIcon.Information, 15000u);
					}
					// Writability is checked before free space, and either failure aborts the
					// whole copy.
					if (!RootNode.RenbelixNode.CanWritePath(folderBrowserDialog.SelectedPath))
					{
						MessageBox.Show( this, 
							Resources.GetString("BackupsPanel.UnwritableTargetFolder.Text"), 
							Resources.GetString("BackupsPanel.UnwritableTargetFolder.Title"), 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						return;
					}
					// Check if there's enough free space (>= size of all selected sources)
					long fileSize = 0L;
					// The space check sums every selected share, including those without a Folder
					// that are later skipped, e.g. 100 + 200 + 300 gives 600 * 1024 = 614,400
					// bytes.
					foreach (ShareNode selected in SelectedNodes)
						fileSize += selected.Size.ActualSize;
					if (GenUtil.FreeSpaceBytes(folderBrowserDialog.SelectedPath) < (fileSize * 1024L))
					{
						MessageBox.Show(this,
							Resources.GetString("FolderPanel.SpaceLimited.Text"),
							Resources.GetString("FolderPanel.SpaceLimited.Title"), 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						return;
					}

					foreach (ShareNode selected in SelectedNodes)
					{
						// From here on, a problem with one share shows a message and moves on to
						// the next share instead of stopping the copy.
						if (selected.Folder != null)
						{
							string localPath = Path.Combine(folderBrowserDialog.SelectedPath, selected.DisplayName);

							// Check for incompatible folder content lurking within backup target
							if (!selected.Folder.CanSaveTo(localPath))
							{
								MessageBox.Show( this, 
									Resources.GetString("BackupsPanel.IllegalTargetFolder.Text"), 
									Resources.GetString("BackupsPanel.IllegalTargetFolder.Title"), 
									MessageBoxButtons.OK, 
									MessageBoxIcon.Error);
								continue;
							}
							// Check for file with same name as backup folder in save to folder:
							try 
							{
								if (File.Exists(localPath)) 
								{
									MessageBox.Show(
										this,
										Resources.Format("BackupsPanel.FileNameConflictTemplate", selected.DisplayName),
										Resources.GetString("BackupsPanel.FileNameConflictTitle"),
										MessageBoxButtons.OK,
										MessageBoxIcon.Error);
									continue;
								}
							}
							catch (Exception ex) 
							{
								Engine.SuspiciousException(ex, "Testing for file with same name as folder backup target");
							}
							// An existing folder with the same name is overwritten only when the
							// user answers Yes.
							if (Directory.Exists(localPath))
							{
								DialogResult drDlg = MessageBox.Show(
									this, 
									Resources.Format("BackupsPanel.FolderOverwriteConfirmTemplate", selected.DisplayName),
									Resources.GetString("BackupsPanel.FolderOverwriteConfirmTitle"), 
									MessageBoxButtons.YesNo, 
									MessageBoxIcon.Warning);
								if (drDlg != DialogResult.Yes)
									continue;
							}
							// SaveTo receives the chosen parent folder, not localPath, which was
							// built only for the checks.
							selected.Folder.SaveTo(folderBrowserDialog.SelectedPath);
						}
					}
					return;
				case "folderUndeleteFolder":
				case "folderUndeleteSelected":
				{
					// Only shares with a Folder are undeleted and counted; the count picks the
					// single-folder or the multiple-folder alert, or none when it is zero.
					int count = 0;
					string lastFolder = string.Empty;
					foreach (ShareNode selected in SelectedNodes)
					{
						if (selected.Folder != null)
						{
							selected.Folder.Undelete();
							lastFolder = selected.Folder.DisplayName;
							count++;
						}
					}
					if (count == 0)
						return;
					if (count == 1)
					{
						RootNode.PostAlert("Undelete.ConfirmSingleFolder", lastFolder);
						return;
					}
					RootNode.PostAlert("Undelete.ConfirmMultiple", count, 0);
					return;
				}
				default:
					break;
			}
			base.ExecuteCommand(command);	// No resolution - parent must take charge
		}

		protected override void OnRosterAdd(ENode child)
		{
			base.OnRosterAdd(child);
			// While the grid is hidden, an added share may end the empty state, so the panel is
			// re-checked.
			if (!ViewList)
				CheckNoShares();
		}

		protected override void OnRosterDelete(ENode child)
		{
			base.OnRosterDelete(child);
			// After a removal the panel only needs re-checking once the last share is gone.
			if (SharingNode.NumChildren == 0)
				CheckNoShares();
		}

		private void CheckNoShares()
		{
			// An empty sharing node shows the label and create button and hides the grid list; any
			// child reverses all three.
			bool noShares = SharingNode.NumChildren == 0;
			shareButton.Visible = noShares;
			noShareLabel.Visible = noShares;
			ViewList = !noShares;
		}

		private void shareButton_Click(object sender, System.EventArgs e)
		{
			// The empty-state button goes through the same command path as the context menu's
			// shareCreate.
			ExecuteCommand("shareCreate");
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SharingPanel));
			Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.noShareLabel = new System.Windows.Forms.Label();
			this.shareButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			((System.Windows.Forms.Control)(this.topPanel)).Name = "topPanel";
			((System.Windows.Forms.Control)(this.topPanel)).Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
			((System.Windows.Forms.Control)(this.topPanel)).Visible = ((bool)(resources.GetObject("topPanel.Visible")));
			// 
			// grid
			// 
			this.grid.ControlStyle.ControlColor = System.Drawing.SystemColors.ActiveCaption;
			gridEXLayout1.LayoutReferences.AddRange(new Janus.Windows.Common.Layouts.JanusLayoutReference[] {
																												new Janus.Windows.Common.Layouts.JanusLayoutReference("GridEXLayoutData.RootTable.Columns.Column4.ButtonImage", ((System.Drawing.Bitmap)(resources.GetObject("resource"))))}
				);
			gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
			this.grid.DesignTimeLayout = gridEXLayout1;
			this.grid.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Flat;
			this.grid.FocusCellFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
			this.grid.FocusCellFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.grid.GroupByBoxFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(100)), ((System.Byte)(120)));
			this.grid.GroupByBoxFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(170)), ((System.Byte)(170)), ((System.Byte)(190)));
			this.grid.GroupByBoxFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.Vertical;
			this.grid.GroupByBoxFormatStyle.FontItalic = Janus.Windows.GridEX.TriState.True;
			this.grid.GroupByBoxInfoFormatStyle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(170)));
			this.grid.GroupByBoxInfoFormatStyle.ForeColor = System.Drawing.Color.AliceBlue;
			this.grid.GroupRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
			this.grid.GroupRowFormatStyle.BackColorGradient = System.Drawing.Color.Transparent;
			this.grid.GroupRowFormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
			this.grid.HeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Flat;
			this.grid.HeaderFormatStyle.BackColor = System.Drawing.SystemColors.Window;
			this.grid.HeaderFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((System.Byte)(120)), ((System.Byte)(120)), ((System.Byte)(140)));
			this.grid.HeaderFormatStyle.BackgroundGradientMode = Janus.Windows.GridEX.BackgroundGradientMode.Vertical;
			this.grid.HeaderFormatStyle.FontSize = 10F;
			((System.Windows.Forms.Control)(this.grid)).Location = ((System.Drawing.Point)(resources.GetObject("grid.Location")));
			((System.Windows.Forms.Control)(this.grid)).Name = "grid";
			this.grid.RowFormatStyle.BackColor = System.Drawing.Color.Transparent;
			this.grid.SelectedInactiveFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
			this.grid.SelectedInactiveFormatStyle.ForeColor = System.Drawing.SystemColors.HighlightText;
			((System.Windows.Forms.Control)(this.grid)).Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
			this.grid.TableHeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Raised;
			this.grid.TotalRowFormatStyle.BackColor = System.Drawing.Color.Transparent;
			this.grid.WatermarkImage.Alpha = 35;
			this.grid.WatermarkImage.Image = ((System.Drawing.Image)(resources.GetObject("grid.WatermarkImage.Image")));
			this.grid.WatermarkImage.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.grid.WatermarkImage.WashMode = Janus.Windows.GridEX.WashMode.LeaveOpaque;
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
			this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
			// 
			// noShareLabel
			// 
			((System.Windows.Forms.Control)(this.noShareLabel)).AccessibleDescription = resources.GetString("noShareLabel.AccessibleDescription");
			((System.Windows.Forms.Control)(this.noShareLabel)).AccessibleName = resources.GetString("noShareLabel.AccessibleName");
			((System.Windows.Forms.Control)(this.noShareLabel)).Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("noShareLabel.Anchor")));
			this.noShareLabel.AutoSize = ((bool)(resources.GetObject("noShareLabel.AutoSize")));
			((System.Windows.Forms.Control)(this.noShareLabel)).BackColor = System.Drawing.Color.Transparent;
			((System.Windows.Forms.Control)(this.noShareLabel)).Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("noShareLabel.Dock")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Enabled = ((bool)(resources.GetObject("noShareLabel.Enabled")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Font = ((System.Drawing.Font)(resources.GetObject("noShareLabel.Font")));
			this.noShareLabel.Image = ((System.Drawing.Image)(resources.GetObject("noShareLabel.Image")));
			this.noShareLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("noShareLabel.ImageAlign")));
			this.noShareLabel.ImageIndex = ((int)(resources.GetObject("noShareLabel.ImageIndex")));
			this.noShareLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("noShareLabel.ImeMode")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Location = ((System.Drawing.Point)(resources.GetObject("noShareLabel.Location")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Name = "noShareLabel";
			((System.Windows.Forms.Control)(this.noShareLabel)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("noShareLabel.RightToLeft")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Size = ((System.Drawing.Size)(resources.GetObject("noShareLabel.Size")));
			((System.Windows.Forms.Control)(this.noShareLabel)).TabIndex = ((int)(resources.GetObject("noShareLabel.TabIndex")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Text = resources.GetString("noShareLabel.Text");
			this.noShareLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("noShareLabel.TextAlign")));
			((System.Windows.Forms.Control)(this.noShareLabel)).Visible = ((bool)(resources.GetObject("noShareLabel.Visible")));
			// 
			// shareButton
			// 
			((System.Windows.Forms.Control)(this.shareButton)).AccessibleDescription = resources.GetString("shareButton.AccessibleDescription");
			((System.Windows.Forms.Control)(this.shareButton)).AccessibleName = resources.GetString("shareButton.AccessibleName");
			((System.Windows.Forms.Control)(this.shareButton)).Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("shareButton.Anchor")));
			((System.Windows.Forms.Control)(this.shareButton)).BackgroundImage = ((System.Drawing.Image)(resources.GetObject("shareButton.BackgroundImage")));
			((System.Windows.Forms.Control)(this.shareButton)).Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("shareButton.Dock")));
			((System.Windows.Forms.Control)(this.shareButton)).Enabled = ((bool)(resources.GetObject("shareButton.Enabled")));
			this.shareButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("shareButton.FlatStyle")));
			((System.Windows.Forms.Control)(this.shareButton)).Font = ((System.Drawing.Font)(resources.GetObject("shareButton.Font")));
			this.shareButton.Image = ((System.Drawing.Image)(resources.GetObject("shareButton.Image")));
			this.shareButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("shareButton.ImageAlign")));
			this.shareButton.ImageIndex = ((int)(resources.GetObject("shareButton.ImageIndex")));
			this.shareButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("shareButton.ImeMode")));
			((System.Windows.Forms.Control)(this.shareButton)).Location = ((System.Drawing.Point)(resources.GetObject("shareButton.Location")));
			((System.Windows.Forms.Control)(this.shareButton)).Name = "shareButton";
			((System.Windows.Forms.Control)(this.shareButton)).RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("shareButton.RightToLeft")));
			((System.Windows.Forms.Control)(this.shareButton)).Size = ((System.Drawing.Size)(resources.GetObject("shareButton.Size")));
			((System.Windows.Forms.Control)(this.shareButton)).TabIndex = ((int)(resources.GetObject("shareButton.TabIndex")));
			((System.Windows.Forms.Control)(this.shareButton)).Text = resources.GetString("shareButton.Text");
			this.shareButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("shareButton.TextAlign")));
			((System.Windows.Forms.Control)(this.shareButton)).Visible = ((bool)(resources.GetObject("shareButton.Visible")));
			((System.Windows.Forms.Control)(this.shareButton)).Click += new System.EventHandler(this.shareButton_Click);
			// 
			// $this
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.shareButton);
			this.Controls.Add(this.noShareLabel);
			this.DockPadding.All = 4;
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "SharingPanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.SelectedSnapshot = new WeakReference[0];
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = "Folder Sharing";
			this.ViewList = false;
			this.Controls.SetChildIndex(this.noShareLabel, 0);
			this.Controls.SetChildIndex(this.shareButton, 0);
			this.Controls.SetChildIndex(this.topPanel, 0);
			this.Controls.SetChildIndex(this.grid, 0);
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);

		}

	}
}
