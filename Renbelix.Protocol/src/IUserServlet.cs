using System.Collections;

namespace Renbelix.Protocol
{
	public interface IUserServlet
	{
		#region SetUserInfo

		/// <summary>
		/// Changes attributes in user information
		/// </summary>
		void SetUserInfo( UserInfo userInfo );

		/// <summary>
		/// Returns an int status rather than throwing, so callers must check the value.
		/// </summary>
		int SetRestorePassword(string oldPassword, string newPassword);

		/// <summary>
		/// Returns false rather than throwing when the restore password does not apply.
		/// </summary>
		bool ApplyRestorePassword( string userID, string restorePassword);
		ShareInfo CreateMonitor( MonitorInfo monitorInfo );

		void DeleteMonitor( string monitorID );

		void SetMonitorInfo( string shareID, MonitorInfo monitorInfo );

		#endregion
		#region Shares

		ArrayList ListShares();

		/// <summary>
		/// Posts share info under an ID given separately from the info object.
		/// </summary>
		void PostShare( string shareID, ShareInfo shareInfo );

		/// <summary>
		/// One overload takes the share ID from the caller and the other leaves it to the
		/// appliance.
		/// </summary>
		ShareInfo CreateShare( string shareID, ShareInfo info );

		ShareInfo CreateShare( ShareInfo info );

		void DeleteShare( string shareID );

		void RequestFileList( string shareID, string folderID);

		FolderInfo GetFolderInfo(string shareID, string relpath);


		/// <summary> Returns all deleted items for the specified folder. Specify null relpath for entire share versions. </summary>
		ArrayList GetFileVersions( string shareID, string versionID );

		/// <summary> Completely removes deleted items marked as deleted from the ftp. </summary>
		void PurgeDeleted( string shareID, ArrayList folderList );

		/// <summary> Deletes the items in the itemList.</summary>
		void PurgeVersions( string shareID, ArrayList itemList );

		/// <summary> Reverts a file's version, keeping its relative path. </summary>
		void RevertFile(string shareID, string relpath, string versionID);
		#endregion
		#region Subscriptions

		SubscriptionInfo Subscribe( SubscriptionInfo subscriptionInfo );

		void Undelete( string shareID, string relPath );
		#endregion

		/// <summary>
		/// The transaction string groups the files fetched by one request.
		/// </summary>
		void GetFiles( string shareId, string localPath, string relpath, string transaction );
		void PutFiles ( string shareID, string folderPath, ArrayList fileList );

		void UserCreateRemote( UserInfo user);

		/// <summary>
		/// Mapping returns the new share info; UnmapRemoteShare undoes it by the same share ID.
		/// </summary>
		ShareInfo MapRemoteShare( string shareID );

		void UnmapRemoteShare( string shareID );
	}
}
