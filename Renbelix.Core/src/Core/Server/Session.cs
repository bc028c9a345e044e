using System;
using System.Security.Cryptography;
using System.Text;
using Renbelix.Core.XmlRpc;
using Renbelix.Protocol;
using Renbelix.Util.Crypto;

namespace Renbelix.Core.Server
{
    /// <summary>
    /// A conversation with the appliance for this computer (PCSession) or for one user
    /// (UserSession). Its requests go through the Slurpee under the session's ID, signed at first
    /// with the public half of the session's key pair, which the appliance holds, and from the
    /// time a key is agreed with that key.
    /// </summary>
    public abstract class Session : MarshalByRefObject
    {
        protected IValidator validator = null;
        private Slurpee slurpee = null;
        private InfoObject sessionInfo = null;
        private byte[] key = null;

        protected Session()
        {
        }

        protected Session(Slurpee slurpee, InfoObject sessionInfo, KeyPair asymmetricKey)
        {
            this.slurpee = slurpee;
            this.sessionInfo = sessionInfo;
            validator = new KeyPairValidator(asymmetricKey.Second);
        }

        /// <summary>
        /// No lease: the client keeps using a session it was handed for as long as it runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public abstract string ID { get; }

        public abstract string Name { get; }

        public XmlRpcResponse PostRequest(XmlRpcRequest request, bool traceFlag)
        {
            return PostRequest(request, true, true, traceFlag);
        }

        public abstract XmlRpcResponse PostRequest(XmlRpcRequest request, bool connectRequired, bool disconnectOnError, bool traceFlag);

        /// <summary>
        /// The pair in clear: each value Base64 of its UTF-8, joined by a colon.
        /// </summary>
        protected string EncodePair(string first, string second)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(first)) + ":" +
                Convert.ToBase64String(Encoding.UTF8.GetBytes(second));
        }

        /// <summary>
        /// The encoded pair encrypted with AES under the SHA-256 of the session key: Base64 of the
        /// random IV followed by the cipher text.
        /// </summary>
        protected string EncryptPair(string first, string second)
        {
            byte[] plain = Encoding.UTF8.GetBytes(EncodePair(first, second));
            using (SHA256 sha = SHA256.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(key);
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] message = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(message, 0);
                    cipher.CopyTo(message, aes.IV.Length);
                    return Convert.ToBase64String(message);
                }
            }
        }

        public Slurpee Slurpee
        {
            get { return slurpee; }
            set { slurpee = value; }
        }

        public InfoObject SessionInfo
        {
            get { return sessionInfo; }
        }

        /// <summary>
        /// The key agreed by Diffie-Hellman; requests are signed with it from now on.
        /// </summary>
        public byte[] Key
        {
            set
            {
                key = value;
                validator = new HMACValidator(value);
            }
        }

        public IValidator Validator
        {
            get { return validator; }
        }
    }
}
