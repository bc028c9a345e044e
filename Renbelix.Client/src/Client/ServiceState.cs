namespace Renbelix.Client
{
	/// <summary>
	/// The state of the Renbelix service as the client sees it; each name is also the key of its
	/// text ("ServiceState." + name).
	/// </summary>
	public enum ServiceState
	{
		Unknown,
		NoService,
		ServiceStarting,
		ServiceRunning
	}
}
