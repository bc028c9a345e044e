namespace Renbelix.Core.Sharing
{
	/// <summary>
	/// The two kinds of FileMover work that keep it Transferring.
	/// </summary>
	public enum ActionType
	{
		Dispatching,
		Running,
	}
}
