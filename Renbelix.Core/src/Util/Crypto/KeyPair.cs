/*
 * Holds two byte arrays given at construction and exposes them by reference through getters; the
 * Serializable attribute lets it be serialized.
 */
using System;

namespace Renbelix.Util.Crypto
{
	[Serializable]
	public class KeyPair
	{
		private byte[] first;
		private byte[] second;

		#region constructors

		public KeyPair(byte[] first, byte[] second)
		{
			this.first = first;
			this.second = second;
		}
		#endregion constructors

		public byte[] First
		{
			get {return this.first;}
		}

		public byte[] Second
		{
			get {return this.second;}
		}
	}
}
