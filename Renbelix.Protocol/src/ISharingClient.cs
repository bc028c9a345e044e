using System;
using System.Collections;

namespace Renbelix.Protocol
{
	public interface ISharingClient
	{
		/// <summary>
		/// Tells the client to get the latest changes
		/// </summary>
		void GetChanges(int nChanges);

		void FileSetAttrs( string monitorID, string relpath, Hashtable fileAttributes );
		
		/// <summary>
		/// Kept only for callers without a timestamp or confirmation cookie; new code calls the
		/// four-argument overload.
		/// </summary>
		[Obsolete]
		void FileDelete(string subscriptionId, string relpath);		
		/// <summary>
		/// The confirmation cookie is meant to be passed back through ConfirmFileOp once the delete
		/// is done.
		/// </summary>
		void FileDelete( string subscriptionId, string relpath, int timestamp, Hashtable confirmationCookie );


		/// <summary>
		/// Tells the client to get a file from the service and put it locally
		/// </summary>
		void FileGet( string subscriptionId, string relpath, string liaisonUrl );

		/// <summary>
		/// Batch forms of FileGet and FilePut; each list entry stands for one single-file call.
		/// </summary>
		void FilesGet( ArrayList list );
		

		/// <summary>
		/// Tells the client to put a file from the local disk to the service.
		/// </summary>
		void FilePut( string subscriptionId, string relpath, Hashtable fileAttributes, string liaisonUrl );

		void FilesPut( ArrayList list );

		/// <summary>
		/// Monitors become available when they are ready to be subscribed into.
		/// </summary>
		void MonitorAvailable( MonitorInfo monitorInfo );

		/// <summary>
		/// Monitors are deleted when they are removed from service
		/// </summary>
		void MonitorDeleted( string monitorID );

		/// <summary>
		/// A client user was created
		/// </summary>
		void ClientCreated( ClientInfo user );

		/// <summary>
		/// A local user was created 
		/// </summary>
		void LocalUserCreated( UserInfo user );

		/// <summary>
		/// A remote user was created 
		/// </summary>
		void RemoteUserCreated( UserInfo user );

		/// <summary>
		/// Sets the appliance information
		/// </summary>
		void SetApplianceInfo( ApplianceInfo info );

		void SetAlertInfo( AlertInfo info );

		void SetAlertList( ArrayList alerts );

		/// <summary>
		/// Tells the client that the files that it requested are now paged to the monitor.
		/// </summary>
		void SetCompletedFiles( string monitorID, ArrayList list );
		/// <summary>
		/// Overload without a monitor ID, for lists that may span monitors.
		/// </summary>
		void SetCompletedFiles( ArrayList list );

		/// <summary> Returns a list of files from a given folder. </summary>
		void FileList( string monitorID, string relpath, string token, ArrayList list );

		void SetShareInfo( ShareInfo info );

		void SetSubscriptionInfo( SubscriptionInfo info );
	}
}
