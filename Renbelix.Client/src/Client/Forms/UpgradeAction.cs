namespace Renbelix.Client.Forms
{
	/// <summary>
	/// The choice made in the upgrade notice; None when it was closed without one.
	/// </summary>
	public enum UpgradeAction
	{
		None,
		UpgradeNow,
		RemindLater
	}
}
