using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Renbelix.Core.Eventing;

namespace Renbelix.Core.Server
{
    /// <summary>
    /// Finds the appliances on the network and hands them their new settings. Requests go by UDP
    /// to the address and port in the config (Discovery.Address, Discovery.Port): a discovery
    /// request is &lt;discover/&gt;, a configure request is &lt;configure&gt; holding
    /// the elements of SlurpeeInfo.GetXml. An appliance answers either one, to the port the request
    /// came from, with its info as SlurpeeInfo reads it; the configure request is answered only by
    /// the appliance whose unique-id it carries.
    /// </summary>
    public class Discovery : Entity
    {
        /// <summary>
        /// A scan sends the discovery request this many times, RoundTime milliseconds apart.
        /// </summary>
        private const int ScanRounds = 4;
        private const int RoundTime = 500;

        public event RemoteEventHandler ScanProgress;
        public event RemoteEventHandler NewRenbelix;
        public event RemoteEventHandler UpdatedRenbelix;

        private UdpClient socket = null;
        private Thread receiveThread = null;
        private ArrayList appliances = new ArrayList();
        private Hashtable answered = new Hashtable();
        private int progress = 100;
        private bool scanning = false;

        public Discovery(Engine engine) : base(engine)
        {
            Export();
        }

        public override void Start()
        {
            socket = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            socket.EnableBroadcast = true;
            base.Start();
            receiveThread = new Thread(new ThreadStart(Receive));
            receiveThread.Name = "Discovery Receive";
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }

        public override void Stop()
        {
            base.Stop();
            socket.Close();
            receiveThread.Join(1000);
        }

        /// <summary>
        /// Starts a scan unless one is running. Progress goes from 0 to 100 as it runs; at the end
        /// each appliance that did not answer is told so.
        /// </summary>
        public void DiscoverSlurpees()
        {
            lock (this)
            {
                if (scanning)
                    return;
                scanning = true;
                progress = 0;
            }
            Thread scan = new Thread(new ThreadStart(Scan));
            scan.Name = "Discovery Scan";
            scan.IsBackground = true;
            scan.Start();
        }

        /// <summary>
        /// Sends one discovery request.
        /// </summary>
        public void BroadcastDiscovery()
        {
            Send("<discover/>");
        }

        public void ConfigureSlurpee(SlurpeeInfo info)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(info.GetXml());
            XmlElement request = doc.CreateElement("configure");
            while (doc.DocumentElement.HasChildNodes)
                request.AppendChild(doc.DocumentElement.FirstChild);
            Send(request.OuterXml);
        }

        /// <summary>
        /// The appliance with this info's serial; one not yet heard from is added to the list as it
        /// is, undetected.
        /// </summary>
        public DiscoveredRenbelix FindRenbelix(SlurpeeInfo info)
        {
            bool isNew;
            lock (appliances)
                return FindOrAdd(info, out isNew);
        }

        public int DiscoveryProgress
        {
            get { return progress; }
        }

        /// <summary>
        /// Every appliance known, answering or not.
        /// </summary>
        public DiscoveredRenbelix[] DiscoveredMirras
        {
            get
            {
                lock (appliances)
                {
                    return (DiscoveredRenbelix[])appliances.ToArray(typeof(DiscoveredRenbelix));
                }
            }
        }

        /// <summary>
        /// The UDP port the appliances listen on.
        /// </summary>
        public int MulticastPort
        {
            get { return Config.Get("Discovery.Port", 9870); }
        }

        private string Address
        {
            get { return Config.Get("Discovery.Address", "127.0.0.1"); }
        }

        private void Scan()
        {
            try
            {
                lock (appliances)
                    answered.Clear();
                for (int round = 1; round <= ScanRounds; round++)
                {
                    BroadcastDiscovery();
                    Thread.Sleep(RoundTime);
                    progress = round * 100 / (ScanRounds + 1);
                    OnScanProgress();
                }
                lock (appliances)
                {
                    foreach (DiscoveredRenbelix found in appliances)
                        if (!answered.ContainsKey(found.Serial))
                            found.NoReply();
                }
            }
            catch (Exception ex)
            {
                Engine.UnexpectedException(ex);
            }
            finally
            {
                lock (this)
                {
                    scanning = false;
                    progress = 100;
                }
                OnScanProgress();
            }
        }

        private void Receive()
        {
            while (true)
            {
                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                byte[] reply;
                try
                {
                    reply = socket.Receive(ref sender);
                }
                catch (Exception ex)
                {
                    // Stop closes the socket, which ends the wait here
                    if (!Running)
                        return;
                    Engine.SuspiciousException(ex);
                    continue;
                }
                try
                {
                    Received(new SlurpeeInfo(Encoding.UTF8.GetString(reply), sender, false));
                }
                catch (Exception ex)
                {
                    Engine.UnexpectedException(ex);
                }
            }
        }

        /// <summary>
        /// A reply with no serial is not an appliance's, and is dropped.
        /// </summary>
        private void Received(SlurpeeInfo info)
        {
            Tracer.FormatIf(Tracer.DISCOVERY, "Discovery: {0} from {1}: {2}", info.MessageType, info.DiscoverEndPoint, info.Serial);
            if (info.Serial == null)
                return;
            DiscoveredRenbelix found;
            bool isNew;
            bool changed = false;
            lock (appliances)
            {
                answered[info.Serial] = true;
                found = FindOrAdd(info, out isNew);
                if (!isNew)
                    changed = found.UpdateInfo(info);
            }
            if (isNew && NewRenbelix != null)
                NewRenbelix(new RemoteEventArgs(this, "NewRenbelix", found));
            if (changed && UpdatedRenbelix != null)
                UpdatedRenbelix(new RemoteEventArgs(this, "UpdatedRenbelix", found));
        }

        /// <summary>
        /// The appliance with this info's serial, added as it is when none is known; the caller
        /// holds the list's lock.
        /// </summary>
        private DiscoveredRenbelix FindOrAdd(SlurpeeInfo info, out bool isNew)
        {
            isNew = false;
            foreach (DiscoveredRenbelix found in appliances)
                if (found.Serial == info.Serial)
                    return found;
            isNew = true;
            DiscoveredRenbelix added = new DiscoveredRenbelix(info);
            appliances.Add(added);
            return added;
        }

        private void Send(string xml)
        {
            IPEndPoint target = new IPEndPoint(IPAddress.Parse(Address), MulticastPort);
            Tracer.FormatIf(Tracer.DISCOVERY_BROADCAST, "Discovery: to {0}: {1}", target, xml);
            byte[] data = Encoding.UTF8.GetBytes(xml);
            socket.Send(data, data.Length, target);
        }

        private void OnScanProgress()
        {
            if (ScanProgress != null)
                ScanProgress(new RemoteEventArgs(this, "ScanProgress", progress));
        }
    }
}
