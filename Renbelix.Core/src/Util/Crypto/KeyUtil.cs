using System;
using System.Security.Cryptography;
using System.Text;
using Renbelix.Core;

namespace Renbelix.Util.Crypto
{
	/// <summary>
	/// Encapsulates all RSA actions
	/// </summary>
	public class KeyUtil
	{
		private KeyUtil(){}

		private static RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);

		#region Create KeyPair (RSA Method)
		/// <summary>
		/// Method used for clients (to authenticate)
		/// </summary>
		/// <returns>This is a KeyPair</returns>
		public static KeyPair GetRSAKeyPair()
		{
			RSACryptoServiceProvider keyRsa = new RSACryptoServiceProvider();
			byte[] pub = Encoding.UTF8.GetBytes(keyRsa.ToXmlString(false));
			byte[] priv = Encoding.UTF8.GetBytes(keyRsa.ToXmlString(true));

			return new KeyPair(priv , pub);
		}
		#endregion

		#region CreateSignature
		/// <summary>
		/// Create a Signature based on DATA using the RSA algorithm.
		/// </summary>
		/// <param name="data">The Resource</param>
		/// <param name="privateKey">the private xml string stored in serialized KeyPair</param>
		/// <returns>Hash of Data encrypted using key</returns>
		public static byte[] CreateSignature(byte[] data, byte[] privateKey)
		{
			lock (rsa) {
				try 
				{
                    //privateKey is an Byte Array because it's comes of serialized KeyPair object
					string xmlKey = Encoding.UTF8.GetString(privateKey); 
					rsa.FromXmlString(xmlKey);
					RSAPKCS1SignatureFormatter RSAFormatter = new RSAPKCS1SignatureFormatter(rsa);
					//here is where we set the algorithm for encryting/decrypting
					//this must be synced on server-side and client-side
					RSAFormatter.SetHashAlgorithm("SHA1");
					return RSAFormatter.CreateSignature(data);
					
				} 
				catch (Exception e) 
				{
					Engine.GetEngine().UnexpectedException(e);
					return Encoding.UTF8.GetBytes(String.Empty);
				}
			}
		}
		#endregion
		
		#region VerifySignature
		public static bool VerifySignature( byte[] encryptedData, byte[] data, byte[] privateKey)
		{
			lock(rsa)
			{
				try
				{
					string xmlKey = Encoding.UTF8.GetString(privateKey);
					rsa.FromXmlString(xmlKey);
					RSAPKCS1SignatureDeformatter RSADeformatter = new RSAPKCS1SignatureDeformatter(rsa);
					RSADeformatter.SetHashAlgorithm("SHA1");
					return RSADeformatter.VerifySignature(data, encryptedData);
				}catch (Exception e)
				{
					Engine.GetEngine().UnexpectedException(e);
					return false;
				}
			}
		}
		#endregion
	}
}
