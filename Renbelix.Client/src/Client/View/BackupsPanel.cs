/*
 * Shows the user's backups in a grid grouped by source and turns task-pane commands into restore,
 * delete, undelete, purge, share, open and sync actions on the selected shares. Attach binds the
 * panel to a backups node and subscribes to the root node's property changes, and Detach removes
 * that subscription. QueryContext derives selection flags (single or multiple, all deleted, none
 * deleted, all subscribed) and maps each task element to a state. ExecuteCommand runs the matching
 * action after checking permissions through CheckAccess and RequestPassword. Restores go through
 * RestoreBackup, which checks the target folder before asking the folder node to save itself
 * there.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Text;

using Renbelix.Client.Forms;
using Renbelix.Client.Doc;
using Renbelix.Protocol;
using Renbelix.Core;
using Renbelix.Util;
using Renbelix.Res;

namespace Renbelix.Client.View
{
	/// <summary>
	/// Summary description for BackupsPanel.
	/// </summary>
	public class BackupsPanel : Renbelix.Client.View.GridPanel
	{
		/// <summary>
		/// Holds the root node whose PropertyChanged event was hooked in Attach, so Detach unhooks
		/// the same instance it subscribed to.
		/// </summary>
		private RenbelixNode renbelixNode;
		/// <summary>
		/// Shared by the restore and copy commands: the restore command may preset SelectedPath
		/// with a suggested restore location, and both read SelectedPath after the dialog closes.
		/// </summary>
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Sets up the grid so backups are listed with their source, size and local path, and are
		/// grouped by the Source column from the start.
		/// </summary>
		public BackupsPanel() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            Columns = new string[] { "DisplayName", "Source", "Size", "LocalPath" };
            GroupByColumns = new string[] { "Source" };
            GroupBy = "Source";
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

        #region ---------------OnEvent---------------------------------------------------
        /// <summary>
        /// Opening a share navigates to its folder only when the folder exists; if ListFiles is not
        /// granted, the user is asked for a password first, and navigation happens only if that
        /// succeeds.
        /// </summary>
        protected override void OnNodeActivated(ENode node)
        {
            ShareNode share = node as ShareNode;

            if (share != null && share.Folder != null)
            {
                if (ExploreNode.AllAllowed(new ENode[] { node }, Renbelix.Protocol.SharePermission.ListFiles))
                {
                    OnNavigate(share.Folder);
                }
                else
                {
                    if (RequestPassword(share))
                    {
                        OnNavigate(share.Folder);
                    }
                }
            }
        }
        #endregion

        #region ---------------renbelix-specific accessors----------------------------------
        /// <summary>
        /// Casts the attached node, so it returns null when nothing is attached and throws
        /// InvalidCastException if the attached node is not a BackupsNode.
        /// </summary>
        public BackupsNode BackupsNode
        {
            get { return (BackupsNode)Node; }
        }

        public ExploreNode ExploreNode
        {
            get { return BackupsNode.ExploreNode; }
        }
        #endregion

        #region  ---------------ENode-----------------------------------------------------
        /// <summary>
        /// After the base attach, a non-null node is refreshed and the panel starts listening to
        /// the root node so sizes are recalculated as transfers progress; attaching null skips all
        /// of this.
        /// </summary>
        public override void Attach(ENode node)
        {
            base.Attach(node);

            if (node != null)
            {
                BackupsNode.Update();
                renbelixNode = RootNode.RenbelixNode;
                renbelixNode.PropertyChanged +=
                    new ENode.PropertyChangedHandler(RenbelixNode_PropertyChanged);

                Title = BackupsNode.Name;
            }
        }

        /// <summary>
        /// Unsubscribes only when a node is attached, matching Attach, which subscribes only for a
        /// non-null node; a fresh delegate works for removal because delegates with the same target
        /// and method compare equal.
        /// </summary>
        public override void Detach()
        {
            if (Node != null)
            {
                renbelixNode.PropertyChanged -=
                    new ENode.PropertyChangedHandler(RenbelixNode_PropertyChanged);
                renbelixNode = null;
            }
            base.Detach();
        }

        /// <summary>
        /// Decides the task-pane state of each element from the current selection, and falls back
        /// to the base panel for elements it does not handle and for cases that reach a break.
        /// </summary>
        public override GridPanel.TaskState QueryContext(string element)
        {
            ENode[] sl = SelectedNodes;
            int numSelected = sl.Length;
            bool multipleSelected = numSelected > 1;
            bool singleSelected = numSelected == 1;
            // A single selection counts as a share selection only when it is a ShareNode with a
            // folder, which the folder-level tasks below need.
            bool singleShareSelected = singleSelected
                && sl[0] is ShareNode && ((ShareNode)sl[0]).Folder != null;

            // With an empty selection all three flags stay true; for example, two shares where
            // only the first has a deleted folder end with allDeleted and noneDeleted both false.
            bool allDeleted = true;
            bool allSubscribed = true;
            bool noneDeleted = true;
            foreach (ShareNode node in sl)
            {
                if (node.Folder != null && node.Folder.IsDeleted)
                {
                    noneDeleted = false;
                }
                else
                {
                    allDeleted = false;
                }
                if (node.Subscription == null)
                {
                    allSubscribed = false;
                }
                // The loop stops once both allSubscribed and allDeleted are false, because neither
                // can become true again.
                if (!allSubscribed && !allDeleted) break;
            }

            switch (element)
            {
                case "backupGroup":
                case "restoreGroup":
                case "fileFolderGroup":
                    return TaskState.Normal;

                case "welcomeBackups":
                    return TaskState.Selected;

                case "backupCreate":
                case "backupRecommended":
                    return TaskState.Normal;

                // Restore is offered for exactly one selected share that is not subscribed and
                // whose folder is not deleted.
                case "backupRestore":
                    if (singleSelected && !allSubscribed && !allDeleted)
                        return TaskState.Normal;
                    break;

                case "backupCancelRestore":
                    if (ExploreNode.IsRestoring(sl))
                        return TaskState.Normal;
                    break;

                // With more than one selection, delete is shown disabled rather than passed on to
                // the base panel.
                case "backupDelete":
                    if (singleSelected) return TaskState.Normal;
                    if (multipleSelected) return TaskState.Disabled;
                    break;

                case "folderViewFiles":
                    if (singleShareSelected && noneDeleted)
                    {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;

                case "folderCopyFolder":
                    if (singleShareSelected && noneDeleted)
                    {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;

                // Undelete needs a single share whose folder is deleted and subscribed, and also
                // needs Append permission; without it the task is shown disabled.
                case "folderUndeleteFolder":
                    if (singleShareSelected && allDeleted && allSubscribed)
                    {
                        if (!ExploreNode.AllAllowed(sl, Renbelix.Protocol.SharePermission.Append))
                            return TaskState.Disabled;
                        return TaskState.Normal;
                    }
                    break;

                case "folderUndeleteSelected":
                    if (multipleSelected && allDeleted && allSubscribed)
                    {
                        if (!ExploreNode.AllAllowed(sl, Renbelix.Protocol.SharePermission.Append))
                            return TaskState.Disabled;
                        return TaskState.Normal;
                    }
                    break;

                // The extra true argument to AllAllowed is passed only for the share-folder check.
                case "folderShareFolder":
                    if (singleShareSelected &&
                        ExploreNode.AllAllowed(sl, Renbelix.Protocol.SharePermission.ChangeShares, true))
                    {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;

                case "folderOpenFolder":
                    if (singleShareSelected && allSubscribed && noneDeleted)
                    {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;

                case "folderPurge":
                    if (!singleShareSelected) return TaskState.Disabled;
                    return TaskState.Normal;

                case "folderPurgeFolder":
                    if (singleShareSelected && allDeleted) return TaskState.Normal;
                    break;

                case "folderPurgeDeletedFolder":
                    if (singleShareSelected && noneDeleted) return TaskState.Normal;
                    break;

                case "folderPurgeVersionsFolder":
                    if (singleShareSelected) return TaskState.Normal;
                    break;

                case "folderPurgeDeletedSelected":
                case "folderPurgeVersionsSelected":
                    if (multipleSelected)
                    {
                        if (!ExploreNode.AllAllowed(sl, Renbelix.Protocol.SharePermission.Purge))
                            return TaskState.Disabled;
                        return TaskState.Normal;
                    }
                    break;

                // Force-sync tasks are handled only in developer mode; otherwise the element falls
                // through to the base panel.
                case "backupForceSynch":
                    if (RootNode.DeveloperMode)
                    {
                        if (!singleShareSelected || !allSubscribed)
                            return TaskState.Disabled;
                        return TaskState.Normal;
                    }
                    break;

                case "backupForceSynchSelected":
                    if (multipleSelected && allSubscribed && RootNode.DeveloperMode)
                    {
                        return TaskState.Normal;
                    }
                    break;
            }

            return base.QueryContext(element);
        }

        /// <summary>
        /// Runs the command picked in the task pane against the selected nodes; commands this panel
        /// does not know go to the base panel.
        /// </summary>
        public override void ExecuteCommand(string command)
        {
            switch (command)
            {
                case "backupCreate":
                case "backupRecommended":
                    //route to root
                    RootNode.OnCommandRequest(command);
                    return;

                case "backupRestore":
                    // The first selected node is read before the count check; the restore
                    // continues only when exactly one node is selected and it is a ShareNode.
                    ShareNode folderRestored = SelectedNodes[0] as ShareNode;
                    if (SelectedNodeCount == 1)
                    {
                        if (folderRestored == null)
                            return;
                        if (CheckAccess(folderRestored,
                            Renbelix.Protocol.SharePermission.Restore, true))
                        {
                            string suggestedPath = null;
                            RestoreInfo restoreInfo = null;
                            // Any null link in Monitor.Info.RestoreInfo is logged and the restore
                            // goes on without a suggested path instead of aborting.
                            try
                            {
                                restoreInfo = folderRestored.Monitor.Info.RestoreInfo;
                            }
                            catch (NullReferenceException ne)
                            {
                                Tracer.FormatIf(
                                    Renbelix.Core.Tracer.GUI,
                                    "**** Unexpected condition: share.Monitor.Info.RestoreInfo {0} threw {1} -- something's not quite right..",
                                    folderRestored.Monitor != null ? folderRestored.Monitor.Info : null,
                                    ne);
                            }

                            if (restoreInfo != null)
                            {
                                // Any failure while computing the recommended restore path just
                                // leaves the dialog at its current path.
                                try
                                {
                                    suggestedPath = RootNode.ConfigNode.RecommendedBackups.manager.GetRecommendedRestorePath(restoreInfo);
                                }
                                catch
                                {
                                    suggestedPath = null;
                                }
                            }
                            if (suggestedPath != null)
                            {
                                folderBrowserDialog.SelectedPath = suggestedPath;
                            }
                            if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
                                return;
                            // The folder is checked again after the modal dialog closes, because
                            // RestoreBackup dereferences share.Folder.
                            if (folderRestored.Folder == null)
                                return;
                            RestoreBackup(folderRestored, folderBrowserDialog.SelectedPath);
                        }
                    }
                    break;

                case "backupCancelRestore":
                    if (DialogResult.Yes == MessageBox.Show(
                                                                        Resources.GetString("BackupsPanel.CancelRestoreConfirm.Text"),
                                                                        Resources.GetString("BackupsPanel.CancelRestoreConfirm.Title"),
                                                                        MessageBoxButtons.YesNo,
                                                                        MessageBoxIcon.Question))
                    {
                        // Only runs after the user confirms with Yes; answering No leaves the
                        // running restores alone.
                        ExploreNode.CancelRestores(SelectedNodes);
                    }
                    break;

                case "backupDelete":
                case "backupDeleteSelected":
                    // Permission is checked on the first selected share, then PerformBackupDelete
                    // works through the whole selection and confirms each item on its own.
                    ShareNode folderTarget = SelectedNodes[0] as ShareNode;
                    if (CheckAccess(folderTarget, Renbelix.Protocol.SharePermission.Delete, true))
                    {
                        this.PerformBackupDelete();
                    }
                    break;

                case "folderViewFiles":
                    ShareNode folderView = SelectedNodes[0] as ShareNode;
                    if (SelectedNodeCount == 1)
                    {
                        if (folderView != null && folderView.Folder != null)
                        {
                            if (CheckAccess(folderView,
                                Renbelix.Protocol.SharePermission.ListFiles, true))
                            {
                                OnNavigate(folderView.Folder);
                            }
                        }
                    }
                    break;

                case "folderUndeleteFolder":
                case "folderUndeleteSelected":

                    // Undeletes every selected share that has a folder and counts them; the last
                    // folder's name is kept for the single-folder alert, and nothing is announced
                    // if none had a folder.
                    int count = 0;
                    string folderName = string.Empty;
                    foreach (ShareNode share in SelectedNodes)
                    {
                        if (share.Folder != null)
                        {
                            share.Folder.Undelete();
                            folderName = share.Folder.DisplayName;
                            ++count;
                        }
                    }
                    if (count == 0)
                        return;
                    if (count == 1)
                    {
                        RootNode.PostAlert("Undelete.ConfirmSingleFolder", folderName);
                    }
                    else
                    {
                        RootNode.PostAlert("Undelete.ConfirmMultiple", count, 0);
                    }
                    break;

                case "folderOpenFolder":
                    ShareNode folderOpen = SelectedNodes[0] as ShareNode;
                    if (folderOpen != null && folderOpen.Subscribed)
                    {
                        try
                        {
                            // The local path is wrapped in quotes so paths with spaces reach
                            // explorer as one argument; a failure to start the process is reported
                            // to the engine instead of propagating.
                            System.Diagnostics.Process.Start("explorer", "\"" + folderOpen.LocalPath + "\"");
                        }
                        catch (Exception ex)
                        {
                            Engine.GetEngine().UnexpectedException(ex);
                        }
                    }
                    break;

                case "folderCopyFolder":
                case "folderCopySelected":
                    // The Restore permission is checked on the first selected share; after one
                    // folder is picked, every selected share that has a folder is restored into
                    // it.
                    ShareNode folderCopy = SelectedNodes[0] as ShareNode;
                    if (CheckAccess(folderCopy, Renbelix.Protocol.SharePermission.Restore, true))
                    {
                        if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
                            return;
                        foreach (ShareNode share in SelectedNodes)
                        {
                            if (share.Folder != null)
                            {
                                RestoreBackup(share, folderBrowserDialog.SelectedPath);
                            }
                        }
                    }
                    break;

                case "folderShareFolder":
                    ShareNode folderShare = SelectedNodes[0] as ShareNode;
                    if (CheckAccess(folderShare,
                        Renbelix.Protocol.SharePermission.ChangeShares, true))
                    {
                        if (folderShare != null && folderShare.Folder != null)
                        {
                            // The share editor is opened modelessly for this folder, so the panel
                            // stays usable while it is open.
                            EditShareForm shareForm =
                                new EditShareForm(RootNode.SharingNode);
                            shareForm.FolderNode = folderShare.Folder;
                            shareForm.Show();
                        }
                    }
                    break;

                case "folderPurgeFolder":
                case "folderPurgeDeletedFolder":
                case "folderPurgeDeletedSelected":
                    // Collects the folders of all selected shares, purges their deleted content in
                    // one call, and then posts a single-folder or multi-folder confirmation
                    // depending on how many were collected.
                    ShareNode folderPurgeDeletedFolder = SelectedNodes[0] as ShareNode;
                    if (CheckAccess(folderPurgeDeletedFolder, Renbelix.Protocol.SharePermission.Purge, true))
                    {
                        ArrayList nodesPurgedDeleted = new ArrayList();
                        foreach (ShareNode share in SelectedNodes)
                        {
                            if (share.Folder != null)
                            {
                                nodesPurgedDeleted.Add(share.Folder);
                            }
                        }
                        if (nodesPurgedDeleted.Count == 0)
                            return;
                        // ToArray with typeof(MonNode) builds a typed array and throws
                        // InvalidCastException if any collected folder is not a MonNode.
                        BackupsNode.PurgeDeleted(
                            (MonNode[])nodesPurgedDeleted.ToArray(typeof(MonNode)));
                        if (nodesPurgedDeleted.Count == 1)
                        {
                            RootNode.PostAlert(
                                "PurgeDeleted.ConfirmSingleFolder",
                                ((MonNode)nodesPurgedDeleted[0]).DisplayName);
                        }
                        else
                        {
                            RootNode.PostAlert(
                                "PurgeDeleted.ConfirmMultiple",
                                 nodesPurgedDeleted.Count, 0);
                        }
                    }
                    break;

                case "folderPurgeVersionsFolder":
                case "folderPurgeVersionsSelected":
                    // Works like the deleted-content purge above, but removes old versions and
                    // posts the PurgeVersions alerts.
                    ShareNode folderPurgeVersions = SelectedNodes[0] as ShareNode;
                    if (CheckAccess(folderPurgeVersions, Renbelix.Protocol.SharePermission.Purge, true))
                    {
                        ArrayList nodesPurgedVersions = new ArrayList();
                        foreach (ShareNode share in SelectedNodes)
                        {
                            if (share.Folder != null)
                            {
                                nodesPurgedVersions.Add(share.Folder);
                            }
                        }
                        if (nodesPurgedVersions.Count == 0)
                            return;
                        BackupsNode.PurgeVersions(
                            (MonNode[])nodesPurgedVersions.ToArray(typeof(MonNode)));
                        if (nodesPurgedVersions.Count == 1)
                        {
                            RootNode.PostAlert(
                                "PurgeVersions.ConfirmSingleFolder",
                                ((MonNode)nodesPurgedVersions[0]).DisplayName);
                        }
                        else
                        {
                            RootNode.PostAlert(
                                "PurgeVersions.ConfirmMultiple",
                                nodesPurgedVersions.Count, 0);
                        }
                    }
                    break;

                case "backupForceSynch":
                case "backupForceSynchSelected":
                    // Only subscribed shares are synced; unsubscribed ones in the selection are
                    // skipped.
                    foreach (ShareNode share in SelectedNodes)
                    {
                        if (share.Subscribed)
                        {
                            share.Subscription.ForceSync();
                        }
                    }
                    break;


                default:
                    base.ExecuteCommand(command); //default
                    break;
            }
        }
        #endregion

        #region ---------------overrides-------------------------------------------------
        /// <summary>
        /// Only a change of AccessEnabled on this panel's own node triggers OnContextChange; all
        /// other notifications, including those from other nodes, are ignored.
        /// </summary>
        protected override void OnPropertyChanged(ENode node, string property,
            object newValue, bool isPulse)
        {
            if (node != this.Node ||
                property != "AccessEnabled")
            {
                return;
            }
            OnContextChange();
        }
        #endregion

        #region ---------------helpers---------------------------------------------------
        /// <summary>
        /// Checks the target before restoring: writable path, enough free space, a legal save
        /// location, no file with the folder's name, overwrite confirmation, and path length. It
        /// returns false only for the first two failures and true otherwise, including when a later
        /// check stopped the restore.
        /// </summary>
        private bool RestoreBackup(ShareNode share, string selectedPath)
        {
            //if we can't write to the folder, abort
            if (!RootNode.RenbelixNode.CanWritePath(selectedPath))
            {
                MessageBox.Show(this,
                    Resources.GetString("BackupsPanel.UnwritableTargetFolder.Text"),
                    Resources.GetString("BackupsPanel.UnwritableTargetFolder.Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            //if we don't have enough room, abort
            if (GenUtil.FreeSpaceBytes(selectedPath) < (share.Size.ActualSize * 1024L))
            {
                MessageBox.Show(this,
                    Resources.GetString("FolderPanel.SpaceLimited.Text"),
                    Resources.GetString("FolderPanel.SpaceLimited.Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The folder's display name is made legal for the file system and appended to the
            // chosen folder; this combined path is what the following checks test.
            string outputPath = Path.Combine(selectedPath, PathUtil.MakeLegal(share.Folder.DisplayName));
            try
            {
                if (!share.Folder.CanSaveTo(outputPath))
                {
                    MessageBox.Show(this,
                        Resources.GetString("BackupsPanel.IllegalTargetFolder.Text"),
                        Resources.GetString("BackupsPanel.IllegalTargetFolder.Title"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return true;
                }
            }
            catch (ArgumentException)
            {
                MessageBox.Show(this,
                    Resources.Format("BackupsPanel.CanSaveFolderExceptionTemplate", outputPath),
                    Resources.GetString("BackupsPanel.CanSaveFolderExceptionTitle"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            //if there's a conflicting file name, abort
            try
            {
                if (File.Exists(outputPath))
                {
                    MessageBox.Show(this,
                        Resources.Format("BackupsPanel.FileNameConflictTemplate", share.DisplayName),
                        Resources.GetString("BackupsPanel.FileNameConflictTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Engine.SuspiciousException(ex,
                    "Testing for file with same name as folder backup target");
            }

            //warn for overwriting a share folder
            if (Directory.Exists(outputPath)
                && DialogResult.No ==
                MessageBox.Show(this,
                Resources.Format("BackupsPanel.FolderOverwriteConfirmTemplate", share.Folder.DisplayName),
                Resources.GetString("BackupsPanel.FolderOverwriteConfirmTitle"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
            {
                return true;
            }

            //if the given path would result in a too-long short path to file, abort
            try
            {
                // The full form of the output path must be shorter than 248 characters; a path of
                // exactly 248 characters is rejected through the same handler that catches a
                // PathTooLongException from DirectoryInfo itself.
                DirectoryInfo dio = new DirectoryInfo(outputPath);
                if (248 <= dio.FullName.Length)
                    throw new PathTooLongException("Path length exceeds maximum of 248 characters");
            }
            catch (PathTooLongException)
            {
                MessageBox.Show(this,
                    Resources.Format("BackupsPanel.FolderPathTooLongTemplate", outputPath),
                    Resources.GetString("BackupsPanel.FolderPathTooLongTitle"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            // The chosen parent folder is passed here, not outputPath, so SaveTo receives the same
            // folder the user picked.
            share.Folder.SaveTo(selectedPath);
            return true;
        }

        /// <summary>
        /// Returns true at once when the permission is granted and false for a null share;
        /// otherwise it always shows the password prompt and returns its result only when
        /// followPassword is true. Every call here passes true.
        /// </summary>
        private bool CheckAccess(ShareNode share, SharePermission access, bool followPassword)
        {
            if (share == null)
            {
                return false;
            }
            if (ExploreNode.AllAllowed(new ShareNode[] { share }, access))
            {
                return true;
            }
            bool approved = this.RequestPassword(share);
            return followPassword ? approved : false;
        }

        /// <summary>
        /// Asks for confirmation once per selected share, with No as the default button; Yes or OK
        /// deletes that backup, No moves on to the next share, and any other result ends the loop.
        /// </summary>
        private void PerformBackupDelete()
        {
            foreach (ENode item in SelectedNodes)
            {
                // The direct cast throws for a selected node that is not a ShareNode rather than
                // yielding null.
                ShareNode share = (ShareNode)item;
                if (share != null)
                {
                    System.Collections.ArrayList sharesList = share.SharesList;
                    string prompt;
                    string caption;
                    // Shares with no list of other shares get the plain prompt; otherwise the
                    // prompt names every share in the list, quoted and separated by a comma and
                    // line break, with a singular or plural verb chosen by the list's count.
                    if (sharesList == null)
                    {
                        prompt = string.Format(Resources.GetString("BackupsPanel.DeleteConfirmTemplate"), share.DisplayName);
                        caption = Resources.GetString("BackupsPanel.DeleteConfirmTitle");
                    }
                    else
                    {
                        string isPlural = Resources.GetString(sharesList.Count == 1 ? "Is.Singular" : "Is.Plural");
                        caption = Resources.GetString("BackupsPanel.DeleteConfirmTitle.Shared");
                        StringBuilder sb = new StringBuilder();
                        foreach (ShareNode shareNode in sharesList)
                        {
                            if (sb.Length > 0)
                                sb.Append(",\n");
                            sb.Append(string.Format("\"{0}\"", shareNode.DisplayName));
                        }
                        prompt = Resources.Format("BackupsPanel.DeleteConfirmTemplate.Shared", share.DisplayName, isPlural, sb.ToString());
                    }
                    var result = MessageBox.Show(this,
                        prompt,
                        caption,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.Yes || result == DialogResult.OK)
                    {
                        BackupsNode.DeleteBackup(share);
                    }
                    else if (result != DialogResult.No)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chief shares cannot be unlocked with a password, so the user only sees a no-permission
        /// dialog and the result is false. Other shares prompt for a password tied to the share's
        /// source, and the result is whether ApplyRestorePassword accepted it.
        /// </summary>
        private bool RequestPassword(ShareNode shareNode)
        {
            if (shareNode.ShareType == Renbelix.Protocol.ShareType.Chief)
            {
                NoPermissionDlg dlg = new NoPermissionDlg();
                dlg.ShowDialog();
                return false;
            }
            else
            {
                bool authenticated = false;
                string id = (string)shareNode.Source;
                PasswordDlg dlg = new PasswordDlg(id);
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    authenticated =
                            shareNode.ApplyRestorePassword(dlg.Password);
                    // A wrong password is reported here; a cancelled dialog returns false without
                    // any message.
                    if (!authenticated)
                    {
                        MessageBox.Show(this,
                            Resources.GetString("BackupsPanel.PasswordAuthenticationFailed"),
                            Resources.GetString("BackupsPanel.IncorrectPassword"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                return authenticated;
            }
        }

        /// <summary>
        /// Performs the same refresh that Attach does, on each tick.
        /// </summary>
        private void updateTimer_Tick(object sender, System.EventArgs e)
        {
            BackupsNode.Update();
        }

        /// <summary>
        /// Connected to the root node in Attach. Sizes are recomputed only for file-count,
        /// transfer-status and last-sync-time changes, since those are the changes that affect
        /// backup sizes.
        /// </summary>
        private void RenbelixNode_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
        {
            if (property == "NumFiles" || property == "TransferStatus" || property == "LastSynchTime")
            {
                BackupsNode.UpdateSizes();
            }
        }
        #endregion

        #region Autogenerated
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupsPanel));
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // 
            // topPanel
            // 
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
            this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
            this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
            this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
            // 
            // BackupsPanel
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "BackupsPanel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.Title = "";
        }
        #endregion
    }
}
