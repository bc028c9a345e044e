namespace Renbelix.Protocol
{
	/// <summary>
	/// Both calls run a key exchange; the returned SessionInfo holds the appliance's reply to the
	/// data sent in.
	/// </summary>
	public interface ISessionFactory
	{
		/// <summary>
		/// creates a user session and returns key exchange response
		/// </summary>
		SessionInfo CreateUserSession( string userID, string keyExchangeData );

		/// <summary>
		/// creates a client session and returns key exchange response
		/// </summary>
		SessionInfo CreateClientSession( string clientID, string keyExchangeData );
	}
}
