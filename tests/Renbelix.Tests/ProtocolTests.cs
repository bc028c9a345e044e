using System.Collections;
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
			Assert.Equal((InfoAction)2, info.Action);

			Hashtable back = info;
			Assert.Equal("c-1", back["id"]);
			Assert.Equal("desk", back["name"]);
			Assert.Equal(true, back["remote"]);
			Assert.Equal(2, back["action"]);
			Assert.False(back.ContainsKey("publicKey"));
		}
	}
}
