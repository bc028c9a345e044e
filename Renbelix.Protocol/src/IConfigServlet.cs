/*
 * Declares configuration calls that return a session string, list clients, users and protocol
 * versions, read user, client or appliance info, and create a client.
 */
using System.Collections;

namespace Renbelix.Protocol
{
	public interface IConfigServlet
	{
		string GetSession();

		ArrayList ListClients();

		ArrayList ListLocalUsers();

		ArrayList ListRemoteUsers();

		UserInfo GetUserInfo( string userID );

		ClientInfo GetClientInfo( string clientID );

		ArrayList ListProtocolVersions();

		void ClientCreate( ClientInfo clientInfo );

		ApplianceInfo GetApplianceInfo();
	}
}
