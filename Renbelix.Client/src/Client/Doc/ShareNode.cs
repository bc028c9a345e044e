/*
 * Represents one share as a node in the client's tree. It keeps its display values in the base
 * node's keyed property store, filled from a ShareInfo. The constructor sets IsRestoring, runs
 * UpdateInfo, stores the monitor and subscription, then calls Initialize, which works out the
 * local path, finds or builds the share's FolderNode and sets the attachment and restore flags.
 * Assigning Monitor or Subscription runs Initialize again. Size and IsDeleted changes on the
 * folder are copied back onto this node until Detach unhooks the handler. Server work such as
 * subscribing, deleting, mapping and folder lookups goes through the inherited Session.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;

using Renbelix.Core;
using Renbelix.Core.Server;
using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc
{
	public class ShareNode : ENode
	{
		private ShareInfo share = null;
		private Monitor mon = null;
		private Subscription sub = null;
		private RenbelixNode renbelixNode;
		private FolderNode folderNode;

		public ShareNode(ENode parent, ShareInfo shareInfo, Monitor mon, Subscription sub) : base(parent, shareInfo.ID)
		{
			this.Navigable = false;
			// Fetched before UpdateInfo runs, because UpdateInfo reads RegisteredEmail from it and
			// FromMe reads LocalUserID from it.
			this.renbelixNode = RootNode.Of(this).RenbelixNode;
			// Gives the flag a value before UpdateInfo reads it. ShareInfo is still null at this
			// point, so the IsRestoring branch of OnChanged skips calling UpdateInfo.
			this.IsRestoring = false;
			this.UpdateInfo(shareInfo);
			this.mon = mon;
			this.sub = sub;
			// Runs last because it reads Monitor, Subscription and the values that UpdateInfo just
			// set.
			this.Initialize();
		}

		/// <summary>
		/// Matches "/" + Name exactly, or passes the rest of a deeper path, leading slash included,
		/// to the folder. For Name "Docs", "/Docs/a/b" becomes Folder.forPath("/a/b"). "/Docsx"
		/// returns null because the "/Docs/" prefix is required.
		/// </summary>
		public override ENode forPath(string path)
		{
			string relpath = "/" + this.Name;
			if (relpath.Equals(path))
			{
				return this;
			}
			else if (this.Folder != null && path.StartsWith(relpath + "/"))
			{
				return this.Folder.forPath(path.Substring(relpath.Length));
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Reacts only to changes on this node. Every change, including changes from other nodes,
		/// is still passed to the base class.
		/// </summary>
		protected override void OnChanged(ENode node, string property, object newValue, bool isPulse)
		{
			if (node == this)
			{
				switch (property)
				{
					case "HasRemoteAccess":
						this.RemoteAccessText = Resources.GetString(this.HasRemoteAccess ? "Enabled.True" : "Enabled.False");
						break;

					case "ShareType":
						// Read, ReadWrite and All get the sharing icon. Every other type, such as
						// Backup or Restore, gets the backup icon.
						switch (this.ShareType)
						{
							case ShareType.All:
							case ShareType.Read:
							case ShareType.ReadWrite:
								this.IconIndex = Resources.ShellImages.ForSpecial("sharing");
								break;

							default:
								this.IconIndex = Resources.ShellImages.ForSpecial("backup");
								break;
						}
						break;

					case "IsRestoring":
						if (this.ShareInfo != null)
						{
							// Rebuilds DisplayName so that the restoring tag is added or removed.
							this.UpdateInfo(this.ShareInfo);
						}
						break;
				}
			}

			base.OnChanged (node, property, newValue, isPulse);
		}

		public override void Detach()
		{
			// Errors are reported instead of thrown, so SharingNode.Detach can still reach the
			// remaining shares when one share fails.
			try
			{
				if (this.Folder != null)
				{
					this.Folder.Detach();
					this.Folder.PropertyChanged -= new PropertyChangedHandler(this.folderNode_PropertyChanged);
				}
			}
			catch(Exception e)
			{
				Engine.SuspiciousException(e);
			}
		}

		/// <summary>
		/// Get the share that the specified node belongs to.
		/// </summary>
		public static ShareNode For(MonNode node)
		{
			ENode share = node;

			// Walks up the Parent links. It expects a ShareNode ancestor to exist.
			while (!(share is ShareNode))
			{
				share = share.Parent;
			}

			return share as ShareNode;
		}

		/// <summary>
		/// Handle subscribing to a share at the specified path.
		/// </summary>
		public void Subscribe(string localPath)
		{
			SubscriptionInfo subscription = new SubscriptionInfo(this.ShareInfo.MonitorID, this.ShareID, localPath);
			// Both is the only subscription type this method requests.
			subscription.Type = SubscriptionType.Both;

			this.Session.Subscribe(subscription);
		}

		public void Unsubscribe()
		{
			Slurpee slurpee = (Slurpee)RootNode.Of(this).ServiceNode.GetServiceEntity("Slurpee");
			// Goes through the Slurpee service instead of Session. It needs Subscription to be
			// set.
			slurpee.Client.Unsubscribe(this.Subscription.Info.ID);
		}
		
		public void Delete(string password)
		{
			this.Session.DeleteShare(this.ShareID);
		}

		public void MapLocal()
		{
			this.Session.MapRemoteShare(this.ShareID);
		}

		public bool ApplyRestorePassword(string password)
		{
			// The password is checked against the share's local creator, and the session's result
			// is returned unchanged.
			return this.Session.ApplyRestorePassword(
				this.ShareInfo.LocalCreatorID, password);
		}

		/// <summary>
		/// Update the node with the new information.
		/// </summary>
		public void UpdateInfo(ShareInfo shareInfo)
		{
			// Stored first, because every following line reads ShareInfo.
			this.share = shareInfo;
			if (this.ShareInfo.Name != null && this.ShareInfo.Name != string.Empty)
			{
				// A null or empty name shows the generic unknown label. Otherwise the restoring
				// tag is appended while IsRestoring is true.
				DisplayName =  this.ShareInfo.Name + (this.IsRestoring ? Resources.GetString("ShareNode.RestoringTag") : string.Empty);
			}
			else
			{
				DisplayName = Resources.GetString("Generic.Unknown");
			}

			// Surrounding slashes are dropped, so "/photos/2004/" becomes "photos/2004".
			this.Subfolder = this.ShareInfo.Relpath.Trim('/');
			this.HasRemoteAccess = this.ShareInfo.RemoteUsers.Contains(this.renbelixNode.RegisteredEmail);
			this.ShareType = this.ShareInfo.ShareType;
			// Built after ShareType is set, because the SortableSource constructor reads ShareType
			// and FromMe.
			this.Source = new SortableSource(this.renbelixNode, this);

			// The folder does not exist yet during construction. Initialize seeds a new folder
			// with these same values itself.
			if (this.Folder != null)
			{
				Tracer.FormatIf(Tracer.GUI, "ShareNode.UpdateInfo - updating '{0}' Folder.Size={1} and Folder.IsDeleted={2}", 
					shareInfo.Name, shareInfo.Size, this.ShareInfo.IsDeleted);
				this.Folder.Size = new SortableSize(shareInfo.Size);
				this.Folder.IsDeleted = shareInfo.IsDeleted;
			}
		}

		public bool Allowed(SharePermission permission, string clientID, string userID)
		{
			return this.Allowed(permission, clientID, userID, false);
		}

		/// <summary>
		/// The creator is always allowed, and requireLocalCreator rejects everyone else at once.
		/// Anyone else needs every requested permission bit in the share's flags, plus a listed
		/// client or user or the AllClients or AllUsers entry. For example, with flags Read|Write,
		/// a Write request passes the flag test and then depends on the lists.
		/// </summary>
		public bool Allowed(SharePermission permission, string clientID, string userID, bool requireLocalCreator)
		{
			if (requireLocalCreator
				&& this.ShareInfo.LocalCreatorID != userID)
			{
				return false;
			}

			return (this.ShareInfo.LocalCreatorID == userID
				|| ((this.ShareInfo.SharePermission & permission) == permission
				&& (this.ShareInfo.LocalClients.Contains(clientID)
				|| this.ShareInfo.LocalClients.Contains(ClientInfo.AllClients.ID)
				|| this.ShareInfo.LocalUsers.Contains(userID)
				|| this.ShareInfo.LocalUsers.Contains(UserInfo.AllUsers.ID)
				)
				)
				);
		}

		/// <summary>
		/// Collects shares under the sharing node that have the same MonitorID, including this one
		/// if it is listed there. It returns null rather than an empty list, so callers must check
		/// for null.
		/// </summary>
		public ArrayList SharesList
		{
			get
			{
				ArrayList list = new ArrayList();

				foreach(ENode node in RootNode.Of(this).SharingNode.Children)
				{
					ShareNode sn = (ShareNode)node;
					if (sn != null && sn.ShareInfo.MonitorID == this.ShareInfo.MonitorID)
					{
						list.Add(sn);
					}
				}

				return (list.Count > 0 ? list : null);
			}
		}

		/// <summary>
		/// The information about the share that this node represents.
		/// </summary>
		public ShareInfo ShareInfo
		{
			get { return share; }
		}

		public string ShareID
		{
			get { return this.ShareInfo.ID; }
		}

		/// <summary>
		/// The monitor that owns this share.
		/// </summary>
		public Monitor Monitor
		{
			get { return mon; }
			// Changing the monitor runs Initialize again, which recomputes LocalPath and the
			// flags.
			set { mon = value; this.Initialize(); }
		}

		/// <summary>
		/// The subscription that this share currently has.
		/// </summary>
		public Subscription Subscription
		{
			get { return sub; }
			// Changing the subscription also runs Initialize again.
			set { sub = value; this.Initialize(); }
		}

		/// <summary>
		/// True if a subscription exists for this share.
		/// </summary>
		public bool Subscribed
		{
			get { return (sub != null); }
		}

		/// <summary>
		/// The file system node that this share node represents.
		/// </summary>
		public FolderNode Folder
		{
			get { return this.folderNode; }
		}

		public SortableSize Size
		{
			get { return (SortableSize)this["Size"]; }
			set { this["Size"] = value; }
		}

		public bool IsDeleted
		{
			get { return (bool)this["IsDeleted"]; }
			set 
			{ 
				this["IsDeleted"] = value;
				
				if (value)
				{
					// Sets or clears only the strikeout bit and keeps the other style bits.
					this.FontStyle |= FontStyle.Strikeout;
				}
				else
				{
					this.FontStyle &= ~FontStyle.Strikeout;
				}
			}
		}
		
		public ShareType ShareType
		{
			get { return (ShareType)this["ShareType"]; }
			set
			{
				this["ShareType"] = value;

				// Own shares get a "My" prefix, so ReadWrite shows as "MyReadWrite". FromMe reads
				// ShareInfo, so ShareInfo must be set before this property is assigned.
				if (this.FromMe)
				{
					this["ShareTypeText"] = "My" + value.ToString();
				}
				else
				{
					this["ShareTypeText"] = value.ToString();
				}
			}
		}

		public bool FromMe
		{
			get { return (this.ShareInfo.LocalCreatorID == this.renbelixNode.LocalUserID); }
		}

		public string SourceBackup
		{
			get { return this["SourceBackup"] as string; }
			set { this["SourceBackup"] = value; }
		}

		public string Subfolder
		{
			get { return this["Subfolder"] as string; }
			set { this["Subfolder"] = value; }
		}

		public SortableSource Source
		{
			get { return this["Source"] as SortableSource; }
			set { this["Source"] = value; }
		}

		public bool HasRemoteAccess
		{
			get { return (bool)this["HasRemoteAccess"]; }
			set { this["HasRemoteAccess"] = value; }
		}

		public string RemoteAccessText
		{
			get { return this["RemoteAccessText"] as string; }
			set { this["RemoteAccessText"] = value; }
		}

		public string LocalPath
		{
			get { return this["LocalPath"] as string; }
			set { this["LocalPath"] = value; }
		}

		public bool IsAttached
		{
			get { return (bool)this["IsAttached"]; }
			set { this["IsAttached"] = value; }
		}

		public bool IsRestoring
		{
			get { return (bool)this["IsRestoring"]; }
			set
			{
				this["IsRestoring"] = value;
			}
		}

		/// <summary>
		/// Copies the folder's Size and IsDeleted onto the share node so the share row shows them.
		/// All other folder properties are ignored.
		/// </summary>
		private void folderNode_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
		{
			switch (property)
			{
				case "Size":
					this.Size = this.Folder.Size;
					break;

				case "IsDeleted":
					this.IsDeleted = this.Folder.IsDeleted;
					break;
			}

		}

		/// <summary>
		/// Walks down from the share's root folder one path segment at a time, splitting on either
		/// slash. An existing child is reused, and a missing one is fetched from the server and
		/// added. If the server returns no info, the walk carries on from the last folder found. An
		/// empty relpath splits into one empty segment, which stops the loop and returns the root
		/// folder. Without a root folder it returns null.
		/// </summary>
		internal FolderNode GrowLimb(string relpath)
		{
			FolderNode node = this.Folder;

			if (node == null)
			{
				return null;
			}

			foreach (string folderName in relpath.Trim('/','\\').Split('/','\\'))
			{
				if (folderName == null || folderName.Length == 0)
				{
					break;
				}

				FolderNode childNode = node.FindChild(folderName) as FolderNode;

				if (childNode != null)
				{
					node = childNode;
				}
				else
				{
					// For node.Relpath "/a" and segment "b" this requests "a/b/": no leading slash
					// and one trailing slash.
					FolderInfo folderInfo = this.Session.GetFolderInfo(this.ShareID, (node.Relpath.Trim('/') + "/" + folderName).Trim('/') + "/");

					if (folderInfo != null)
					{
						node = node.AddOrUpdate(folderInfo);
					}
				}
			}

			return node;
		}

		/// <summary>
		/// Runs in three stages. Each stage turns a NullReferenceException into an
		/// ApplicationException whose message names the stage.
		/// </summary>
		private void Initialize()
		{
			string state = string.Empty;

			// set up the LocalPath
			try
			{
				if (this.Subscription != null)
				{
					this.LocalPath = this.Subscription.LocalPath;
				}
				else if (this.FromMe && this.Monitor.Attached)
				{
					if (0 < this.Monitor.Subscriptions.Length)
					{
						// Joins the monitor's first subscription path with the share's relpath
						// converted to backslashes. For example, "C:\Backup" and "docs/work" give
						// "C:\Backup\docs\work".
						this.LocalPath = 
							System.IO.Path.Combine(this.Monitor.Subscriptions[0].LocalPath, this.ShareInfo.Relpath.Replace("/", "\\"));
					}
					else
					{
						this.LocalPath = string.Empty;
					}
				}
				else
				{
					this.LocalPath = string.Empty;
				}
			}
			catch (NullReferenceException e)
			{
				if (this.Monitor == null)
				{
					throw new ApplicationException("Setting local path.  this.Monitor == null!", e);
				}
				else
				{
					throw new ApplicationException("Setting local path.", e);
				}
			}

			// set up the folder node
			try
			{
				state = "Create foldernode";

				// Builds the folder only while none exists. This also means the handler below is
				// attached once per folder.
				if (this.Monitor != null && this.Folder == null)
				{
					if (this.FromMe && this.Monitor.Attached && this.ShareType != ShareType.Restore)
					{
						state = "Creating folder node: if(true)";

						// For own, attached, non-Restore shares, the existing folder tree of the
						// explored share that covers LocalPath is reused.
						ShareNode aShare = RootNode.Of(this).ExploreNode.ShareForFilePath(this.LocalPath);

						if (aShare != null)
						{
							this.folderNode = aShare.GrowLimb(this.ShareInfo.Relpath);
						}
					}

					if (this.folderNode == null)
					{
						state = "Creating folder node: if(false)";

						// Falls back to a standalone folder named after the share and seeded with
						// the share's size and deleted state.
						this.folderNode = new FolderNode(this, this.DisplayName);
						this.Folder.Size = new SortableSize(this.ShareInfo.Size);
						this.Folder.IsDeleted = this.ShareInfo.IsDeleted;
					}

					this.Folder.PropertyChanged += new PropertyChangedHandler(this.folderNode_PropertyChanged);
					this.Folder.PulseEvents();
				}
				else if (this.Folder != null)
				{
					// When a folder already exists, a repeat Initialize only refreshes its local
					// path.
					this.Folder.UpdateLocalPath();
				}
			}
			catch(NullReferenceException e)
			{
				throw new ApplicationException(state, e);
			}

			// other stuff
			try
			{
				// Shares without a monitor get the localized remote label.
				this.SourceBackup = (this.mon == null) ? Resources.GetString("ShareNode.RemoteRenbelix") : mon.Info.Name;

				this.IsAttached = (this.Subscription != null);
				// True only for Restore shares whose monitor is itself restoring.
				this.IsRestoring = (this.ShareInfo.ShareType == ShareType.Restore && this.Monitor != null && this.Monitor.IsRestoring);
			}
			catch (NullReferenceException e)
			{
				throw new ApplicationException("Setting SourceBackup, IsAttached, IsRestoring", e);
			}
		}
	}
}
