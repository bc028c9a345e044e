namespace Renbelix.Core.Eventing
{
	/// <summary>
	/// Handler of an event that listeners in other processes subscribe to through EventClient.
	/// </summary>
	public delegate void RemoteEventHandler(RemoteEventArgs args);
}
