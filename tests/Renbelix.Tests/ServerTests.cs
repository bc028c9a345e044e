using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using Renbelix.Core.Server;
using Renbelix.Core.XmlRpc;
using Renbelix.Protocol;
using Renbelix.Stubs;
using Renbelix.Util.Crypto;
using Xunit;

namespace Renbelix.Tests
{
	/// <summary>
	/// The service's side of the appliance: finding it (the stand-in, on 127.0.0.1), configuring
	/// it, the license check, and the XML-RPC it speaks.
	/// </summary>
	[Collection("Engine")]
	public class ServerTests : IDisposable
	{
		/// <summary>
		/// The appliance reports this serial; the discovery test expects it back, and the license
		/// test reads the config key "Slurpee.S0011223344AA".
		/// </summary>
		const string Serial = "S0011223344AA";

		/// <summary>
		/// Null when a test makes no engine, as in the key-exchange test, and Dispose then skips
		/// the shutdown.
		/// </summary>
		Engine engine;
		Appliance appliance;
		/// <summary>
		/// Given to the Appliance, whose thread writes to it while the test reads it, hence the
		/// synchronized wrapper; the license test searches it for "configure".
		/// </summary>
		TextWriter heard = TextWriter.Synchronized(new StringWriter());

		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own data folder.
		/// </summary>
		public ServerTests()
		{
			string data = Path.Combine(Path.GetTempPath(), SecondProcess.App + "." + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
		}

		public void Dispose()
		{
			if (engine != null)
			{
				// The engine is shut down before it is destroyed.
				engine.Shutdown("test over");
				Engine.DestroyEngine();
			}
			if (appliance != null)
				appliance.Close();
		}

		/// <summary>
		/// The service's appliance entities, looking on 127.0.0.1 where the stand-in answers; returns
		/// once ConnectionManager has found and selected it and waits for a license key.
		/// </summary>
		ConnectionManager StartService()
		{
			appliance = new Appliance(Serial, "Den", 0, heard);
			// As a background thread, the appliance loop does not keep the test process alive.
			new Thread(appliance.Run) { IsBackground = true }.Start();
			engine = new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[] {
				typeof(EventServer), typeof(Slurpee), typeof(Discovery), typeof(ConnectionManager) });
			engine.Config.Set("Discovery.Address", "127.0.0.1");
			// Discovery is told the appliance's Port, the port it actually listens on.
			engine.Config.Set("Discovery.Port", appliance.Port);
			engine.AutoStart = true;
			engine.Startup();
			ConnectionManager manager = (ConnectionManager)engine.GetLocalEntity("ConnectionManager");
			// Polls at most 150 times, 100 ms apart, about 15 seconds; on timeout it returns
			// anyway, and the test's own asserts then fail.
			for (int i = 0; i < 150 && manager.State != ConnectState.NeedLicense; i++)
				Thread.Sleep(100);
			return manager;
		}

		[Fact]
		public void DiscoveryListsTheApplianceAndItIsSelected()
		{
			ConnectionManager manager = StartService();

			// Assert.Single fails unless exactly one appliance was discovered.
			DiscoveredRenbelix found = Assert.Single(((Discovery)engine.GetLocalEntity("Discovery")).DiscoveredMirras);
			Assert.Equal(Serial, found.Serial);
			Assert.Equal("Den", found.Info.HumanName);
			Assert.Equal("127.0.0.1 [DHCP]", found.Info.AddressString);
			Assert.Equal(LicenseStatus.None, found.Info.LicenseStatus);
			// the stand-in sends no protocol version: the selection's copy keeps the default
			Assert.Equal("1.0", manager.Selected.Info.ProtocolVersion);
			Assert.Equal(RenbelixState.Detected, found.State);
			// Discovery's entry and the selection are the same object.
			Assert.Same(found, manager.Selected);
			Assert.Equal(ConnectState.NeedLicense, manager.State);
		}

		[Fact]
		public void ConfigureSlurpeeRenamesTheAppliance()
		{
			ConnectionManager manager = StartService();
			Discovery discovery = (Discovery)engine.GetLocalEntity("Discovery");
			ManualResetEvent updated = new ManualResetEvent(false);
			// The handler is hooked up before ConfigureSlurpee, so an update raised at once is
			// still caught.
			discovery.UpdatedRenbelix += delegate(RemoteEventArgs args) { updated.Set(); };

			SlurpeeInfo info = manager.Selected.Info;
			info.HumanName = "Attic";
			discovery.ConfigureSlurpee(info);

			// WaitOne returns false after 5 seconds with no update, and the assert then fails.
			Assert.True(updated.WaitOne(5000, false));
			Assert.Equal("Attic", manager.Selected.Info.HumanName);
		}

		[Fact]
		public void MadeUpLicenseKeyIsRefusedAndNothingIsSent()
		{
			ConnectionManager manager = StartService();

			Assert.Throws<ArgumentException>(() => manager.ApplyLicenseKey("M0123456789ABCDEFGHIJKLMN"));

			// The pause gives the appliance thread time to record anything sent, so the absence
			// checks below mean something.
			Thread.Sleep(500);
			Assert.DoesNotContain("configure", heard.ToString());
			Assert.Equal(string.Empty, engine.Config.GetReg("Slurpee." + Serial, string.Empty));
			Assert.Equal(ConnectState.NeedLicense, manager.State);
		}

		[Fact]
		public void StoppingTheApplianceEntityStopsItsClientSession()
		{
			engine = new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[] { typeof(Slurpee) });
			Slurpee slurpee = (Slurpee)engine.GetLocalEntity("Slurpee");
			// The session CreateClient leaves once the appliance has taken the key exchange
			PCSession session = PCSession.CreateSession(slurpee, new ClientInfo(), KeyUtil.GetRSAKeyPair());
			// The private client field is set directly, so Stop finds a session to end.
			typeof(Slurpee).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(slurpee, session);

			slurpee.Stop();

			Assert.Null(session.Slurpee);
		}

		[Fact]
		public void BothSidesOfTheKeyExchangeAgreeOnTheKey()
		{
			DiffieHellman ours = new DiffieHellman(), theirs = new DiffieHellman();
			string ourHalf = ours.ComputeX();
			// Each side is given the other's half from ComputeX before computing the key.
			ours.KeyExchangeData = theirs.ComputeX();
			theirs.KeyExchangeData = ourHalf;

			Assert.Equal(ours.ComputeKey(), theirs.ComputeKey());

			// A third party that saw our half does not come to the same key
			DiffieHellman other = new DiffieHellman();
			// The third party has its own secret; combining that with our half gives a different
			// key.
			other.ComputeX();
			other.KeyExchangeData = ourHalf;
			Assert.NotEqual(ours.ComputeKey(), other.ComputeKey());
		}

		/// <summary>
		/// A signed call whose argument the server sends back as its reply, then a call the server
		/// answers with a fault.
		/// </summary>
		[Fact]
		public void XmlRpcCallAndReplyRoundTripAndAFaultIsThrown()
		{
			// An engine with no entities, kept in the field so Dispose shuts it down.
			engine = new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[0]);
			string url;
			HttpListener server = SecondProcess.Listen(out url);
			// Both the server and the call use these key bytes, so the signatures match only for a
			// signed call.
			byte[] key = Encoding.UTF8.GetBytes("12345678901234567890");
			new Thread(delegate() { Serve(server, key); }) { IsBackground = true }.Start();

			// The struct holds a string, a bool, an int, a DateTime and an array, so each kind of
			// value is encoded and then decoded.
			Hashtable sent = new Hashtable();
			sent["name"] = "desk";
			sent["remote"] = true;
			sent["guid"] = 7;
			sent["lastSynch"] = new DateTime(2024, 1, 2, 3, 4, 5);
			sent["shares"] = new ArrayList(new object[] { "a", 2 });
			XmlRpcRequest call = new XmlRpcRequest("client.setClientInfo");
			call.AddParam(sent);
			// "client-1" matches the ID that Serve puts before the hash when it builds the
			// expected header.
			call.ID = "client-1";
			call.Validator = new HMACValidator(key);
			Hashtable back = (Hashtable)call.Post(url + "Appliance").ReturnValue;

			Assert.Equal(sent.Count, back.Count);
			foreach (string name in new string[] { "name", "remote", "guid", "lastSynch" })
				Assert.Equal(sent[name], back[name]);
			// xUnit compares the two lists element by element.
			Assert.Equal((ArrayList)sent["shares"], (ArrayList)back["shares"]);

			// This call has no Validator, so its Authorization header cannot match, and Serve
			// replies with its fault.
			XmlRpcException fault = Assert.Throws<XmlRpcException>(() => new XmlRpcRequest("client.getWork").Post(url + "Appliance"));
			Assert.Equal(10, fault.faultCode);
			Assert.Equal("key expired", fault.faultString);
			// Closing the listener makes GetContext throw, which ends the Serve loop.
			server.Close();
		}

		/// <summary>
		/// Sends back the argument of a call signed with this key, and a fault for anything else.
		/// </summary>
		static void Serve(HttpListener server, byte[] key)
		{
			// Ends when the test closes the listener
			try
			{
				while (true)
				{
					// Blocks until the next request arrives.
					HttpListenerContext context = server.GetContext();
					MemoryStream body = new MemoryStream();
					// The body is read once into memory, so the exact bytes received are both
					// parsed and hashed.
					context.Request.InputStream.CopyTo(body);
					XmlRpcRequest call = new XmlRpcRequest(Encoding.UTF8.GetString(body.ToArray()), null);
					// The expected header is "Basic " plus base64 of "client-1:" followed by the
					// HMAC of the raw body, so any change to the body breaks the match.
					string signature = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(
						"client-1:" + new HMACValidator(key).ComputeHash(body.ToArray())));
					string reply;
					if (signature == context.Request.Headers["Authorization"])
					{
						// A request is built only for its XML encoding of the parameter: the inner
						// XML of its first value node becomes the reply's return value.
						XmlRpcRequest echo = new XmlRpcRequest("echo");
						echo.AddParam(call.Parameters[0]);
						reply = "<methodResponse><params><param><value>" + echo.Xml.SelectSingleNode("//value").InnerXml
							+ "</value></param></params></methodResponse>";
					}
					else
					{
						// Fault code 10 and the string "key expired" are what the test asserts on
						// the thrown exception.
						reply = "<methodResponse><fault><value><struct>"
							+ "<member><name>faultCode</name><value><int>10</int></value></member>"
							+ "<member><name>faultString</name><value>key expired</value></member>"
							+ "</struct></value></fault></methodResponse>";
					}
					byte[] data = Encoding.UTF8.GetBytes(reply);
					context.Response.ContentType = "text/xml";
					context.Response.OutputStream.Write(data, 0, data.Length);
					// Closing the response sends it; the loop then waits for the next call.
					context.Response.Close();
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
