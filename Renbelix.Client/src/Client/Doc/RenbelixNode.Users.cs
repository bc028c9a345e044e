using Renbelix.Core;
using Renbelix.Protocol;

namespace Renbelix.Client.Doc
{
	public partial class RenbelixNode
	{
		/// <summary>
		/// Asks the appliance, in the background, to have Central create the web account of this
		/// user under email; the account's ID comes back with the NewMapping event.
		/// </summary>
		private void CreateRemoteUser(string email)
		{
			UserInfo info = new UserInfo(this.LocalUserInfo);
			info.Email = email;
			Invoker.Invoke(new UserCreateDelegate(this.Session.UserCreateRemote), info);
		}
	}
}
