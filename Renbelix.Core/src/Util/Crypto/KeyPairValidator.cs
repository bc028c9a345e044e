/*
 * Returns a Base64 MD5 digest of a body with the construction key appended; as a
 * MarshalByRefObject it can be used across application domains through a proxy.
 */
using System;
using System.Security.Cryptography;

namespace Renbelix.Util.Crypto
{
	public class KeyPairValidator : MarshalByRefObject, IValidator
	{
		private byte[] key;

		public KeyPairValidator(byte[] key)
		{
			this.key = key;
		}

		public byte[] Key
		{
			get { return key; }
		}

		public string ComputeHash(byte[] body)
		{
			using(System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider())
			{
				//Create a byte buffer to avaid invoke md5 method twice.
				byte[] buf = new byte[body.Length + key.Length];
				Array.Copy(body, buf, body.Length);
				// The key is copied in after the body: a 3-byte body and a 2-byte key fill indices
				// 0–2 and 3–4.
				Array.Copy(key, 0, buf, body.Length, key.Length);
				return Convert.ToBase64String(md5.ComputeHash(buf));
			}
		}
		
	}
}
