// Stand-in for the appliance, a device on the network: it answers the discovery and configure
// requests of Renbelix.Core.Server.Discovery over UDP on 127.0.0.1 with its info, in the XML that
// SlurpeeInfo reads, and takes a new name or network settings from a configure request. It
// reports no license ("$None") whatever it is sent, and makes or checks no key.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace Renbelix.Stubs
{
	public class Appliance
	{
		/// <summary>
		/// The elements of its info, in the order it sends them.
		/// </summary>
		static readonly string[] Elements = { "unique-id", "ip-address", "human-name", "soft-version", "hard-version",
			"addr-type", "netmask", "gateway", "dns-via-dhcp", "dns-serverlist", "dns-domainname", "license" };

		/// <summary>
		/// The elements a configure request may change; its address stays 127.0.0.1, so nothing is
		/// ever sent off this machine.
		/// </summary>
		static readonly string[] Settings = { "human-name", "addr-type", "netmask", "gateway",
			"dns-via-dhcp", "dns-serverlist", "dns-domainname" };

		readonly UdpClient socket;
		readonly TextWriter log;
		readonly Hashtable info = new Hashtable();

		/// <summary>
		/// Listens on 127.0.0.1 at this port (0 takes any free one). The serial is "S" and the MAC
		/// address in hex.
		/// </summary>
		public Appliance(string serial, string name, int port, TextWriter log)
		{
			socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			this.log = log;
			info["unique-id"] = serial.ToUpperInvariant();
			info["ip-address"] = IPAddress.Loopback.ToString();
			info["human-name"] = name;
			info["soft-version"] = "1.0";
			info["hard-version"] = "1.0";
			info["addr-type"] = "DHCP Client";
			info["netmask"] = "255.0.0.0";
			info["gateway"] = "";
			info["dns-via-dhcp"] = "true";
			info["dns-serverlist"] = "";
			info["dns-domainname"] = "";
			info["license"] = "$None";
		}

		public int Port
		{
			get { return ((IPEndPoint)socket.Client.LocalEndPoint).Port; }
		}

		/// <summary>
		/// Answers requests until Close.
		/// </summary>
		public void Run()
		{
			while (true)
			{
				IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
				byte[] request;
				try
				{
					request = socket.Receive(ref sender);
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(Encoding.UTF8.GetString(request), sender);
				}
				catch (Exception ex)
				{
					log.WriteLine("ignored from {0}: {1}", sender, ex.Message);
				}
			}
		}

		public void Close()
		{
			socket.Close();
		}

		void Answer(string xml, IPEndPoint sender)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xml);
			XmlElement request = doc.DocumentElement;
			if (request.Name == "discover")
			{
				log.WriteLine("discover from {0}", sender);
			}
			else if (request.Name == "configure")
			{
				// Only the appliance the request names takes it
				XmlElement id = request["unique-id"];
				if (id == null || !id.GetAttribute("val").Equals((string)info["unique-id"], StringComparison.OrdinalIgnoreCase))
					return;
				foreach (string setting in Settings)
				{
					XmlElement element = request[setting];
					if (element != null && element.GetAttribute("val").Length > 0)
						info[setting] = element.GetAttribute("val");
				}
				log.WriteLine("configure from {0}: name {1}, {2} {3}", sender, info["human-name"], info["addr-type"], info["ip-address"]);
			}
			else
			{
				return;
			}

			XmlDocument reply = new XmlDocument();
			XmlElement root = reply.CreateElement("ispiri-response");
			root.SetAttribute("respType", "direct");
			reply.AppendChild(root);
			foreach (string name in Elements)
			{
				XmlElement element = reply.CreateElement(name);
				element.SetAttribute("val", (string)info[name]);
				root.AppendChild(element);
			}
			byte[] data = Encoding.UTF8.GetBytes(reply.OuterXml);
			socket.Send(data, data.Length, sender);
		}

		/// <summary>
		/// Appliance.exe serial name port
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: Appliance.exe <serial, S and the MAC in hex> <name> <UDP port>");
				return 2;
			}
			Appliance appliance = new Appliance(args[0], args[1], int.Parse(args[2]), Console.Out);
			Console.WriteLine("Appliance {0} \"{1}\" answering on 127.0.0.1:{2}", args[0], args[1], appliance.Port);
			appliance.Run();
			return 0;
		}
	}
}
