using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Client.Forms.Wizard;
using Renbelix.Client.Util;
using Renbelix.Core;
using Renbelix.Core.Sharing;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Forms.Wizard.Controls
{
	/// <summary>
	/// Summary description for RecommendedBackupsControl.
	/// </summary>
	public class RecommendedBackupsControl : UserControl
	{
		private ListView folderList;
		private ColumnHeader folderColumn;
		private ColumnHeader pathColumn;
		private RecommendedBackupsManagerNode backupsNode;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Nesting counter rather than a flag, so Init can call InitListControl and each pair of
		/// true/false sets cancels out; check events are ignored while it is above zero.
		/// </summary>
		private int		initializing	= 0;
		private bool	inItemCheckHandler = false;

		public RecommendedBackupsControl() { InitializeComponent(); }

		public void Init(FileSharing sharing)
		{
			// Raised around the whole load so check events fired by adding checked items do not
			// run the warning logic.
			IsInitializing = true;
			backupsNode = ((ClientEntity)Engine.GetEngine().GetLocalEntity("ClientEntity")).MainForm.RootNode.ConfigNode.RecommendedBackups;
			
			InitListControl(sharing);
			IsInitializing = false;
		}

		protected void InitListControl(FileSharing sharing)
		{
			IsInitializing = true;
			folderList.Items.Clear();
			
			SortedList tmp = backupsNode.manager.Items;
			// go through all the recommended folders
			for(int i=0; i<tmp.Count; i++) 
			{
				RecommendedBackupsManager.BackupFolderInfo inf = 
					(RecommendedBackupsManager.BackupFolderInfo) tmp.GetByIndex(i);

				Tracer.FormatIf(Tracer.WIZARD, "InitListControl(...) - considering folder {0} ({1})", 
							inf.name, inf.path);
			
				// Folders that sit under another recommended folder are skipped, so only the
				// outermost of a nested set is shown.
				if(ShowFolderInList(tmp, i))
				{
					bool exists = false;
					try
					{
						// An ArgumentException from the path check is logged and the folder is
						// treated as missing rather than ending the loop.
						exists = inf.FolderExists;
					}
					catch(ArgumentException e)
					{
						Engine.SuspiciousException(e, inf.name);
					}

					if (!exists)
					{
						Tracer.FormatIf(Tracer.GUI, "Non-existent path '{0}' ({1}) removed from recommended backup list.",
										inf.name, inf.path);
					}
					else
					{
						bool isMonitored = false;
                        // With no sharing object nothing counts as watched, so every item stays
                        // editable.
                        if (sharing != null) { isMonitored = sharing.IsWatched(inf.path);  }

						AddItem(inf, isMonitored);
					}

				}
			}

            // Runs after the list is filled, so the manager's selections match what is shown,
            // including folders that were dropped.
            SyncManagerSelections();
			SizeListviewColumnsToContent();
			IsInitializing = false;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.folderList = new System.Windows.Forms.ListView();
			this.folderColumn = new System.Windows.Forms.ColumnHeader();
			this.pathColumn = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// folderList
			// 
			this.folderList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.folderList.CheckBoxes = true;
			this.folderList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.folderColumn,
																						 this.pathColumn});
			this.folderList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.folderList.FullRowSelect = true;
			this.folderList.Location = new System.Drawing.Point(0, 0);
			this.folderList.Name = "folderList";
			this.folderList.Size = new System.Drawing.Size(376, 192);
			this.folderList.TabIndex = 3;
			this.folderList.View = System.Windows.Forms.View.Details;
			this.folderList.Resize += new System.EventHandler(this.folderList_Resized);
			this.folderList.SizeChanged += new System.EventHandler(this.folderList_SizeChanged);
			this.folderList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.folderList_ItemCheck);
			// 
			// folderColumn
			// 
			this.folderColumn.Text = "Folder";
			this.folderColumn.Width = 41;
			// 
			// pathColumn
			// 
			this.pathColumn.Text = "Local Path";
			this.pathColumn.Width = 335;
			// 
			// RecommendedBackupsControl
			// 
			this.Controls.Add(this.folderList);
			this.Name = "RecommendedBackupsControl";
			this.Size = new System.Drawing.Size(376, 192);
			this.Load += new System.EventHandler(this.control_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void folderList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (IsInitializing)
			{
				return;
			}

			// ItemCheck can fire again for the same item while this handler runs; the flag turns
			// the nested call into a no-op until the finally block clears it.
			if (inItemCheckHandler)
			{
				// not entirely sure why this is calling itself another time,
				// but let's not go down that path until we really need to
				return;
			}

			try
			{
				inItemCheckHandler = true; // don't recurse

				bool displayWarning = false;

				ExtendedListViewItem selItem = (ExtendedListViewItem)folderList.Items[e.Index];
				// A disabled item's check is forced back to Checked, so a folder already being
				// watched cannot be unchecked.
				if (!selItem.Enabled)
				{	// it's disabled - all "grayed out" configs are already configured by the server
					e.NewValue = CheckState.Checked;
					return;
				}

				RecommendedBackupsManager.BackupFolderInfo inf = (RecommendedBackupsManager.BackupFolderInfo) selItem.Tag;
				if(inf != null)
				{
					inf.selected = e.NewValue == CheckState.Checked;

					Tracer.FormatIf(Tracer.GUI, "folderList_ItemCheck({0},{1}, path '{2} ({3}' selected={4}", 
									sender, e, inf.name, inf.path, inf.selected);

                    string text = selItem.SubItems[1].Text;
					if(e.NewValue == CheckState.Checked)
					{
						AutoSelectAllChildren(selItem, true);

						displayWarning = false;

						if (inf.fileClass != null)
						{
							// Only the "db" and "outlook" classes, in any case, can raise the
							// in-use warning.
							switch(inf.fileClass.ToLower())
							{
								case "db" :
								case "outlook" :	
									displayWarning = WarnAboutInUseFiles;
									break;
							}
						}

						// warningIssued keeps the warning to once per folder, even if it is
						// unchecked and checked again.
						if (displayWarning && !inf.warningIssued)
						{
							string className = string.Empty;
							string warningText = string.Empty;

							Resources.GetInUseFileWarningStringsForClass(inf.fileClass, ref className, ref warningText);							
						
							// The flag is set only when both strings are found, so a class with no
							// text is logged and not marked as warned.
							if ((className != null) && (warningText != null))
							{
								MessageBox.Show(this, warningText, className, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								inf.warningIssued = true;
							}
							else
							{
								Tracer.FormatIf(Tracer.GUI, 
									"RecommendedBackupsControl - Unable to locate text associated with file class '{0}'", inf.fileClass);
							}
						}
					}
					else
					{
						AutoSelectAllChildren(selItem, false);
					}
				}
				else
				{
					Tracer.FormatIf(Tracer.GUI, "folderList_ItemCheck({0},{1}, Null BackupFolderInfo",
									sender, e);
				}
			}
			finally
			{
				inItemCheckHandler = false; // done
			}
		}

		private void SetItemCheckState(ListViewItem item, bool newState)
		{
			Tracer.FormatIf(Tracer.GUI, "SetItemCheckState({0} - {1}", item.Text, newState);

			item.Checked = newState;
			RecommendedBackupsManager.BackupFolderInfo inf = (RecommendedBackupsManager.BackupFolderInfo) item.Tag;
			// The item's Tag must hold a BackupFolderInfo; a missing Tag throws here.
			inf.selected = newState;
		}

		private void control_Load(object sender, EventArgs e)
		{
			// Load is only fired when the control is made visible !!!! 
			if (initializing > 0)
			{
				IsInitializing = false;
			}
		}

		private void folderList_SizeChanged(object sender, EventArgs e)
		{
		}

		private void folderList_Resized(object sender, EventArgs e)
		{
		}
		
		public bool WarnAboutInUseFiles
		{
			get
			{
				bool warnAboutInUseFiles = true;
				// Warnings are skipped only when shadow copying is both available and enabled; in
				// every other case in-use files are warned about.
				if (ShadowCopyUtil.IsShadowCopyServiceAvailable && ShadowCopyUtil.IsShadowCopyFeatureEnabled)
				{
					warnAboutInUseFiles = false;
				}
				return warnAboutInUseFiles;
			}
		}
		
		public SortedList Items
		{
			get{ return backupsNode.manager.Items; }
		}


		public string[] SelectedPaths { get { return backupsNode.manager.SelectedPaths; } }


		public bool IsInitializing 
		{	get
			{
				return initializing>0;
			}
			set
			{
				// Every true must be matched by a false, or the control keeps ignoring check
				// events.
				initializing += value ? 1 : -1;
				Tracer.FormatIf(Tracer.WIZARD, "RBC: Init level={0}", initializing);
			}
		}

		private void AutoSelectAllChildren(ListViewItem selItem, bool selected)
		{
		}

		/// <summary>
		/// Recursive function to tell whether a directory is empty or not, if it has not data (>0 length files in it) 
		/// or any directories with these files in them, return false. Otherwise, return true;
		/// </summary>
		/// <param name="path">String dir to search</param>
		/// <returns>True if the dir has some actual data in it</returns>
		private bool HasData(string path)
		{
			DirectoryInfo info = new DirectoryInfo(path);
			
			// check files directly underneath first, akin to depth first search
			foreach (FileInfo file in info.GetFiles())
			{
				// check the file size, it it is greater than zero, it means there is
				// data that we could sync
				if( file.Length > 0)
				{
					return true; 
				}
			}

			// now check the directories underneath us
			foreach (DirectoryInfo dirInfo in info.GetDirectories())
			{
				// if the directory under us has data return true
				if(HasData(Path.Combine(info.FullName, dirInfo.Name)))
				{
					// found data, return true
					return true; 
				}
			}

			// if we get to here, it means 
			// we have checked 0 length files for the dir
			// and the dirs under us don't have data
			return false; 
		}

		private bool ShowFolderInList(SortedList list, int index)
		{
			RecommendedBackupsManager.BackupFolderInfo sel = (RecommendedBackupsManager.BackupFolderInfo)list.GetByIndex(index);

			RecommendedBackupsManager.BackupFolderInfo parent = null;
			for(int i=0; i<list.Count; i++) 
			{
				if(i!=index)
				{
					RecommendedBackupsManager.BackupFolderInfo per = (RecommendedBackupsManager.BackupFolderInfo) list.GetByIndex(i);
				
					// "C:\Data" is a parent of "C:\Data\Old" (IsInside) but not of "C:\Database". Two
					// identical paths, ignoring case, hide each other.
					if(sel.path.ToLower() == per.path.ToLower().TrimEnd('\\', '/') || RecommendedBackupsManager.IsInside(sel.path, per.path))
					{
						parent = per;
						break;
					}
				}
			}

			if(parent != null)
			{
				Tracer.FormatIf(Tracer.GUI, "Parent {0} of {1} has been found, not adding to list", parent.path, sel.path);
				return false;
			}
			return true;
		}

		private void AddItem(RecommendedBackupsManager.BackupFolderInfo inf, bool isMonitoredNow)
		{
			ListView.ListViewItemCollection coll = this.folderList.Items;

			ExtendedListViewItem item = (ExtendedListViewItem)coll.Add(new ExtendedListViewItem(new string[] {inf.name, inf.path}));

			item.Tag = inf;
			// A watched folder is shown checked whatever its stored selection is.
			item.Checked = inf.selected;

			if(isMonitoredNow)
			{
				item.Enabled = false;
				item.Checked = true;
			}
		
		}

		private void SizeListviewColumnsToContent()
		{
			foreach (ColumnHeader column in this.folderList.Columns)
			{
				// A width of -1 makes the ListView size the column to its longest entry.
				column.Width = -1; // auto size to content
			}
		}

		private string ShortenPathToFitColumn(string path)
		{
			GUIUtil.CompactPathToControl(path, this.folderList, this.folderList.Columns[1].Width);
			return path;
		}
		
		public void SaveToUserConfig()
		{
			backupsNode.CommitToUserConfig();
		}

		public void InitFromUserConfig(FileSharing sharing)
		{
			backupsNode.InitFromUserConfig();
			InitListControl(sharing);
		}

		private void SyncManagerSelections()
		{
			// default all up to not-selected
			for(int i=0; i<backupsNode.manager.Items.Count; i++)
			{
				RecommendedBackupsManager.BackupFolderInfo inf = backupsNode.manager.GetAt(i);
				inf.selected = false;
			}

			// now, get the selections from the list
			foreach(ExtendedListViewItem item in folderList.Items)
			{
				try {
					RecommendedBackupsManager.BackupFolderInfo inf = (RecommendedBackupsManager.BackupFolderInfo)item.Tag;
					
					// only change state if item is Enabled, because if it's disabled,
					// we're reflecting the server's config state.
					if (item.Enabled) {
						inf.selected = item.Checked;
					}

					Tracer.FormatIf(Tracer.GUI, "SyncManagerSelections: {0} = {1}", inf.name, inf.selected);
				}
				catch(Exception e) {
					Tracer.FormatIf(Tracer.GUI, "Exception {0} - more listview strangeness.", e);
				}
			}
		}
	}
}
