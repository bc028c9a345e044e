using System;
using System.Collections;
using System.Drawing;	// for FontStyle
using System.IO;
using Renbelix.Core;
using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// A node representing a monitor.
	/// </summary>
	public abstract class MonNode : ENode
	{
		///<summary>Main constructor</summary>
		public MonNode(ENode parent, string name) : base(parent, name)
		{
			RenbelixNode renbelixNode = RootNode.Of(parent).RenbelixNode;

			this["MonNodeName"] = new MonNodeName(this);
			// Reads Monitor from the share, so the share must already have its monitor when any
			// MonNode is built.
			Source = renbelixNode.NameForUser(Monitor.Info.CreatorUserID);
			Size = new SortableSize(0);
			Type = string.Empty;
			IsDeleted = false;
			RemoteAccess = false;
			Date = new SortableDate(DateTime.MinValue);
			UpdateLocalPath();
		}
		
		///<summary>Update localpath of all the children</summary>
		public virtual void UpdateLocalPath()
		{
			// A share with no local path shows the "none" text, and IsLocal treats that text as
			// not local.
			if( string.Empty != this.ShareNode.LocalPath )
			{
				// Relpath uses "/" separators, so they are switched to backslashes for Windows.
				// For example, "a/b/" under C:\X gives C:\X\a\b\.
				this["LocalPath"] = System.IO.Path.Combine(this.ShareNode.LocalPath, Relpath.Replace("/", @"\"));
			}
			else
			{
				this["LocalPath"] = Resources.GetString("Generic.None");
			}
			// Recursion assumes every child is a MonNode. FileNode children are VersionNodes, so
			// FileNode reaching this loop depends on VersionNode deriving from MonNode.
			foreach (ENode node in Children)
			{
				MonNode monNode = (MonNode)node;
				monNode.UpdateLocalPath();
			}
		}

		///<summary>Main update function</summary>
		public virtual void UpdateInfo(Hashtable info)
		{
			IsDeleted = (bool)info["isDeleted"];
		}
		///<summary>Local save</summary>
		public virtual void SaveTo(string path)
		{}
		///<summary>Bring this deleted file or folder back on the appliance</summary>
		public virtual void Undelete()
		{
			try
			{
				Session.Undelete(ShareNode.ShareID, Relpath);
			}
			catch(Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}
		}

        /// <summary>
        /// Updates the color of the node and of all the children.  This is useful for updating child
        /// colors when an ancestor is canceled.
        /// </summary>
        public void UpdateChildColors()
        {
            Color = ShareNode.Color;
            foreach (MonNode child in Children)
            {
                child.UpdateChildColors();
            }
        }

		#region Properties
		/// <summary>
		/// Returns the monitor for this part of the folder.
		/// </summary>
		public Monitor Monitor
		{
			get { return ShareNode.Monitor;	}
		}
		///<summary>Get relative path in the monitor</summary>
		public virtual string Relpath
		{
			get
			{
				// A folder's path ends in "/". The node directly under the share gives "", so its
				// child "a" gives "a/".
				if (Parent is MonNode)
					return ((MonNode)Parent).Relpath + Name + "/";
				return string.Empty;
			}
		}
		/// <summary>Get the path to this node, as seen from the client disk.</summary>
		public string LocalPath
		{
			get { return this["LocalPath"] as string; }
		}
		/// <summary>
		/// Flag it this node seems to be deleted at the client.
		/// </summary>
		public virtual bool IsDeleted
		{
			get	{ return (bool)this["IsDeleted"]; }
			set
			{
				this["IsDeleted"] = value;
				// The strikeout flag is toggled on its own, so other font style bits are kept.
				if (value)
					FontStyle |= FontStyle.Strikeout;
				else
					FontStyle &= ~FontStyle.Strikeout;
			}
		}
		/// <summary>Get the real local size of the file if it exists,</summary>
		public virtual SortableSize Size
		{
			get	{ return (SortableSize)this["Size"]; }
			set	{ this["Size"] = value; }
		}
		/// <summary>Get type of file</summary>
		public string Type
		{
			get	{ return this["Type"] as string; }
			set	{ this["Type"] = value; }
		}
		/// <summary>Get source/creator of the file</summary>
		public string Source
		{
			get	{ return this["Source"] as string; }
			set { this["Source"] = value; }
		}
		/// <summary>Get date of the file</summary>
		public SortableDate Date
		{
			get	{ return (SortableDate)this["Date"]; }
			set { this["Date"] = value; }
		}
		/// <summary>Get access flag</summary>
		public bool RemoteAccess
		{
			get { return (bool)this["RemoteAccess"]; }
			set { this["RemoteAccess"] = value; }
		}
		///<summary>Get text to display to the user for remote access information.</summary>
		public string RemoteAccessText
		{
			get { return this["RemoteAccessText"] as string; }
			set { this["RemoteAccessText"] = value; }
		}
		/// <summary>
		/// Returns the share node that contains this merge node.
		/// </summary>
		public ShareNode ShareNode
		{
			get { return ShareNode.For(this); }
		}
	
		/// <summary>
		/// Returns the path seen from the client box as a path
		/// </summary>
		public bool IsLocal
		{
			get {return this.LocalPath != string.Empty && this.LocalPath != Resources.GetString("Generic.None");}
		}
		#endregion
	}

	/// <summary>
	/// Node representing a file.
	/// </summary>
	public class FileNode : MonNode
	{
		///<summary>Main constructor.</summary>
		public FileNode(ENode parent, string name) : base(parent, name)
		{
			IconIndex = Resources.ShellImages.ForFile(name);
			Type = Resources.ShellImages.GetTypeString(name);
		}
		///<summary>Relative path in the moitoring box.</summary>
		public override string Relpath
		{
			// No trailing slash for files. For example, parent "a/" and name "f.txt" give
			// "a/f.txt".
			get { return (Parent as MonNode).Relpath + Name; }
		}
		///<summary>Avoid updates in non-interesting places</summary>
		protected override void OnChanged(ENode node, string property, object newValue, bool isPulse)
		{
			// An IsDeleted change on this node is handled here, updating the icon and type text.
			// It returns without passing the change to the base class.
			if(node == this)
			{
				switch(property)
				{
					case "IsDeleted":
					{
						// The deleted icon is taken as the next index after the normal file icon.
						IconIndex = Resources.ShellImages.ForFile(Name) + (this.IsDeleted ? 1 : 0);
						string temp = Resources.ShellImages.GetTypeString(this.Name);
						if(this.IsDeleted)
							Type = Resources.Format("MonNode.DeletedTypeTemplate", temp);
						else
							Type = temp;
						return;
					}
				}
			}	
			base.OnChanged(node, property, newValue,isPulse);
		}
		///<summary>A file update most often means a new version. Update the
		///parent instead.</summary>
		public override void Update()
		{
			Parent.Update();
		}
		///<summary>Read and update versions.</summary>
		public override void UpdateInfo(Hashtable info)
		{
			base.UpdateInfo (info);
			try
			{
				OnBeginUpdate();
				ArrayList remoteVersions = info["versions"] as ArrayList;
				// Existing version nodes that are still listed by the server are kept and
				// reindexed; the ones left over are removed below.
				ArrayList versions = new ArrayList(this.Children);
				for (int i = 0; i < remoteVersions.Count; i++)
				{
					VersionInfo vi = new VersionInfo((Hashtable)remoteVersions[i]);
					bool found = false;
					foreach (VersionNode vn in versions)
					{
						if (vn.VersionInfo.ID == vi.ID)
						{
							found = true;
							versions.Remove(vn);
							vn.Index = i;
							break;
						}
					}
					if (!found)
					{
						AddChild(new VersionNode(this, vi, i));
					}
				}
				foreach (VersionNode vn in versions)
				{
					RemoveChild(vn);
				}
				NeedsAttention = IsProblemFile;
				// The cached current version is cleared so it is recomputed from the new children.
				// With no versions it becomes null, and the next line throws.
				currentVer = null;

				IsDeleted = CurrentVersion.IsDeleted;
				Size = CurrentVersion.Size;
				Date = CurrentVersion.Date;
				Source = CurrentVersion.Source;
			}
			catch(Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}
			finally
			{
				OnEndUpdate();
			}
		}
		///<summary>Save this file to local box</summary>
		public override void SaveTo(string path)
		{
			SaveAs(System.IO.Path.Combine(path, Name));
		}
	
		///<summary>Save to an exact file name on the local client</summary>
		public void SaveAs(string filename)
		{
			try
			{
			Session.GetFiles(ShareNode.ShareID, filename, Relpath, CurrentVersion.VersionInfo.Transaction);
			}
			catch(Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}
		}
		/// <summary>Get Sorted list of versions.</summary>
		public VersionNode[] Versions
		{
			get
			{
				ENode[] nodes = Children;
				VersionNode[] vers = new VersionNode[nodes.Length];
				nodes.CopyTo(vers, 0);
				// VersionNode's ordering puts the latest version first, and CurrentVersion relies
				// on that.
				Array.Sort(vers);
				return vers;
			}
		}

		private VersionNode currentVer = null;
		/// <summary>
		/// Get current version. Current version is the latest one.
		/// </summary>
		public VersionNode CurrentVersion 
		{
			get 
			{ 
				if (currentVer == null) 
				{
					VersionNode [] versions = this.Versions;
					if (versions.Length != 0) 
					{
						currentVer = versions[0];
					}
				}
				return currentVer;
			}
		}

		/// <summary>Flag that this file is a problem file, shown in red.</summary>
		public bool NeedsAttention
		{
			get	
			{	
				// The flag is unset until the first UpdateInfo call, so it reads as false before
				// then.
				if(this["NeedsAttention"]==null)
				   return false;
				return (bool)this["NeedsAttention"] ; 
			}
			set	
			{
				this["NeedsAttention"] = value; 
				ForeColor = value ? System.Drawing.Color.Red : System.Drawing.SystemColors.WindowText;
			}
		}

        /// <summary>
        /// Gets whether the file is encrypted, and whether the user has decided to ignore encryption errors.
        /// </summary>
        public Boolean IsProblemFile
        {
            get
            {
                return ((ProblemFiles)Engine.GetProcessEntity("Renbelix.Service",
                                                              "ProblemFiles")).IsProblemFile(FPath.For(LocalPath));
            }
        }
	}
}
