/*
 * Holds the identity, version, network and license values reported in an XML document, and writes
 * them back out as XML. Each attributed field names an element and an attribute. The lazily built
 * Fields map ties those names to the fields, and both LoadFromXmlString and GetXml walk it by
 * reflection, so a new field with an InfoField attribute is carried both ways. Loading sets fields
 * directly, while the public setters go through properties that raise IsChanged only when a value
 * differs. Serial and LicenseStatus drive equality, and ParseLicense checks a key against the
 * serial form that Serial produces.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Net;

using Renbelix.Util.Crypto;
using Renbelix.Core.XmlRpc;

namespace Renbelix.Core.Server
{
  [Serializable]
  public class SlurpeeInfo
  {
    /// <summary>
    /// Maps each element name to a table of attribute name to FieldInfo; it is shared by all
    /// instances and built once, on first use, by Fields.
    /// </summary>
    private static Hashtable _fields;
    [InfoField("unique-id")]
    internal string _uniqueId = null;
    [InfoField("serial")]
    internal string _serial = null;
    [InfoField("soft-version")]
    internal string _softVersion = null;
    [InfoField("current-version")]
    internal string _currentVersion = null;
    [InfoField("client-version")]
    internal string _clientVersion = null;
    [InfoField("protocol-version")]
    internal string _protocolVersion = null;
    [InfoField("hard-version")]
    internal string _hardVersion = null;
    [InfoField("human-name")]
    internal string _humanName = null;
    [InfoField("mac-address")]
    internal string _macAddress = null;
    [InfoField("ip-address")]
    internal string _ipAddress = null;
    [InfoField("netmask")]
    internal string _netmask = null;
    [InfoField("gateway")]
    internal string _gateway = null;
    [InfoField("addr-type")]
    internal string _addrType = null;
    [InfoField("dns-via-dhcp")]
    internal string _dnsViaDhcp = null;
    [InfoField("dns-serverlist")]
    internal string _dnsServerlist = null;
    [InfoField("dns-domainname")]
    internal string _dnsDomainName = null;
    [InfoField("license")]
    internal string _license = null;
    /// <summary>
    /// The three update fields share one element and differ only by attribute, so the map holds one
    /// inner table with three entries for it.
    /// </summary>
    [InfoField("update", Attribute="version")]
    internal string _updateVersion = null;
    [InfoField("update", Attribute="url")]
    internal string _updateUrl = null;
    [InfoField("update", Attribute="url-sig-hmac")]
    internal string _updateUrlSignHmac = null;
    /// <summary>
    /// The endpoint the info was discovered from. Only the constructor sets it, and AddressString
    /// falls back to it when no address type is known.
    /// </summary>
    private IPEndPoint _discoverEndPoint = null;
    private bool _isChanged = false;
    /// <summary>
    /// Holds the name of the root element of the loaded XML, as set by LoadFromXmlString.
    /// </summary>
    private string _messageType = string.Empty;
    private bool _isRemote = false;
    /// <summary>
    /// Loads first and then clears IsChanged, so values read from XML never count as changes.
    /// LoadFromXmlString sets fields by reflection and never passes through the property setters.
    /// </summary>
    internal SlurpeeInfo(string xml, IPEndPoint address, bool isRemote)
    {
        LoadFromXmlString(xml);
        _discoverEndPoint = address;
        _isChanged = false;
        _isRemote = isRemote;
    }
    /// <summary>
    /// Leaves the discovery endpoint null and marks the info as remote.
    /// </summary>
    internal SlurpeeInfo(string xml) : this(xml, null, true)
    {
    }

    /// <summary>
    /// The copy is made by a round trip through GetXml that leaves null fields out, so they stay
    /// null. MessageType is not carried over, and IsChanged starts false on the copy.
    /// </summary>
    public SlurpeeInfo Clone()
    {
        return new SlurpeeInfo(GetXml(true), DiscoverEndPoint, _isRemote);
    }

    /// <summary>
    /// Two infos are equal when serial and license status match. Other values, such as the address,
    /// are ignored here; SameAs compares those.
    /// </summary>
    override public bool Equals(object obj)
    {
        if (obj == null || !(obj is SlurpeeInfo))
            return false;
        SlurpeeInfo i = (SlurpeeInfo)obj;
        return ((i.Serial.Equals(Serial)) && (i.LicenseStatus == LicenseStatus));
    }
    /// <summary>
    /// Hashes only Serial, which stays consistent with Equals because equal infos share a serial.
    /// </summary>
    override public int GetHashCode()
    {
      return Serial.GetHashCode();
    }

    override public string ToString()
    {
      return GetXml();
    }
    /// <summary>
    /// Writes every mapped attribute, null fields included.
    /// </summary>
    public string GetXml()
    {
      return GetXml(false);
    }

    /// <summary>
    /// With skipNulls a null field is left out, so LoadFromXmlString reads it back as null
    /// instead of as an empty string.
    /// </summary>
    private string GetXml(bool skipNulls)
    {
      StringWriter sw = new StringWriter(new System.Text.StringBuilder());
      XmlTextWriter wr = new XmlTextWriter(sw);
      wr.WriteStartDocument();
      // The root element has a fixed name and a respType attribute. Neither maps to a field, so
      // LoadFromXmlString ignores them when reading back.
      wr.WriteStartElement("ispiri-response");
      wr.WriteAttributeString("respType", "direct");

      // Hashtable key order is not defined, so the order of elements and attributes in the output
      // can vary.
      foreach (string element in Fields.Keys)
      {
        wr.WriteStartElement(element);
        Hashtable element_data = Fields[element] as Hashtable;
        if (element_data != null)
        {
          foreach (string attribute in element_data.Keys)
          {
            FieldInfo fi = element_data[attribute] as FieldInfo;
            if (fi != null && (!skipNulls || fi.GetValue(this) != null))
              wr.WriteAttributeString(attribute, fi.GetValue(this) as string);
          }
        }
        wr.WriteEndElement();
      }
      wr.WriteEndElement();
      wr.WriteEndDocument();
      wr.Flush();
      wr.Close();

      return sw.ToString();
    }
    /// <summary>
    /// Compares the values a user sees rather than identity alone. DNS, domain and netmask are
    /// compared only when both sides use a static address, and Gateway is never compared.
    /// </summary>
    public bool SameAs(SlurpeeInfo info)
    {
      return (
        Serial.Equals(info.Serial) &&
        IPAddress.Equals(info.IPAddress) &&
        this.LicenseStatus.Equals(info.LicenseStatus) &&
        HumanName.Equals(info.HumanName) &&
        SoftwareVersion.Equals(info.SoftwareVersion) && 
        HardwareVersion.Equals(info.HardwareVersion) &&
        ((UpgradeUrl == null && info.UpgradeUrl == null) || 
          (UpgradeUrl != null && info.UpgradeUrl != null && UpgradeUrl.Equals(info.UpgradeUrl))) &&
        IsStaticIP == info.IsStaticIP &&
        (!IsStaticIP ||
           (DnsDomainName.Equals(info.DnsDomainName) && DnsViaDhcp == info.DnsViaDhcp &&
           NetMask.Equals(info.NetMask) && DnsServerList.Equals(info.DnsServerList)))
        );
    }

    /// <summary>
    /// A key is valid only when it passes its check byte and encodes the same serial this info
    /// reports.
    /// </summary>
    public bool IsValidLicense(string key)
    {
      string serial= null;
      byte[] privateKey;
      return (ParseLicense(key, out serial, out privateKey) && Serial.Equals(serial));
    }
    /// <summary>
    /// A key is "M" followed by 24 base-36 digits. The number's bytes are right-aligned into 15
    /// bytes: bytes 0 to 7 become privateKey, byte 8 is the check byte, and bytes 9 to 14 are the
    /// six-byte MAC that forms the serial.
    /// </summary>
    internal static bool ParseLicense(string key, out string serial, out byte[] privateKey)
    {
      privateKey = new Byte[8];
      serial = string.Empty;

      // Any other length or first letter fails before parsing, leaving serial empty and privateKey
      // freshly allocated.
      if (key == null || key.Length != 25 || !key.StartsWith("M")) return false;

      BigInteger b = new BigInteger(key.Substring(1), 36);

      byte[] longBuf = b.getBytes();
      byte[] buf = new byte[15];
      // Copies from the low end. A 13-byte number lands in buf[2..14] with buf[0..1] left zero,
      // and a number longer than 15 bytes loses its high bytes.
      for (int i = 14, j = longBuf.Length - 1; i >= 0 && j >= 0; i--, j--)
        buf[i] = longBuf[j];

      byte[] mac = new Byte[6];
      byte check = 0;

      Array.Copy(buf, 0, privateKey, 0, privateKey.Length);
      check = buf[privateKey.Length];
      Array.Copy(buf, privateKey.Length + 1, mac, 0, mac.Length);
      // Builds the serial in the same "S" plus uppercase hex form that Serial uses for a MAC, so
      // IsValidLicense can compare the two directly.
      serial = ("S" + BitConverter.ToString(mac).Replace("-", "").ToUpper());
      // When the first three MAC bytes are zero, those six hex digits are replaced by a fixed
      // prefix, and only the last three bytes are kept.
      if (serial.StartsWith("S000000")) serial = "S004063" + BitConverter.ToString(mac, 3).Replace("-", "").ToUpper();
      return (check == CalcCheck(mac, privateKey));
    }

    /// <summary>
    /// XORs a fixed seed with every MAC byte and every key byte. For example, seed 0x45 with bytes
    /// that XOR together to 0x0F gives 0x4A. Because XOR ignores order, swapping bytes gives the
    /// same check.
    /// </summary>
    private static byte CalcCheck(byte[] mac, byte[] privateKey)
    {
      byte check = (byte)69;
      for (int i = 0; i < mac.Length; i++)
        check ^= mac[i];
      for (int i = 0; i < privateKey.Length; i++)
        check ^= privateKey[i];
      return check;
    }
    public string UpgradeVersion { get { return _updateVersion; } }
    public string UpgradeUrl { get { return _updateUrl; } }
    public string UpgradeUrlHash { get { return _updateUrlSignHmac; } }
    /// <summary>
    /// Missing version fields read as fixed defaults rather than null.
    /// </summary>
    public string ProtocolVersion { get { return _protocolVersion != null ? _protocolVersion : "1.0"; } }
    public string ClientVersion { get { return _clientVersion != null ? _clientVersion : "1.0.0.36"; } }
    public string CurrentVersion { get { return _currentVersion != null ? _currentVersion : "1028.005x"; } }
    /// <summary>
    /// Prefers unique-id, then "S" plus the MAC, then serial, and uppercases the result. With no
    /// unique-id and MAC "ab12cd34ef56" the serial is "SAB12CD34EF56". It is null only when all
    /// three are missing.
    /// </summary>
    public string Serial 
    {
      get 
      {
        return _uniqueId != null ? _uniqueId.ToUpper() : 
          _macAddress != null ? "S" + _macAddress.ToUpper() : 
          _serial != null ? _serial.ToUpper() : 
          null; 
      }
    }
    /// <summary>
    /// Not copied by Clone and not written by GetXml.
    /// </summary>
    public string MessageType
    {
      get { return _messageType; }
      set { _messageType = value; }
    }
    public bool IsRemote { get { return _isRemote; } }
    public string MAC { get { return _macAddress; } }
    public string UniqueID { get { return _uniqueId; } }
    public string SoftwareVersion { get { return _softVersion; } }
    public string HardwareVersion { get { return _hardVersion; } }
    public bool IsStaticIP
    {
      // Only the exact text "Static IP" counts as static, so a missing type reads as DHCP. Setting
      // false writes "DHCP Client".
      get { return "Static IP".Equals(_addrType); }
      set
      {
        if (value != IsStaticIP)
        {
          this._isChanged = true;
          _addrType = value ? "Static IP" : "DHCP Client";
        }
      }
    }
    public string IPAddress
    {
      get { return _ipAddress; }
      set
      {
        // Like the other network setters, this marks IsChanged only when the new value differs, so
        // assigning the current value leaves the info unchanged.
        if (value != IPAddress)
        {
          this._isChanged = true;
          _ipAddress = value;
        }
      }
    }
    public string NetMask
    {
      get { return _netmask; }
      set
      {
        if (value != NetMask)
        {
          this._isChanged = true;
          _netmask = value;
        }
      }
    }
    public string Gateway
    {
      get { return _gateway; }
      set
      {
        if (value != Gateway)
        {
          this._isChanged = true;
          _gateway = value;
        }
      }
    }
    public bool DnsViaDhcp
    {
      // Anything other than the exact text "false", a missing value included, reads as true.
      get { return !"false".Equals(_dnsViaDhcp); }
      set
      {
        if (value != DnsViaDhcp)
        {
          this._isChanged = true;
          this._dnsViaDhcp = value ? "true" : "false";
        }
      }
    }
    public string DnsServerList
    {
      get { return _dnsServerlist; }
      set
      {
        if (value != DnsServerList)
        {
          this._isChanged = true;
          // A new server list switches DNS off DHCP through the DnsViaDhcp setter, which also
          // marks the change.
          DnsViaDhcp = false;
          _dnsServerlist = value;
        }
      }
    }
    public string DnsDomainName
    {
      get { return _dnsDomainName; }
      set
      {
        if (value != DnsDomainName)
        {
          this._isChanged = true;
          _dnsDomainName = value;
        }
      }
    }
    public string AddressString
    {
      get 
      {
        string addressString = this._addrType;
        if (addressString == null)
          addressString = System.Net.IPAddress.None.Equals(DiscoverEndPoint.Address) ? "NONE" : DiscoverEndPoint.Address.ToString();
        else if (addressString.StartsWith("DHCP"))
          addressString = string.Format("{0} [DHCP]", this.IPAddress);
        else
          addressString = this.IPAddress;
        return addressString;
      }
    }

    public string HumanName
    {
      // A stored name of "Slurpee" reads as empty.
      get { return "Slurpee".Equals(_humanName) ? string.Empty : _humanName; }
      set
      {
        // An empty string is ignored, while null clears the name.
        if (value == null || value.Length > 0)
          if (value != HumanName)
          {
            this._isChanged = true;
            _humanName = value;
          }
      }
    }

    public LicenseStatus LicenseStatus
    {
      get
      {
        LicenseStatus licenseStatus = LicenseStatus.None;
        try
        {
          // Only values starting with "$" carry a status. The rest is matched to an enum name
          // ignoring case, so "$none" gives LicenseStatus.None; a key or null also gives None.
          if (_license != null && _license.StartsWith("$"))
            licenseStatus = (LicenseStatus)Enum.Parse(typeof(LicenseStatus), _license.Substring(1), true);
        }
        catch (ArgumentException ae)
        {
          // Formatting this calls ToString, which only writes XML and never reads LicenseStatus,
          // so reporting does not recurse.
          string msg = string.Format("Unknown license status <{0}> for {1}", _license, this);
          // An unknown status is reported, and the getter still returns None.
          Engine.GetEngine().UnexpectedException(new System.ApplicationException(msg, ae));
        }
        return licenseStatus;
      }
    }
    public string LicenseKey
    {
      // A "$" value is a status rather than a key, so it reads as null.
      get { return _license != null && _license.StartsWith("$") ? null : _license; }
      set
      {
        // Unlike the other setters, this marks a change even when the key is the same.
        this._isChanged = true;
        this._license = value;
      }
    }
    public IPEndPoint DiscoverEndPoint
    {
      get { return _discoverEndPoint; }
    }
    public bool IsChanged
    {
      get { return _isChanged; }
      set { _isChanged = value; }
    }

    private static Hashtable Fields
    {
      get
      {
        // The whole lookup runs under a lock on the type. Concurrent first uses therefore build
        // the map only once, and no read sees it half built.
        lock (typeof(SlurpeeInfo))
        {
          if (_fields == null)
          {
            _fields = new Hashtable();
            // Reads the non-public instance fields, which include the internal attributed ones;
            // fields without InfoField are skipped.
            FieldInfo[] fields = typeof(SlurpeeInfo).GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (FieldInfo fi in fields)
            {
              foreach (object attri in fi.GetCustomAttributes(true))
              {
                InfoFieldAttribute attrib = attri as InfoFieldAttribute;
                if (attrib != null)
                {
                  Hashtable element_data = _fields[attrib.Key] as Hashtable;
                  if (element_data == null)
                    _fields[attrib.Key] = (element_data = new Hashtable());
                  // A second field with the same element and attribute pair replaces the earlier
                  // one.
                  element_data[attrib.Attribute] = fi;
                }
              }
            }
          }
          return _fields;
        }
      }
    }

    private void LoadFromXmlString(string xml)
    {
      try
      {
        XmlTextReader xtr = new XmlTextReader(new StringReader(xml));
        // A null resolver stops the reader from fetching external entities or DTDs.
        xtr.XmlResolver = null;
        
        // Records the root element's name as the message type; the walk below then starts at that
        // root.
        if (xtr.MoveToContent() == XmlNodeType.Element)
          _messageType = xtr.Name;
        while (!xtr.EOF)
        {
          // Each element with attributes whose name is mapped sets all of its fields. GetAttribute
          // returns null for an absent attribute, so a missing attribute clears its field, and a
          // repeated element overwrites the earlier values.
          if (xtr.HasAttributes)
          {
            Hashtable element_data = Fields[xtr.Name] as Hashtable;
            if (element_data != null)
            {
              foreach (string key in element_data.Keys)
              {
                FieldInfo fi = element_data[key] as FieldInfo;
                if (fi != null)
                  fi.SetValue(this, xtr.GetAttribute(key));
              }
            }
          }
          xtr.Read();
        }
        xtr.Close();
      }
      catch (Exception e)
      {
        // Any parse error is reported and swallowed, leaving the fields read so far in place.
        Engine.GetEngine().UnexpectedException(e);
      }
    }
  }
}
