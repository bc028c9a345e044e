using System;

namespace Renbelix.Protocol
{
	/// <summary>
	/// Marks what happened to the item in an info message; None means no change.
	/// </summary>
	public enum InfoAction
	{
		None = 0,
		Add = 1,
		Create = Add,
		New = Add,
		Modify = 2,
		Update = Modify,
		Edit = Modify,
		Store = Modify,
		Delete = 3,
		Remove = Delete,
	}

	/// <summary>
	/// Values travel on the wire as numbers; keep them stable.
	/// </summary>
	public enum ShareType
	{
		LocalBackup = 0,
		LocalShare = 1,
		RemoteShare = 2,
		MappedShare = 3,
		Temporary = 4,
		/// <summary>
		/// The share of a monitor itself, which its backup subscription uploads into.
		/// </summary>
		Internal = LocalBackup,
		/// <summary>
		/// A share of one folder inside a monitor, made to restore that folder elsewhere.
		/// </summary>
		Folder = Temporary,
		Restore = Temporary,
		// the client's names: a monitor's backup, a share made here, one offered from elsewhere,
		// one mapped in; the last three are kinds the appliance never sends
		Backup = LocalBackup, Monitor = LocalBackup, FilesBackup = LocalBackup, Base = LocalBackup,
		MonitorShare = LocalShare, Shared = LocalShare, All = LocalShare,
		ReadWrite = RemoteShare, DotNet = RemoteShare, stPuller = RemoteShare,
		Read = MappedShare, Bookmark = MappedShare,
		Chief = 5, DiskImageBackup = 6, Unknown = 7,
	}

	/// <summary>
	/// Subscription is zero, so it can never be tested as a set bit; compare for equality instead.
	/// Master and Backup are the owner's subscription, whose folder is watched and uploaded; Copy,
	/// Share and Restore only receive files; a Sync folder is filled first and then kept in step. A
	/// Watch subscription watches a folder that it may not yet see the share of; an Archive is
	/// kept but no longer backed up.
	/// </summary>
	[Flags]
	public enum SubscriptionType { Subscription = 0, DownloadOnly = 1, DownloadFirst = 2,
		Master = Subscription, Backup = Subscription, Copy = DownloadOnly, Restore = DownloadOnly,
		Sync = DownloadFirst, Watch = 4, Archive = 8,
		Initiater = Master, Share = Copy, Both = Sync, Synchronization = Sync};

	/// <summary>
	/// Suspended is zero, meaning no Active bit is set. Pending is a new subscription that waits
	/// for its first synchronization.
	/// </summary>
	[Flags]
	public enum SubscriptionState { Suspended = 0, Active = 1, Activated = Active, Pending = 2};

	public enum RestoreType
	{
		GenericFolder = 0,
		SystemSpecialFolder = 1,
		RecommendedBackup = 2, //This is a virtual folder created when a FTS is owned by more then 1 monitor
		PLACE_NEW = GenericFolder, PLACE_CSIDL = SystemSpecialFolder, PLACE_DEFAULT = RecommendedBackup,
	}
}
