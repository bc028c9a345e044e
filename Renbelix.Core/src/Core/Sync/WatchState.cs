namespace Renbelix.Core.Sync
{
	/// <summary>
	/// Whether a Watch is watching its folder: None when it is not (never started, or stopped),
	/// Missing while its folder or drive is gone.
	/// </summary>
	public enum WatchState
	{
		None,
		Started,
		Missing,
	}
}
