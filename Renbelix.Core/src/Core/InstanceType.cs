namespace Renbelix.Core
{
	/// <summary>
	/// What kind of program an Instance locks for.
	/// </summary>
	public enum InstanceType
	{
		/// <summary>
		/// A program per signed-in user (the client): it takes the user lock, then the app lock.
		/// Its engine keeps its files in the user's application data and its settings in HKCU.
		/// </summary>
		User,
		AppPrimary = User,

		/// <summary>
		/// A program for the whole machine (the service): it takes the app lock only. Its engine
		/// keeps its files in the common application data and its settings in HKLM.
		/// </summary>
		System,
		Machine = System,
		Service = System
	}
}
