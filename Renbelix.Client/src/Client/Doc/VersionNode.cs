/*
 * Represents one stored version of a file as a child of that file's node. Assigning VersionInfo
 * fills every display value: deleted flag, size, date, source, version label and icon. Update
 * refreshes the parent file, because versions arrive with its listing. SaveAs and Restore pass the
 * version's transaction to the Session to fetch or revert the parent file's content. Errors from
 * these calls are reported, not thrown.
 */
using System;
using System.IO;
using System.Collections;

using Renbelix.Core;
using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Client.Doc
{
	public class VersionNode : MonNode, IComparable
	{
		private VersionInfo info;
		private int index = 0;
        
		public VersionNode(ENode parent, VersionInfo info, int index) : base(parent, info.ID) 
		{
			// Set before VersionInfo, because its setter builds a SortableVersion that reads
			// Index.
			this.Index = index;
			this.VersionInfo = info;
			this.SetIcon();
		}

		public override string ToString()
		{
			return string.Format("{0} {1}", this.DisplayName, this.Date.ToString());
		}

		/// <summary>
		/// Return the relative path of this node.  
		/// </summary>
		public override string Relpath
		{
			get
			{
				// The version's Name is appended to the parent's relpath.
				return ((MonNode)Parent).Relpath + "/" + Name;
			}
		}

		/// <summary>
		/// Versions come with their file's listing, so the folder is updated.
		/// </summary>
		public override void Update()
		{
			Parent.Update();
		}

		/// <summary>
		/// Handle undelete
		/// </summary>
		public override void Undelete()
		{
		}

		/// <summary>
		/// For versions no local path.
		/// </summary>
		public override void UpdateLocalPath()
		{
		}

		public int CompareTo(object obj)
		{
			VersionNode node = obj as VersionNode;
			if (node != null)
			{
				// Sorts by Index in descending order, the same order SortableVersion uses.
				return node.Index.CompareTo(this.Index);
			}

			return 0;
		}

		public override void UpdateInfo(Hashtable table)
		{
			// Goes through the VersionInfo setter, so every display value is rebuilt.
			this.VersionInfo = new VersionInfo(table);
		}

		public override void SaveTo(string path)
		{
			// The saved file takes the parent file's name inside the given folder.
			this.SaveAs(System.IO.Path.Combine(path, this.ParentFile.Name));
		}

		public void SaveAs(string filename)
		{
			try
			{
				this.Session.GetFiles(
					this.ShareNode.ShareID,
					filename,
					this.ParentFile.Relpath,
					this.VersionInfo.Transaction);
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		public void Restore()
		{
			try
			{
				this.Session.RevertFile(
					this.ShareNode.ShareID,
					this.ParentFile.Relpath,
					this.VersionInfo.Transaction);
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		public VersionInfo VersionInfo
		{
			get { return this.info; }
			set
			{
				this.info = value;
				IsDeleted = (VersionInfo.ChangeType == FileChangeType.Delete);

				Size = new SortableSize(VersionInfo.Size);
				this.SetDate(GenUtil.TimeFromTicks(VersionInfo.LastWriteTime));
				// Resolves the version's client ID to a display name through the share's root
				// node.
				Source = RootNode.Of(this.ShareNode).RenbelixNode.NameForClient(this.VersionInfo.ClientID);
				this.VersionText = new SortableVersion(this);
				this.SetIcon();
			}
		}

		public int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		public FileNode ParentFile
		{
			get { return this.Parent as FileNode; }
		}

		public bool IsRestorable
		{
			// A version can be restored only if it is not a delete, is not the file's current
			// version, and belongs to a subscribed share.
			get { return (this.IsDeleted == false
						  && this != this.ParentFile.CurrentVersion
						  && this.ShareNode.Subscribed); }
		}

		public override bool IsDeleted
		{
			get { return (bool)this["IsDeleted"]; }
			set { this["IsDeleted"] = value; }
		}
        
		public SortableVersion VersionText
		{
			get { return this["VersionText"] as SortableVersion; }
			set { this["VersionText"] = value; }
		}

		private void SetIcon()
		{
			// Works on the basis that a deleted icon sits at the next index after the normal one.
			// The parent's deleted offset is removed and this version's own offset is added. For
			// example, a deleted parent at 10 gives 9, and a deleted version then gets 10.
			int index = this.ParentFile.IconIndex - ((this.ParentFile.IsDeleted) ? 1:0); 
			this.IconIndex = index + ((this.IsDeleted) ? 1:0);
		}

		/// <summary>
		/// Adjust the timestamp for daylight saving time.
		/// </summary>
		private void SetDate(DateTime date)
		{
			// With a one-hour delta, when now is outside DST an hour is taken off. A date that is
			// itself outside DST gets the hour back. So in winter a summer date moves back one
			// hour and a winter date is unchanged, while in summer a winter date moves forward one
			// hour.
			if (!System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now))
				date -= System.TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta;
			if (!System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(date))
				date += System.TimeZone.CurrentTimeZone.GetDaylightChanges(date.Year).Delta;
			this.Date = new SortableDate(date);
		}
	}
}
