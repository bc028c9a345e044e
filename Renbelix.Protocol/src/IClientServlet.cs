/*
 * Declares the calls a client makes on the service: taking and returning work, reporting its own
 * info, activity and health, listing monitors and subscriptions, reporting changes, and reading or
 * writing metadata.
 */
using System.Collections;

namespace Renbelix.Protocol
{
	public interface IClientServlet
	{
		ClientWorkInfo GetWork();
		void PutWork(ClientWorkInfo clientWorkInfo);
			
		/////////////////////////////////////////////////////
		// offline client interface

		void SetClientInfo( ClientInfo clientInfo );

		void SetClientActivity(ClientActivityInfo clientActivityInfo);

		ArrayList ListMonitors();

		ArrayList ListClientSubscriptions(string clientID);

		ArrayList ListMonitorSubscriptions( string monitorID );

		MonitorInfo GetMonitorInfo( string monitorID );

		ShareInfo GetShareInfo(string shareID);

		/// <summary>
		/// Changes are reported per subscription ID as an untyped ArrayList.
		/// </summary>
		void ReportChanges( string subscriptionID, ArrayList changeList );

		MetadataInfo GetMetadata(MetadataInfo target);

		void SetMetadata(MetadataInfo metadataInfo);

		/// <summary>
		/// Takes a Hashtable cookie, the same type that ISharingClient.FileDelete receives as its
		/// confirmation cookie.
		/// </summary>
		void ConfirmFileOp( Hashtable confirmationCookie );
		
		void RequestSynchronization();

		void SubmitHealthReport( ClientHealthInfo clientHealthInfo );

		void UserCreateLocal( UserInfo userInfo );

		void Unsubscribe( string subscriptionID );

		void SetSubscriptionInfo( SubscriptionInfo info );
	}
}
