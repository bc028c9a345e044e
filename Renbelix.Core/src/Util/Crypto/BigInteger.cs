using System;
using System.Globalization;

namespace Renbelix.Util.Crypto
{
	/// <summary>
	/// A whole number of any size, as the key exchange and the license key use it. The arithmetic
	/// is System.Numerics'.
	/// </summary>
	public class BigInteger
	{
		private System.Numerics.BigInteger value;

		private BigInteger(System.Numerics.BigInteger value)
		{
			this.value = value;
		}

		/// <summary>
		/// The bytes are the number's digits in base 256, most significant first, and never a sign.
		/// </summary>
		public BigInteger(byte[] bytes)
		{
			// System.Numerics reads least significant first, and a high last byte as a sign
			byte[] reversed = new byte[bytes.Length + 1];
			for (int i = 0; i < bytes.Length; i++)
				reversed[i] = bytes[bytes.Length - 1 - i];
			value = new System.Numerics.BigInteger(reversed);
		}

		public BigInteger(long value)
		{
			this.value = value;
		}

		/// <summary>
		/// Digits past 9 are letters, either case. Throws ArgumentException for any other character.
		/// </summary>
		public BigInteger(string digits, int radix)
		{
			foreach (char c in digits)
			{
				int digit = Char.IsDigit(c) ? c - '0' : Char.IsLetter(c) ? Char.ToUpperInvariant(c) - 'A' + 10 : radix;
				if (digit >= radix)
					throw new ArgumentException(String.Format("'{0}' is not a digit in base {1}", c, radix), "digits");
				value = value * radix + digit;
			}
		}

		public BigInteger modPow(BigInteger exponent, BigInteger modulus)
		{
			return new BigInteger(System.Numerics.BigInteger.ModPow(value, exponent.value, modulus.value));
		}

		/// <summary>
		/// The digits in base 256, most significant first, with no leading zero byte.
		/// </summary>
		public byte[] getBytes()
		{
			byte[] bytes = value.ToByteArray();
			int length = bytes.Length;
			if (length > 1 && bytes[length - 1] == 0)
				length--;
			byte[] result = new byte[length];
			for (int i = 0; i < length; i++)
				result[i] = bytes[length - 1 - i];
			return result;
		}

		public override string ToString()
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
