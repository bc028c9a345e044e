/*
 * Represents an XML-RPC method response, which is either a return value or a fault code and
 * string. It is built from values and serialised by the Xml property, or parsed from a received
 * document. A parsed fault is only stored; it is raised as an exception when CheckForError is
 * called.
 */
using System;
using System.Collections;
using System.Xml;

namespace Renbelix.Core.XmlRpc
{
	public class XmlRpcResponse : XmlRpcObject
	{
		private bool  isFault     = false;
		private object returnValue = null;

		private int    faultCode   = 0;
		private string faultString = "not found";

		internal XmlRpcResponse( object returnValue )
		{
			// A null return value becomes integer 0, so a value is always available to serialise.
			this.returnValue = ( null == returnValue ) ? 0 : returnValue;
		}
		
		internal XmlRpcResponse( int faultCode, string faultString )
		{
			this.isFault     = true;
			this.faultCode   = faultCode;
			this.faultString = faultString;
		}

		public XmlRpcResponse( XmlDocument reply )
		{
			// The absolute path finds a node only when the root element is methodResponse; any
			// other root raises XmlException.
			XmlNode methodResponse = reply.DocumentElement.SelectSingleNode( "/methodResponse" );

			if ( null == methodResponse )
				throw new XmlException( "Invalid response", null );

			// Test for a fault.
			if ( methodResponse.FirstChild.Name == "fault" )
			{
				ParseError( reply );
				return;
			}			

			ParseSuccess( reply );
		}

		public object ReturnValue
		{
			get { return this.returnValue; }
		}

		public int FaultCode
		{
			get { return this.faultCode; }
		}

		public string FaultString
		{
			get { return this.faultString; } 
		}

		private void ParseSuccess( XmlDocument reply )
		{
			XmlNode valueNode = reply.DocumentElement.SelectSingleNode( "/methodResponse/params/param/value");
			
			// A value parameter with no <Type> defaults to string.
			if ( !valueNode.HasChildNodes )
			{
				this.returnValue = valueNode.InnerText;
				return;
			}

			// The first child is the type element, such as int or struct, which NodeToObject turns
			// into an object.
			this.returnValue = NodeToObject( valueNode.FirstChild );
		}

		private void ParseError( XmlDocument reply )
		{
			this.isFault = true;
			XmlElement member;

			// "//member" searches the whole document. Members with other names are ignored, and if
			// no faultString member exists the string keeps its default of "not found".
			XmlNodeList members = reply.DocumentElement.SelectNodes( "//member" );
			foreach( XmlElement member2 in members )
			{
				member = member2;
				
				string elementName = member.SelectSingleNode( "name" ).InnerText;

				if ( elementName == "faultCode" )
				{
					// The fault code must sit in a value/int element and parse as an integer.
					this.faultCode = int.Parse( member.SelectSingleNode( "value/int" ).InnerText );
					continue;
				}

				if ( elementName == "faultString" )
				{
					this.faultString = member.SelectSingleNode( "value" ).InnerText;
					continue;
				}
			}
		}

		public void CheckForError()
		{
			// Does nothing for a success response; a fault throws and carries this response's
			// text.
			if ( this.isFault )
				throw new XmlRpcException( faultCode, faultString, ToString() );
		}

		public override XmlDocument Xml
		{
			get
			{
				// A new document is built on every access, so later changes to the response never
				// affect documents already returned.
				XmlDocument x = new XmlDocument();

				XmlNode methodResponse = x.AppendChild( x.CreateElement( "methodResponse" ) );
				
				if ( !this.isFault )
				{
					XmlNode valueNode = methodResponse.AppendChild( x.CreateElement( "params" ) ).AppendChild( x.CreateElement( "param")).AppendChild( x.CreateElement("value") );
					XmlNode paramNode = ObjectToNode( x, this.ReturnValue );

					if ( null != paramNode )
						valueNode.AppendChild( paramNode );
				}
				else
				{
					XmlNode valueNode = methodResponse.AppendChild( x.CreateElement( "fault" ) ).AppendChild( x.CreateElement( "value" ) );

					// The fault is encoded as a two-member struct named faultCode and faultString,
					// which is the same layout ParseError reads back.
					Hashtable faultHash = new Hashtable( 2 );
					faultHash["faultCode"]   = this.FaultCode;
					faultHash["faultString"] = this.FaultString;

					valueNode.AppendChild( ObjectToNode( x, faultHash ) );
				}

				return x;
			}
		}
	}
}
