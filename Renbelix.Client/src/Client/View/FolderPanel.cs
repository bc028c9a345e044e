/*
 * Shows one folder's children in a grid, decides which task-pane commands apply to the current
 * selection, and carries those commands out. QueryContext and ExecuteCommand each look up a
 * command name in their own lazily built static table, switch on the resulting index, and hand any
 * name they do not know to the GridPanel base. QueryContext turns the selection into flags and
 * combines them with the share's attach state and ExploreNode permission checks. ExecuteCommand
 * acts on the selected nodes, or on the panel's own folder when nothing is selected, through
 * dialogs, the node objects and RootNode. Attach refreshes the folder before showing it, and
 * Detach releases it, disconnecting on a remoting failure.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;

using Renbelix.Client.Doc;
using Renbelix.Client.Forms;
using Renbelix.Client.Util;
using Renbelix.Core;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;
using Janus.Windows.GridEX;

namespace Renbelix.Client.View {
    /// <summary>
    /// Shows the contents of a FolderNode, displaying both its child folders and
    /// files, and allowing these to be operated on.
    /// </summary>
    public class FolderPanel : GridPanel {
        #region Variables

        /// <summary>
        /// Reused by the copy-folder and copy-selected commands. SelectedPath is the destination
        /// that every chosen node is saved under.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialog;
        /// <summary>
        /// Reused by the single-file copy command. FileName, AddExtension and DefaultExt are reset
        /// on every use, so settings from the previous file never carry over.
        /// </summary>
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Maps a task element name to the case number used in QueryContext's switch. It is built
        /// once on first use and shared by every FolderPanel.
        /// </summary>
        private static Hashtable s_commandStates;
        /// <summary>
        /// Maps a command name to the case number used in ExecuteCommand's switch. Its numbering
        /// differs from s_commandStates, so the same number means different commands in the two
        /// switches. For example, "folderViewFiles" is 7 there but 0 here.
        /// </summary>
        private static Hashtable s_commandIndexes;

        #endregion

        #region Override infrastructure

        /// <summary>
        /// InitializeComponent must run first because it creates the two dialogs the commands use.
        /// The column list then sets which node properties the grid shows.
        /// </summary>
        public FolderPanel() {
            InitializeComponent();
            Columns = new string[] { "MonNodeName", "Size", "Date", "Type", "LocalPath" };
        }

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Casts the attached node. A null Node yields null, and a node of any other type makes the
        /// cast throw, so the panel must only be attached to FolderNode instances.
        /// </summary>
        public FolderNode FolderNode {
            get { return (FolderNode)Node; }
        }

        /// <summary>
        /// The explorer node that answers the SomeAllowed and AllAllowed permission checks in
        /// QueryContext.
        /// </summary>
        public ExploreNode ExploreNode {
            get { return RootNode.ExploreNode; }
        }

        /// <summary>
        /// Shows a wait cursor while the base attaches the node and the folder refreshes its
        /// contents, so the grid and the title reflect the current folder. A null node still goes
        /// through the base, but Update and the title change are skipped.
        /// </summary>
        public override void Attach(ENode node) {
            Cursor = Cursors.WaitCursor;
            base.Attach(node);
            if (node != null) {
                FolderNode.Update();
                Title = FolderNode.Name;
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Releases the folder before the base detaches. A remoting failure is reported, and the
        /// connection to the Renbelix node is dropped. Base.Detach still runs afterwards, so the
        /// panel is always detached.
        /// </summary>
        public override void Detach() {
            try {
                if (FolderNode != null) {
                    FolderNode.Detach();
                }
            } catch (System.Runtime.Remoting.RemotingException e) {
                Engine.GetEngine().UnexpectedException(e);
                RootNode.RenbelixNode.Disconnect();
            }
            base.Detach();
        }

        /// <summary>
        /// Builds the element-to-case table on the first call only. The numbers here must match the
        /// case labels in QueryContext, so adding an element means adding both a table entry and a
        /// case.
        /// </summary>
        static Hashtable GetCommandStateTable() {
            if (s_commandStates == null) {
                Hashtable table = new Hashtable(60, 0.5f);
                table.Add("welcomeGroup", 0);
                table.Add("welcomeBackups", 1);
                table.Add("welcomeSharing", 2);
                table.Add("welcomeRemoteAccess", 3);
                table.Add("restoreGroup", 4);
                table.Add("fileFolderGroup", 5);
                table.Add("problemFileGroup", 6);

                table.Add("folderViewFiles", 7);
                table.Add("folderCopyFolder", 8);
                table.Add("folderCopyFile", 9);
                table.Add("folderCopySelected", 10);

                table.Add("folderOpenFile", 11);
                table.Add("folderOpenFolder", 12);

                table.Add("folderUndeleteFile", 13);
                table.Add("folderUndeleteFolder", 14);
                table.Add("folderUndeleteSelected", 15);

                table.Add("folderShareFolder", 16);

                table.Add("folderViewVersions", 17);

                table.Add("folderPurge", 18);
                table.Add("folderPurgeDeletedFile", 19);
                table.Add("folderPurgeVersionsFile", 20);
                table.Add("folderPurgeFolder", 21);
                table.Add("folderPurgeDeletedFolder", 22);
                table.Add("folderPurgeVersionsFolder", 23);
                table.Add("folderPurgeDeletedSelected", 24);
                table.Add("folderPurgeVersionsSelected", 25);

                table.Add("problemRetry", 26);
                table.Add("problemRetrySelected", 27);
                table.Add("problemRetryAll", 28);

                s_commandStates = table;
            }
            return s_commandStates;
        }

        /// <summary>
        /// Returns the state of one task element for the current selection. The flags are computed
        /// before the element is looked up, so an attached FolderNode with a ShareNode is required
        /// even for names the base will handle. Cases that break out of the switch fall through to
        /// the base result.
        /// </summary>
        public override TaskState QueryContext(string element) {
            Hashtable table = GetCommandStateTable();
            
            ENode[] nodes = SelectedNodes;

            // Example: selecting one file gives single and filefocus. Selecting nothing gives none
            // and folderfocus, because the panel's own folder is then the target.
            bool none = nodes.Length == 0;
            bool multiple = nodes.Length > 1;
            bool single = nodes.Length == 1;
            bool folderfocus = (single && nodes[0] is FolderNode) || none;
            bool filefocus = single && nodes[0] is FileNode;

            // These flags start true and are cleared by any node that fails them. After the loop,
            // "deleted" means every selected node is deleted, "noneDeleted" means none is, and
            // "problem" means every node needs attention.
            bool deleted = true;
            // Read from the share that holds this folder. The open and undelete cases require it.
            bool attached = FolderNode.ShareNode.IsAttached;
            bool problem = true;
            bool noneDeleted = true;
            // Starts true only when the focus is not a folder, and the loop clears it as soon as
            // any selected node is a folder. With nothing selected it stays false because
            // folderfocus is true.
            bool noFolder = !folderfocus;
            
            // With nothing selected, the deleted flags describe the displayed folder itself, and
            // problem is forced false, so the problem-file group and the retry entries stay off.
            if (none) {
                deleted = FolderNode.IsDeleted;
                noneDeleted = !deleted;
                problem = false;
            } else {
                foreach (ENode node in nodes) {
                    if (node is FolderNode) {
                        noFolder = false;
                    }
                    // Reads IsDeleted through the indexer and unboxes it as bool, so every
                    // selected node must supply a boolean there. One deleted and one live node
                    // together clear both deleted and noneDeleted.
                    if ((bool)node["IsDeleted"]) {
                        noneDeleted = false;
                    } else {
                        deleted = false;
                    }
                    // A missing NeedsAttention value counts as no problem, so one ordinary node
                    // clears problem for the whole selection.
                    if (node["NeedsAttention"] == null || !(bool)node["NeedsAttention"]) {
                        problem = false;
                    }
                }
            }

            // Unknown or null element names go straight to the base, which keeps this switch
            // limited to the names in the table.
            if (element == null || table[element] == null) {
                return base.QueryContext(element);
            }
            switch ((int)table[element]) {
                // The welcome group is always shown normally. Cases 1 to 3 mark the welcome entry
                // that matches the kind of node the share sits under as Selected.
                case 0: {
                    return TaskState.Normal;
                }
                
                case 1: {
                    if (FolderNode.ShareNode.Parent is BackupsNode) {
                        return TaskState.Selected;
                    }
                    break;
                }
                case 2: {
                    if (FolderNode.ShareNode.Parent is SharingNode) {
                        return TaskState.Selected;
                    }
                    break;
                }
                case 3: {
                    if (FolderNode.ShareNode.Parent is RemoteAccessNode) {
                        return TaskState.Selected;
                    }
                    break;
                }
                case 4: 
                case 5: {
                    return TaskState.Normal;
                }
                case 6: {
                    if (!none && problem) {
                        return TaskState.Normal;
                    }
                    break;
                }

                // Only one selected live folder can be opened for viewing. An empty selection has
                // single false, so the entry is disabled.
                case 7: {
                    if (folderfocus && single && noneDeleted) {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;
                }
                // The three copy entries split by selection shape: folder focus (including no
                // selection), one file, or several nodes. Each needs no deleted node and COPY
                // permission on at least one node. Otherwise the entry is disabled rather than
                // hidden.
                case 8: {
                    if (folderfocus) {
                        if (noneDeleted && ExploreNode.SomeAllowed(nodes, SharePermission.COPY)) {
                            return TaskState.Normal;
                        } else {
                            return TaskState.Disabled;
                        }
                    }
                    break;
                }
                case 9: {
                    if (filefocus) {
                        if (noneDeleted && ExploreNode.SomeAllowed(nodes, SharePermission.COPY)) {
                            return TaskState.Normal;
                        } else {
                            return TaskState.Disabled;
                        }
                    }
                    break;
                }
                case 10: {
                    if (multiple) {
                        if (noneDeleted && ExploreNode.SomeAllowed(nodes, SharePermission.COPY)) {
                            return TaskState.Normal;
                        } else {
                            return TaskState.Disabled;
                        }
                    }
                    break;
                }

                // Opening needs a live item in an attached share, because ExecuteCommand opens the
                // node's local path.
                case 11: {
                    if (filefocus && attached && noneDeleted) {
                        return TaskState.Normal;
                    }
                    break;
                }
                case 12: {
                    if (folderfocus && attached && noneDeleted) {
                        return TaskState.Normal;
                    }
                    break;
                }

                // Undelete needs every selected node deleted, an attached share, and Write
                // permission on at least one node.
                case 13: {
                    if (filefocus && attached && deleted) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.Write)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                case 14: {
                    if (folderfocus && deleted && attached) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.Write)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                case 15: {
                    if (multiple && deleted && attached) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.Write)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }

                // Sharing applies to a folder focus, including the displayed folder when nothing
                // is selected, and needs SHARE permission.
                case 16: {
                    if (folderfocus && ExploreNode.SomeAllowed(nodes, SharePermission.SHARE)) {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;
                }

                case 17: {
                    if (filefocus) {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;
                }

                // The general purge entry is Normal whenever anything is selected and Disabled
                // otherwise.
                case 18: {
                    if (!none) {
                        return TaskState.Normal;
                    }
                    return TaskState.Disabled;
                }
                // Purging deleted copies of a file requires the selected file to be deleted.
                // Purging its versions (case 20) only requires a single file.
                case 19: {
                    if (filefocus && deleted) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                case 20: {
                    if (filefocus) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                // The folder purge entries use AllAllowed, so every node must grant PURGEDELETED,
                // while the file and multi-select entries use SomeAllowed. With no selection,
                // nodes is empty, so the result depends on how ExploreNode treats an empty array.
                case 21: {
                    if (folderfocus && deleted) {
                        if (ExploreNode.AllAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                case 22: {
                    if (folderfocus && noneDeleted) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                case 23: {
                    if (folderfocus) {
                        if (ExploreNode.AllAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                // Offered for a multiple selection that contains at least one folder or at least
                // one deleted node. Example: two live files leave noFolder and noneDeleted both
                // true, so the condition fails and the base decides.
                case 24: {
                    if (multiple && (!noFolder || !noneDeleted)) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }
                case 25: {
                    if (multiple) {
                        if (ExploreNode.SomeAllowed(nodes, SharePermission.PURGEDELETED)) {
                            return TaskState.Normal;
                        }
                        return TaskState.Disabled;
                    }
                    break;
                }

                // Retrying needs every selected node to need attention. Case 27 is the same rule
                // for several nodes, and the retry-all entry is always Hidden here.
                case 26: {
                    if (filefocus && problem) {
                        return TaskState.Normal;
                    }
                    break;
                }
                case 27: {
                    if (multiple && problem) {
                        return TaskState.Normal;
                    }
                    break;
                }
                case 28: {
                    return TaskState.Hidden;
                }
            }
            return base.QueryContext(element);
        }

        /// <summary>
        /// Runs a command on the selection. The command table is built on the first call, and an
        /// empty selection is replaced by the panel's own node, so the folder and file commands act
        /// on the displayed folder.
        /// </summary>
        public override void ExecuteCommand(string command) {
            if (s_commandIndexes == null) 
            {
                Hashtable commands = new Hashtable(38, 0.5f);
                commands.Add("folderViewFiles", 0);
                commands.Add("folderCopyFile", 1);
                commands.Add("folderCopyFolder", 2);
                commands.Add("folderCopySelected", 3);
                
                commands.Add("folderOpenFile", 4);
                commands.Add("folderOpenFolder", 5);
                
                commands.Add("folderUndeleteFile", 6);
                commands.Add("folderUndeleteFolder", 7);
                commands.Add("folderUndeleteSelected", 8);
                
                commands.Add("folderShareFolder", 9);
                
                commands.Add("folderViewVersions", 10);
                
                commands.Add("folderPurgeFolder", 11);
                commands.Add("folderPurgeDeletedFile", 12);
                commands.Add("folderPurgeDeletedFolder", 13);
                commands.Add("folderPurgeDeletedSelected", 14);
                commands.Add("folderPurgeVersionsFile", 15);
                commands.Add("folderPurgeVersionsFolder", 16);
                commands.Add("folderPurgeVersionsSelected", 17);

                commands.Add("problemRetry", 18);
                // Both retry names share index 18, so retrying one file and retrying a selection
                // run the same code over the selected nodes.
                commands.Add("problemRetrySelected", 18);
                commands.Add("problemRetryAll", 19);
     
                
                s_commandIndexes = commands;
            }

            ENode[] nodes = SelectedNodes;
            if (nodes.Length == 0) {
                nodes = new ENode[] { Node };
            }

            if (command == null || s_commandIndexes[command] == null) {
                base.ExecuteCommand(command);
                return;
            }
            switch ((int)s_commandIndexes[command]) {
                // Uses SelectedNodes directly rather than the substituted list, so navigation
                // happens only when exactly one item is actually selected.
                case 0: {
                    ENode[] selected = SelectedNodes;
                    if (selected.Length == 1) {
                        OnNavigate(selected[0]);
                    }
                    return;
                }

                // Saves one file's current version under a user-chosen name. The node must be a
                // FileNode, or the command does nothing.
                case 1: {
                    FileNode node = nodes[0] as FileNode;
                    if (node == null) {
                        return;
                    }
                    saveFileDialog.FileName = node.Name;
                    saveFileDialog.AddExtension = false;
                    saveFileDialog.DefaultExt = string.Empty;
                    try {
                        // When Explorer hides extensions, the dialog would otherwise drop the
                        // file's extension. Example: "report.pdf" gives "pdf" as the default
                        // extension. A name ending in a dot yields an empty extension and leaves
                        // AddExtension off. Errors here are reported and the save continues.
                        if (GenUtil.ExtensionsAreHidden()) {
                            int dot = node.Name.LastIndexOf('.');
                            if (dot != -1) {
                                string ext = node.Name.Substring(dot+1);
                                if (0 < ext.Length) {
                                    saveFileDialog.AddExtension = true;
                                    saveFileDialog.DefaultExt = ext;
                                    Tracer.FormatIf(Tracer.GUI, "Adding suppressed extension {0} to save file name", ext);
                                }
                            }
                        }
                    } catch (Exception expExts) {
                        Engine.GetEngine().UnexpectedException(expExts);
                    }
                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK) {
                        if (!RootNode.RenbelixNode.CanWritePath(saveFileDialog.FileName)) {

                            MessageBox.Show(
                                this,
                                Resources.GetString("BackupsPanel.UnwritableTargetFolder.Text"),
                                Resources.GetString("BackupsPanel.UnwritableTargetFolder.Title"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error
                            );

                        } else {

                            // Set only for files of at least 4*1024*1024 KB (4 GiB) whose target
                            // file system name starts with "FAT". When set, SaveAs is skipped and
                            // the FAT32 message is shown instead.
                            bool okayFat = false;
                            try {
                                int sizeKB = node.CurrentVersion.VersionInfo.Size;
                                if (4 * 1024 * 1024 <= sizeKB) {
                                    string fs = GenUtil.GetFileSystem( saveFileDialog.FileName );
                                    okayFat = fs.StartsWith("FAT");
                                    Tracer.FormatIf(Tracer.GUI, "4GB < {0} KB.  System [{1}] is{2} FAT32. File: {3}",
                                        sizeKB, fs == string.Empty ? "Unknown" : fs, okayFat ? "" : " not", saveFileDialog.FileName);
                                }
                            } catch (Exception expFAT) {
                                Engine.GetEngine().UnexpectedException(expFAT);
                            }
                            // Size is in KB and is scaled to bytes before comparing with free
                            // space. Example: a 2,000 KB file needs at least 2,048,000 free bytes,
                            // or the space message is shown and nothing is written.
                            if (GenUtil.FreeSpaceBytes(saveFileDialog.FileName) < ((long)node.CurrentVersion.VersionInfo.Size)*1024) {
                                MessageBox.Show(
                                    this,
                                    Resources.GetString("FolderPanel.SpaceLimited.Text"),
                                    Resources.GetString("FolderPanel.SpaceLimited.Title"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error
                                );
                            } else if (!okayFat) {
                                node.SaveAs(saveFileDialog.FileName);
                            } else {
                                MessageBox.Show(
                                    this,
                                    Resources.GetString("BackupsPanel.FAT32Limited.Text"),
                                    Resources.GetString("BackupsPanel.FAT32Limited.Title"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error
                                );
                            }
                        }
                    }
                    return;
                }
                
                // Copies the folder, or the multiple selection, into a chosen directory. Every
                // node must be a MonNode, because the counting and sizing loops cast directly and
                // would throw otherwise.
                case 2:
                case 3: {
                    if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK) {
                        int folders = 0;
                        foreach (ENode node in nodes) {
                            MonNode mn = (MonNode)node;
                            if (mn is FolderNode) {
                                ++folders;
                            }
                        }
                        // Ten or more folders trigger an informational notice before the copy. The
                        // copy itself still proceeds.
                        if (folders >= 10) {
                            MessageBoxEx.Show(
                                this,
                                Resources.GetString("BackupsPanel.FreezeNotification.Text"),
                                Resources.GetString("BackupsPanel.FreezeNotification.Title"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information,
                                15000);
                        }
                        if (!RootNode.RenbelixNode.CanWritePath(folderBrowserDialog.SelectedPath)) {

                            MessageBox.Show(
                                this,
                                Resources.GetString("BackupsPanel.UnwritableTargetFolder.Text"),
                                Resources.GetString("BackupsPanel.UnwritableTargetFolder.Title"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error
                            );
                        
                        } else {
                            
                            // Adds up the KB sizes of all nodes so that one free-space check
                            // covers the whole copy. If there is too little room, nothing is
                            // copied.
                            long sizeKB = 0;
                            foreach (ENode node in nodes) {
                                MonNode mn = (MonNode)node;
                                sizeKB += mn.Size.ActualSize;
                            }
                            if (GenUtil.FreeSpaceBytes(folderBrowserDialog.SelectedPath) < sizeKB*1024) {
                                MessageBox.Show(
                                    this,
                                    Resources.GetString("FolderPanel.SpaceLimited.Text"),
                                    Resources.GetString("FolderPanel.SpaceLimited.Title"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error
                                );
                                return;
                            }

                            // Created on the first file conflict and reused for the rest of the
                            // loop, so choosing YesAll once suppresses later prompts.
                            ConfirmFileReplaceDlg dlg = null;
                            foreach (ENode node in nodes) {
                                // A folder is skipped when it cannot be saved to its target or a
                                // file already has its name there. An existing directory of that
                                // name needs an explicit Yes before it is overwritten.
                                if (node is FolderNode) {
                                    string savepath = Path.Combine(folderBrowserDialog.SelectedPath, node.Name);
                                    if (!((FolderNode)node).CanSaveTo(savepath)) {
                                        MessageBox.Show(
                                            this,
                                            Resources.GetString("BackupsPanel.IllegalTargetFolder.Text"),
                                            Resources.GetString("BackupsPanel.IllegalTargetFolder.Title"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error
                                        );
                                        continue;
                                    }
                                    try {
                                        if (File.Exists(savepath)) {
                                            MessageBox.Show(
                                                this,
                                                Resources.Format("BackupsPanel.FileNameConflictTemplate", node.Name),
                                                Resources.GetString("BackupsPanel.FileNameConflictTitle"),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error
                                            );
                                            continue;
                                        }
                                    } catch (Exception ex) {
                                        Tracer.FormatIf(Tracer.GUI, ex.Message);
                                    }
                                    if (Directory.Exists(savepath)) {
                                        if (DialogResult.Yes != MessageBox.Show(
                                                    this,
                                                    Resources.Format("BackupsPanel.FolderOverwriteConfirmTemplate", node.Name),
                                                    Resources.GetString("BackupsPanel.FolderOverwriteConfirmTitle"),
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Warning)) {
                                            continue;
                                        }
                                    }
                                }
                                MonNode mn = node as MonNode;
                                if (mn != null) {
                                    bool okay = true;
                                    // For files, an existing directory with the same name skips
                                    // the file. An existing file is overwritten only after Yes or
                                    // an earlier YesAll. No skips just this file, and Cancel ends
                                    // the loop, keeping files already saved. An exception in these
                                    // checks is reported and leaves okay unchanged.
                                    if (node is FileNode) {
                                        try {
                                            string path = folderBrowserDialog.SelectedPath;
                                            string savepath = Path.Combine(path, mn.Name);
                                            try {
                                                if (Directory.Exists(savepath)) {
                                                    MessageBox.Show(
                                                        this,
                                                        Resources.Format("BackupsPanel.FolderNameConflictTemplate", node.Name),
                                                        Resources.GetString("BackupsPanel.FolderNameConflictTitle"),
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Error
                                                    );
                                                    continue;
                                                }
                                            } catch (Exception ex) {
                                                Tracer.FormatIf(Tracer.GUI, ex.Message);
                                            }
                                            if (File.Exists(savepath)) {
                                                if (dlg == null) {
                                                    dlg = new ConfirmFileReplaceDlg();
                                                    dlg.Text = Resources.GetString("FolderPanel.ConfirmFileReplace");
                                                }
                                                if (!dlg.YesAll) {
                                                    dlg.Message = Resources.Format("FolderPanel.ConfirmFileReplaceText", savepath);
                                                    DialogResult dr = dlg.ShowDialog(this);
                                                    if (dr == DialogResult.Yes) {
                                                        Tracer.FormatIf(Tracer.GUI, "Overwrite of file {0} accepted.", mn.Name);
                                                    }
                                                    if (dlg.YesAll) {
                                                        Tracer.TraceIf(Tracer.GUI, "Multiple file save accepted.");
                                                    }
                                                    if (dr == DialogResult.No) {
                                                        Tracer.FormatIf(Tracer.GUI, "Overwrite of file {0} declined.", mn.Name);
                                                        okay = false;
                                                    }
                                                    if (dr == DialogResult.Cancel) {
                                                        Tracer.TraceIf(Tracer.GUI, "Multiple file save cancelled");
                                                        return; // Oops: we just cancelled the multiple file save process
                                                    }
                                                }
                                            }
                                        } catch (Exception ex) {
                                            Engine.GetEngine().UnexpectedException(ex);
                                        }
                                    }
                                    // Each node saves into the selected directory itself. The
                                    // checks above used the directory plus the node name as the
                                    // resulting path.
                                    if (okay) {
                                        mn.SaveTo(folderBrowserDialog.SelectedPath);
                                    }
                                }
                            }
                        }
                    }
                    return;
                }
                
                // Opens the file at its local path with whatever program the shell associates with
                // it. Nodes without a local copy are ignored, and failures show a message with the
                // path and the error text.
                case 4: {
                    MonNode node = nodes[0] as MonNode;
                    if (node == null || !node.IsLocal) {
                        return;
                    }
                    try {
                        Process.Start(node.LocalPath);
                    } catch (Exception exc1) {
                        MessageBox.Show(
                            Resources.Format("FolderPanel.FolderOpenFile.ErrMsg", node.LocalPath, exc1.Message),
                            Resources.GetString("FolderPanel.FolderOpenFile.ErrTitle"));
                    }
                    return;
                }

                case 5: {
                    MonNode node = nodes[0] as MonNode;
                    if (node == null || !node.IsLocal) {
                        return;
                    }
                    try {
                        // The path is quoted so that a path containing spaces reaches explorer as
                        // a single argument.
                        Process.Start("explorer", "\"" + node.LocalPath + "\"");
                    } catch (Exception exc2) {
                        Engine.GetEngine().UnexpectedException(exc2);
                    }
                    return;
                }                
                // Undeletes every MonNode in the list, then posts one alert. The single-item key
                // gets a "File" or "Folder" suffix, and name holds the last node's display name.
                // MonNodes that are neither files nor folders are restored but not counted.
                case 6:
                case 7:
                case 8: {
                    int files = 0;
                    int folders = 0;
                    string name = string.Empty;
                    foreach (ENode node in nodes) {
                        MonNode mn = node as MonNode;
                        if (mn != null) {
                            mn.Undelete();
                            name = mn.DisplayName;
                            if (mn is FileNode) {
                                ++files;
                            }
                            else if (mn is FolderNode) {
                                ++folders;
                            }
                        }
                    }
                    if (files+folders == 0) {
                        return;
                    }
                    if (files+folders==1) {
                        RootNode.PostAlert("Undelete.ConfirmSingle"+(files==1?"File":"Folder"), name);
                    }
                    else {
                        RootNode.PostAlert("Undelete.ConfirmMultiple", folders, files);
                    }
                    return;
                }

                case 9: {
                    FolderNode node = nodes[0] as FolderNode;
                    if (node == null) {
                        return;
                    }
                    // Opens the share editor for the folder without blocking the panel.
                    EditShareForm f = new EditShareForm(RootNode.SharingNode);
                    f.FolderNode = node;
                    f.Show();
                    return;
                }
                
                // Navigates to the file node, which is also what the view-versions task does.
                case 10: {
                    FileNode node = nodes[0] as FileNode;
                    if (node == null) {
                        return;
                    }
                    OnNavigate(node);
                    return;
                }
                
                // Collects the MonNodes and purges their deleted copies through the backups node
                // in one call. Example: one folder gives the alert key
                // "PurgeDeleted.ConfirmSingleFolder" with its display name. A folder and two files
                // give "PurgeDeleted.ConfirmMultiple" with 1 and 2.
                case 11:
                case 12: 
                case 13:
                case 14: {
                    int files = 0;
                    int folders = 0;
                    ArrayList mns = new ArrayList();
                    foreach (ENode node in nodes) {
                        MonNode mn = node as MonNode;
                        if (mn != null) {
                            mns.Add(mn);
                            if (mn is FileNode) {
                                ++files;
                            } else if (mn is FolderNode) {
                                ++folders;
                            }
                        }
                    }
                    if (mns.Count == 0) {
                        return;
                    }
                    RootNode.BackupsNode.PurgeDeleted((MonNode[])mns.ToArray(typeof(MonNode)));
                    if (mns.Count == 1) {
                        RootNode.PostAlert("PurgeDeleted.ConfirmSingle" + (files == 1 ? "File" : "Folder"), ((MonNode)mns[0]).DisplayName);
                    } else {
                        RootNode.PostAlert("PurgeDeleted.ConfirmMultiple", folders, files);
                    }
                    return;
                }
                
                // Same shape as the deleted purge, but calls PurgeVersions and uses the
                // PurgeVersions alert keys.
                case 15:
                case 16: 
                case 17: {
                    ArrayList mns = new ArrayList();
                    int files = 0;
                    int folders = 0;
                    foreach (ENode node in nodes) {
                        MonNode mn = node as MonNode;
                        if (mn != null) {
                            mns.Add(mn);
                            if (mn is FileNode) {
                                ++files;
                            } else if (mn is FolderNode) {
                                ++folders;
                            }
                        }
                    }
                    if (mns.Count == 0) {
                        return;
                    }
                    RootNode.BackupsNode.PurgeVersions((MonNode[])mns.ToArray(typeof(MonNode)));
                    if (mns.Count == 1) {
                        RootNode.PostAlert("PurgeVersions.ConfirmSingle" + (files == 1 ? "File" : "Folder"), ((MonNode)mns[0]).DisplayName);
                    } else {
                        RootNode.PostAlert("PurgeVersions.ConfirmMultiple", folders, files);
                    }
                    return;
                }

                case 18:
                case 19: {
                    // As ProblemFilesPanel retries them: each problem file goes back to the
                    // service's mover, and the folder is listed again once.
                    Renbelix.Core.Sharing.FileMover mover = (Renbelix.Core.Sharing.FileMover)Engine.GetProcessEntity("Renbelix.Service", "FileMover");
                    // Index 19 walks all of the folder's children, and index 18 walks the
                    // selection. With nothing selected, the list holds only the displayed folder,
                    // which is not a FileNode, so nothing is retried. Update still runs even when
                    // the mover is unavailable.
                    foreach (ENode node in ((int)s_commandIndexes[command] == 19) ? FolderNode.Children : nodes) {
                        FileNode file = node as FileNode;
                        if (mover != null && file != null && file.NeedsAttention) {
                            mover.RetryProblemFile(FPath.For(file.LocalPath));
                        }
                    }
                    FolderNode.Update();
                    return;
                }
            }
            base.ExecuteCommand(command);
        }

        protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse) {
            if (node != Node) {
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup. Sizes, fonts, texts and the dialog filter come from the FolderPanel
        /// resources, so editing them there changes the layout without code changes. topPanel is
        /// inherited from the base class.
        /// </summary>
        private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FolderPanel));
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			// 
			// topPanel
			// 
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
			this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = resources.GetString("folderBrowserDialog.Description");
			this.folderBrowserDialog.SelectedPath = resources.GetString("folderBrowserDialog.SelectedPath");
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.AddExtension = false;
			this.saveFileDialog.Filter = resources.GetString("saveFileDialog.Filter");
			this.saveFileDialog.Title = resources.GetString("saveFileDialog.Title");
			// 
			// FolderPanel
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
			this.Name = "FolderPanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = "Folder";

        }
        #endregion
    }
}
