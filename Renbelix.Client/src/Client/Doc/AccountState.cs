namespace Renbelix.Client.Doc
{
	/// <summary>
	/// Where the registration of the web account's e-mail address stands; each name is also the
	/// key of its text ("RenbelixPanel.AccountState." + name).
	/// </summary>
	public enum AccountState
	{
		NoEmail,
		Sending,
		Sent,
		NotSent,
		Confirmed
	}
}
