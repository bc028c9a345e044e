using System;
using System.Runtime.Serialization;

namespace Renbelix.Core.XmlRpc
{
    [ Serializable ]
    public class XmlRpcException : ApplicationException 
    {
        /// <summary>Error code to indicate that there was no fault.</summary>
        public const int ZeroFaultCode = 0;

        /// <summary>Error code to indicate a password was problem.</summary>
        public const int FailBadPassword = 8;

        /// <summary>The fault code returned by the server or to be returned
        /// by the client.</summary>
        public int faultCode = ZeroFaultCode;

        /// <summary>The fault string returned by the server or to be returned
        /// by the client.</summary>
        public string faultString;
        
        /// <summary>The raw xml that caused the exception.</summary>
        public string xml;
        
        /// <summary>
        /// The base message carries both the code and the text, for example "Code=-1, String=Not
        /// Handled".
        /// </summary>
        public XmlRpcException(int faultCode, string faultString, string xml)
            : base("Code=" + faultCode + ", String=" + faultString)
        {
            this.faultCode = faultCode;
            this.faultString = faultString;
            this.xml = xml;
        }
        
        /// <summary>
        /// This pairs with GetObjectData; the three field names must stay the same on both sides or
        /// deserialization fails.
        /// </summary>
        public XmlRpcException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { 
            faultCode = (int)info.GetValue("faultCode", typeof(int));
            faultString = (string)info.GetValue("faultString", typeof(string));
            xml = (string)info.GetValue("xml", typeof(string));
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        { 
            base.GetObjectData (info, context);
            
            info.AddValue("faultCode", faultCode);
            info.AddValue("faultString", faultString);
            info.AddValue("xml", xml);
        }
    }
}
