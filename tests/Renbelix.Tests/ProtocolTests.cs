/*
 * Checks the XML-RPC layer and ClientInfo's conversion to and from a Hashtable. It covers a struct
 * reply read into ClientInfo and written back, a member whose type does not fit its property, and
 * doubles read and written with a point under a culture that uses a comma.
 */
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Xml;
using Renbelix.Core.XmlRpc;
using Renbelix.Protocol;
using Xunit;

namespace Renbelix.Tests
{
	public class ProtocolTests
	{
		[Fact]
		public void ClientInfoReadFromXmlRpcStructAndWrittenBack()
		{
			XmlDocument doc = new XmlDocument();
			// Each struct member becomes a Hashtable entry under its name; "remote" and "action"
			// carry typed values (boolean and int), and the rest are plain strings.
			doc.LoadXml("<methodResponse><params><param><value><struct>"
				+ "<member><name>id</name><value>c-1</value></member>"
				+ "<member><name>name</name><value>desk</value></member>"
				+ "<member><name>protocolVersion</name><value>2.1</value></member>"
				+ "<member><name>remote</name><value><boolean>1</boolean></value></member>"
				+ "<member><name>action</name><value><int>2</int></value></member>"
				+ "</struct></value></param></params></methodResponse>");

			ClientInfo info = new ClientInfo((Hashtable)new XmlRpcResponse(doc).ReturnValue);

			Assert.Equal("c-1", info.ID);
			Assert.Equal("desk", info.Name);
			Assert.Equal("2.1", info.ProtocolVersion);
			Assert.True(info.Remote);
			// The int 2 arrives as an int and is cast to InfoAction.
			Assert.Equal((InfoAction)2, info.Action);

			// An implicit conversion writes the properties back under the same keys the struct
			// used.
			Hashtable back = info;
			Assert.Equal("c-1", back["id"]);
			Assert.Equal("desk", back["name"]);
			Assert.Equal(true, back["remote"]);
			Assert.Equal(2, back["action"]);
			// publicKey was never set, so it is left out of the table rather than stored as null.
			Assert.False(back.ContainsKey("publicKey"));
		}

		[Fact]
		public void AValueThatDoesNotFitItsPropertyLeavesTheOtherPropertiesRead()
		{
			Hashtable table = new Hashtable();
			table["id"] = "c-1";
			// An int where a string is expected: Name stays null, and the properties after it are
			// still read.
			table["name"] = 5;
			table["protocolVersion"] = "2.1";
			table["remote"] = true;

			ClientInfo info = new ClientInfo(table);

			Assert.Null(info.Name);
			Assert.Equal("2.1", info.ProtocolVersion);
			Assert.True(info.Remote);
		}

		[Fact]
		public void ADoubleInAReplyIsReadWithAPointOnAMachineThatWritesACommaAndWrittenWithAPoint()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// de-DE writes 1.5 as "1,5", so a culture-dependent parse or format would break both
			// checks.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<methodResponse><params><param><value><double>1.5</double></value></param></params></methodResponse>");
				Assert.Equal(1.5, new XmlRpcResponse(doc).ReturnValue);
				XmlRpcRequest call = new XmlRpcRequest("client.setMetadata");
				call.AddParam(1.5);
				Assert.Contains("<double>1.5</double>", call.ToString());
			}
			finally
			{
				// The culture is restored in finally so later tests on this thread are not run as
				// de-DE.
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
