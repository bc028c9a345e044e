/*
 * Bit flags for share rights: file rights in the low byte, grant rights in bits 8 and 9, monitor
 * and ownership rights from bit 16, plus aliases naming existing bits.
 */
using System;

namespace Renbelix.Protocol
{
	[Flags]
	public enum SharePermission
	{
		AddFile = 0x01,
		RemoveFile = 0x02,
		EditFile = 0x04,
		ReadFile = 0x08,
		ViewFile = 0x10,
		DownloadFullImage = 0x20,
		List = 0x40,
		RemoteAccess = 0x80,
		AssignPerm = 0x100,
		RevokePerm = 0x200,
		DeleteMonitor = 0x00010000,
		EditMonitor = 0x00020000,
		SubscribeShare = 0x00040000,
		PurgeMonitor = 0x00080000,
		AssignRemote = 0x00100000,
		AssignRenbelix = 0x00200000,
		Owner = 0x00400000,
		CreatorAdmin = 0x00800000,
		EveryoneWrite = 0x01000000,

		// masks
		AllFile = 0xFF,
		Read = ReadFile,
		/// <summary>
		/// Write is 0x01 | 0x02 | 0x04 = 0x07, so (p &amp; Write) == Write needs all three bits.
		/// </summary>
		Write = AddFile | RemoveFile | EditFile,

		// the client's names for the rights its tasks need
		DownloadFiles = ReadFile, Access = ReadFile, COPY = ReadFile, ReadBackup = ReadFile, Restore = ReadFile,
		Append = AddFile, Insert = AddFile,
		ListFiles = List,
		Edit = EditMonitor,
		Delete = DeleteMonitor,
		Purge = PurgeMonitor, PURGEDELETED = PurgeMonitor,
		SubscribeChanges = SubscribeShare, Subscribable = SubscribeShare,
		SHARE = AssignPerm, ChangeShares = AssignPerm, CreateBase = AssignPerm,

		None = 0x00,
		/// <summary>
		/// All is 0x7fffffff, setting every bit but the sign bit, so it covers each flag above.
		/// </summary>
		All = 0x7fffffff,
	}
}
