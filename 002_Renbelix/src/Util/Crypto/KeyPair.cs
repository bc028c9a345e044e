using System;

namespace Renbelix.Util.Crypto
{
	[Serializable]
	public class KeyPair
	{
		private object first;
		private object second;

		#region constructors

		public KeyPair(object first, object second)
		{
			this.first = first;
			this.second = second;
		}
		#endregion constructors

		public object First
		{
			get {return this.first;}
		}

		public object Second
		{
			get {return this.second;}
		}
	}
}
