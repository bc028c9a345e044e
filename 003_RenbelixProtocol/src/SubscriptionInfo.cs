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
		Modify = 2,
		Update = Modify,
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
	}

	/// <summary>
	/// Subscription is zero, so it can never be tested as a set bit; compare for equality instead.
	/// </summary>
	[Flags]
	public enum SubscriptionType { Subscription = 0, DownloadOnly = 1, DownloadFirst = 2};

	/// <summary>
	/// Suspended is zero, meaning no Active bit is set.
	/// </summary>
	[Flags]
	public enum SubscriptionState { Suspended = 0, Active = 1};

	public enum RestoreType
	{
		GenericFolder = 0,
		SystemSpecialFolder = 1,
		RecommendedBackup = 2, //This is a virtual folder created when a FTS is owned by more then 1 monitor
	}
}
