namespace Renbelix.Core
{
	/// <summary>
	/// What an Instance found when it took its locks.
	/// </summary>
	public enum InstanceState
	{
		/// <summary>
		/// It holds the app lock: the first copy, which runs its engine.
		/// </summary>
		AppPrimary,
		Idle = AppPrimary,
		DidNotExist = AppPrimary,

		/// <summary>
		/// It holds the user lock, but a copy of another user holds the app lock.
		/// </summary>
		UserPrimary,
		ExistsAppPrimary = UserPrimary,

		/// <summary>
		/// A copy of the same user holds the user lock.
		/// </summary>
		Secondary,
		ExistsAppSecondary = Secondary
	}
}
