/*
 * Shows the versions of one file in a grid with four columns: version text, size, date and source.
 * Attaching to a node refreshes the file node and sets the panel title to the file's name.
 * QueryContext decides whether the copy and restore tasks are enabled, based on the selection, the
 * version's state and the share permissions, and ExecuteCommand carries them out. Copy picks a
 * target path through the save dialog, then checks that the path is writable and has enough free
 * space before saving.
 */
using System;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Core;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;
using System.Diagnostics;

namespace Renbelix.Client.View
{
	/// <summary>
	/// Panel for displaying FileVersionInfo list.
	/// </summary>
	public class FilePanel : GridPanel
	{
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Create panel.
		/// </summary>
		public FilePanel()
		{
			InitializeComponent();

			Columns = new string[] {
				"VersionText",	// 0 - Version
				"Size",			// 1 - Size
				"Date",			// 2 - Date
				"Source"		// 3 - Source
			};
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnNodeActivated(ENode node)
		{
			// No explicit action on version double-click.
		}

		/// <summary>
		/// Dynamically cast Node to a FileNode.
		/// </summary>
		public FileNode FileNode
		{
			get
			{
				// The cast throws if the attached node is not a FileNode; a null Node yields null.
				return (FileNode) Node;
			}
		}

		/// <summary>
		/// Convenience property to get ancestor ExploreNode.
		/// </summary>
		public ExploreNode ExploreNode
		{
			get
			{
				return RootNode.ExploreNode;
			}
		}

		/// <summary>
		/// Attach panel to ENode.
		/// </summary>
		/// <param name="node">Node to attach.</param>
		public override void Attach(ENode node)
		{

			base.Attach(node);
			if (node != null)
			{
				// Update is called only when a node was actually given.
				FileNode.Update();
			}
			Title = FileNode.Name;

		}

		/// <summary>
		/// Detach panel from current ENode.
		/// </summary>
		public override void Detach()
		{

			ENode node = Node;
			base.Detach();
		}

		public override TaskState QueryContext(string element)
		{
			ENode[] nodes = SelectedNodes;
			int selectedCount = nodes.Length;
			bool singleSelected = selectedCount==1;
			bool canShare = FileNode.ShareNode.IsAttached;
			switch(element)
			{
				case "welcomeGroup":
					return TaskState.Normal;
				case "welcomeBackups":
					// The welcome task is Selected when the parent folder's share sits under a
					// BackupsNode; otherwise the break hands the element to the base class.
					if(((FolderNode) FileNode.Parent).ShareNode.Parent is BackupsNode)
						return TaskState.Selected;
					break;
				case "welcomeSharing":
					if(((FolderNode) FileNode.Parent).ShareNode.Parent is SharingNode)
						return TaskState.Selected;
					break;
				case "versionGroup":
					return TaskState.Normal;
				case "versionCopy":
					// Copy is Normal only for exactly one selected version that is not deleted and
					// on which SomeAllowed grants Access. For example, two selected versions give
					// Disabled whatever the permissions.
					if(singleSelected &&
					   !(((VersionNode) nodes[0]).IsDeleted) )
					{
						if(ExploreNode.SomeAllowed(nodes,SharePermission.Access))
							return TaskState.Normal;
						else
							return TaskState.Disabled;
					}
					else
						return TaskState.Disabled;
				case "versionRestore":
					// Restore follows the same pattern but needs IsRestorable and the Insert
					// permission.
					if(singleSelected &&
					   ((VersionNode) nodes[0]).IsRestorable)
					{
						if(ExploreNode.SomeAllowed(nodes,SharePermission.Insert))
							return TaskState.Normal;
						else
							return TaskState.Disabled;
					}
					else
						return TaskState.Disabled;
			}
			// Unhandled elements, and welcome cases whose test failed, fall back to the base
			// panel.
			return base.QueryContext(element);
		}

		public override void ExecuteCommand(string command)
		{

			switch(command)
			{
				case "versionCopy":
					VersionNode copyNode = SelectedNodes[0] as VersionNode;
					if(copyNode!=null)
					{
						// The dialog is reused across commands, so the name, AddExtension and
						// DefaultExt are reset on each copy.
						saveFileDialog.FileName = copyNode.ParentFile.Name;
						saveFileDialog.AddExtension = false;
						saveFileDialog.DefaultExt = string.Empty;
						try
						{
							// When extensions are hidden, the text after the last dot becomes the
							// default extension, so the dialog appends it if the typed name lacks
							// one. "report.txt" gives "txt"; "notes." gives an empty extension and
							// nothing changes.
							if(GenUtil.ExtensionsAreHidden())
							{
								int dot = copyNode.ParentFile.Name.LastIndexOf('.');
								if( -1 != dot)
								{
									string ext = copyNode.ParentFile.Name.Substring(dot+1);
									if(0<ext.Length)
									{
										saveFileDialog.AddExtension = true;
										saveFileDialog.DefaultExt = ext;
										Tracer.FormatIf(Tracer.GUI,"Adding suppressed extension {0} to save file version name",ext);
									}
								}
							}
						}
						catch(Exception weird)
						{
							// A failure here is reported, and the dialog still opens with the
							// defaults set above.
							Engine.GetEngine().UnexpectedException(weird);
						}
						if(DialogResult.OK==saveFileDialog.ShowDialog(this))
						{
							if(RootNode.RenbelixNode.CanWritePath(saveFileDialog.FileName))
							{
								// Size is multiplied by 1024 in long arithmetic before it is
								// compared with free bytes. A size of 2048 needs at least
								// 2,097,152 free bytes.
								if(GenUtil.FreeSpaceBytes(saveFileDialog.FileName)>=copyNode.VersionInfo.Size*1024L)
								{
									copyNode.SaveAs(saveFileDialog.FileName);
								}
								else
								{
									System.Windows.Forms.MessageBox.Show(this,
										Resources.GetString("FolderPanel.SpaceLimited.Text"),
										Resources.GetString("FolderPanel.SpaceLimited.Title"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Hand);
								}
							}
							else
							{
								System.Windows.Forms.MessageBox.Show(this,
									Resources.GetString("BackupsPanel.UnwritableTargetFolder.Text"),
									Resources.GetString("BackupsPanel.UnwritableTargetFolder.Title"),
									System.Windows.Forms.MessageBoxButtons.OK,
									System.Windows.Forms.MessageBoxIcon.Hand);
							}
						}
					}
					break;
				case "versionRestore":
					VersionNode restoreNode = SelectedNodes[0] as VersionNode;
					if(restoreNode!=null)
					{
						restoreNode.Restore();
						// The alert is posted after Restore returns and carries the file name and
						// the version date.
						RootNode.PostAlert("FilePanel.RestoreConfirm",restoreNode.ParentFile.Name,restoreNode.Date);
					}
					break;
				default:
					base.ExecuteCommand(command);
					break;
			}
			return;
		}

		protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
		{
			// Changes to other nodes are ignored, and nothing further happens for the attached
			// node.
			if(node!=Node)
				return;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FilePanel));
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            // 
            // topPanel
            // 
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = ((System.Drawing.Size)(resources.GetObject("topPanel.Size")));
            this.topPanel.Visible = ((bool)(resources.GetObject("topPanel.Visible")));
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.AddExtension = false;
            this.saveFileDialog.Filter = resources.GetString("saveFileDialog.Filter");
            this.saveFileDialog.Title = resources.GetString("saveFileDialog.Title");
            // 
            // FilePanel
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
            this.Name = "FilePanel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.Title = "File";
        }
		#endregion
	}
}
