/*
 * Produces a Base64 HMAC-SHA1 of a message body under the key given at construction.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Renbelix.Util.Crypto
{
	public class HMACValidator : IValidator
	{
		private byte[] key;

		public HMACValidator(byte[] key)
		{
			this.key = key;
		}

        public byte[] Key
		{
			get { return key; }
		}

		public string ComputeHash(byte[] body)
		{
			using(HMACSHA1 hmac = new HMACSHA1(Key))
			{
				CryptoStream cs = new CryptoStream(Stream.Null,hmac,CryptoStreamMode.Write);
				cs.Write(body, 0, body.Length);
				// Closing the stream finishes the transform, which must happen before hmac.Hash
				// can be read.
				cs.Close();
				return Convert.ToBase64String(hmac.Hash);
			}
		}
	}
}
