using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using Renbelix.Core;

namespace Renbelix.Util {
	/// <summary>
	/// FirewallUtil uses native language interop to interface with the
	/// INetFwMgr COM object that exposes the API that manages the Windows
	/// XP Internet Connection Firewall (ICF). FirewallUtil also reads the
	/// registry to determine if the user is using ZoneAlarm.
	/// </summary>
	public class FirewallUtil {
	
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="Load")]
		private static extern bool Load();

		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="UnLoad")]
		private static extern void UnLoad();

		/// <summary> 
		/// Check firewall is enabled for this connection
		/// </summary>
		/// <param name="pszFriendlyName"> The connection name in ANSI or Unicode depending on what DLL you ue</param>
		/// <returns>true - firewall enabled#false - firewall not enabled or an error occured</returns>	
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="IsFirewallEnabled")]
		private static extern bool IsFirewallEnabled(string name);

		/// <summary>
		/// Enable or disable firewall for this connection
		/// </summary>
		/// <param name="lpsConnectionName">lpsConnectionName - The connection name in ANSI or Unicode depending on what DLL you use</param>
		/// <param name="bEnabled">true if you want to enable. false if you begin to disable</param>
		/// <returns>true - no error#false - error occured</returns>
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="SetFirewallEnable")]
		private static extern bool SetFirewallEnable(string name, bool enabled);
		/// <summary>
		/// This function helps you to determine 
		///     1) whether a connection connects dynamically to the Internet when you call the WinInet APIs. This connection 
		///        may or may not be the default connection
		///     2) and whether the connection is connected already. 
		/// If you are writing an app that inherits the Internet connection settings of IE, it is likely that you are connecting
		/// using WinInet. This function tells you if the user use the current application to connect to the Internet OR someone else.
		/// 
		/// If this function returns true, you can be certain that the firewall will be enabled when you connect the Internet. 
		/// You can only block inbound ports not outbound ports! This function now uses WinInet API and will not be 100% accurate because
		/// an app may not use WinInet for Internet connection.
		/// 
		/// Port blocking settings will only be active when the Connected property is true for a connection.
		/// Firewall enabled/disabled status can be set at anytime, no matter whether the Connected property is true or not.
		/// </summary>
		/// <param name="strConnName">The connection name in ANSI or Unicode depending on what DLL you use </param>
		/// <returns>true if the current application connects to the Internet dynamically using this connection OR already connected
		/// false if the user does not use this connection or not connected</returns>
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="IsLiveConnection")]
		private static extern bool IsLiveConnection(string name);

		/// <summary>
		/// Get the type of the connection. Please see definition of NETCON_MEDIATYPE
		/// </summary>
		/// <param name="lpsConnectionName"></param>
		/// <returns>See definition of NETCON_MEDIATYPE</returns>
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="GetType")]
		private static extern int  GetType(string name);

		/// <summary>
		/// Block or unblock a port
		/// </summary>
		/// <param name="pszConnectionName">The connection name in ANSI or Unicode depending on what DLL you use</param>
		/// <param name="ipAddress">The IP address you want to block. Use "" if you want to block all</param>
		/// <param name="portName">A friendly or unique name for the port. This name will shows if you open the firewall manager</param>
		/// <param name="internalPort">if you open local service to the Internet, set this port to the actually port the service is running. This port does not have to be the same as the port for the outside world </param>
		/// <param name="externalPort">the port of the service the outside world(Internet) requires</param>
		/// <param name="isUdp">true if you want it to be UDP#false if you want it to be TCP</param>
		/// <param name="open">true if you open it#false if you close it</param>
		/// <returns>true if no error#false if error occured</returns>
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="SetFirewallPort")]
		private static extern bool SetFirewallPort(string name, string ipAddress, string portName, int internalPort, int externalPort, bool isUdp, bool open);

		/// <summary>
		/// Get the list of all the connection names. Pass in a int that receive the total count of connection names so that you
		/// know how many connections there are. There maybe more connections than the ARRAY_CONN_NAMES holds if max is larger than
		/// ARRAY_CONN_NAMES
		/// </summary>
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="GetConnectionNames")]
		private static extern bool GetConnectionNames([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref String[] names, ref int max);
		

		/// <summary>
		/// Check whether a port is open
		/// </summary>
		/// <param name="pszConnectionName">The connection name in ANSI or Unicode depending on what DLL you use</param>
		/// <param name="externalPort">the port to check. This is the port of the service the outside world(Internet) requires</param>
		/// <param name="isUdp">true if you want it to be UDP#false if you want it to be TCP</param>
		/// <returns>true if no error#false if error occured</returns>
		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="IsOpen")]
		private static extern bool IsOpen(string name, int externalPort, bool isUdp);

		[DllImport ("Renbelix.Firewall.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="GetIpAddress")]
		private static extern bool GetIpAddress([MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref String[] names, ref int max);

		public static string[] GetConnectionIpAddresses(string name) {
			// Gives the native call an array of 1000 slots. The native code may rewrite max, and
			// the loop trusts that value, so a max above the array length would throw inside the
			// try.
			int max = 1000;
			string[] names = new string[max];
			ArrayList ips = new ArrayList();
			try {
				GetIpAddress(name, ref names, ref max);
				for (int i = 0; i < max; i++) {
					// Empty slots are null and are skipped, so the result holds only the addresses
					// that were filled in.
					if (names[i] != null) {
						ips.Add(names[i]);
					}
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			return (string[])ips.ToArray(typeof(string));
		}

		public static string[] GetAllConnections() {
			int max = 1000;
			String[] names = new String[max];
			ArrayList retVal = new ArrayList();
			try {
				GetConnectionNames(ref names, ref max);
				for (int i = 0; i < max; i++) {
					if (names[i] != null) {
						retVal.Add(names[i]);
					}
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			return (string[])retVal.ToArray(typeof(string));
		}

		public static bool IsConnected(string name) {
			bool result = false;
			try {
				if (name != null && name.Length > 0) {
					// A null or empty name is never passed to native code; it yields false.
					result = IsLiveConnection(name);
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			return result;
		}

		public static string GetZoneAlarmVersion() {
			try {
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Zone Labs\ZoneAlarm");
				// Returns null when ZoneAlarm's key is absent or its value is not a string.
				return key == null ? null : key.GetValue("CurrentVersion") as string;
			} catch (Exception e) {
				Engine.BenignException(e); // this is only used in installer
			}
			return null;
		}

		public static bool HasXPFirewall(string name) {
			bool result = false;
			try {
				if (name != null && name.Length > 0) {
					result = IsFirewallEnabled(name);
				}
			} catch (Exception e) {
				Engine.BenignException(e); // likely called from GUI
			}
			return result;
		}

		public static bool SetFirewall(string name, bool enabled) {
			bool result = false;
			try {
				if (name != null && name.Length > 0) {
					result = SetFirewallEnable(name, enabled);
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			return result;
		}

		public static ConnectionType GetConnectionType(string name) {
			int result = -1;
			try {
				if (name != null && name.Length > 0) {
					// -1 is kept when the name is empty or the call throws, and it maps to Unknown
					// below.
					result = GetType(name);
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			// Native codes that are not defined in the enum also map to Unknown instead of
			// producing an out-of-range value.
			if (Enum.IsDefined(typeof(ConnectionType), result)) {
				return (ConnectionType)Enum.Parse(typeof(ConnectionType), result.ToString());
			}
			return ConnectionType.Unknown;
		}

		public static bool SetPort(string name, string ipAddress, string portName, int internalPort, int externalPort, bool isUdp, bool open) {
			bool result = false;
			try {
				if (name != null && name.Length > 0) {
					result = SetFirewallPort(name, ipAddress, portName, internalPort, externalPort, isUdp, open);
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			return result;
		}

		public static bool IsPortOpen(string name, int port, bool isUdp) {
			bool result = false;
			try {
				if (name != null && name.Length > 0) {
					result = IsOpen(name, port, isUdp);
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e); // likely called from GUI
			}
			return result;
		}

		public static bool Initialize() {
			bool retVal = false;
			try {
				// Load must succeed before the other native calls are used. A failure here is only
				// written to the console, not sent to the engine's exception reporting.
				retVal = Load();
			} catch (Exception e) {
				Console.WriteLine(e.ToString());
			}
			return retVal;
		}

		public static void Release() {
			try {
				UnLoad();
			} catch (Exception e) {
				Engine.BenignException(e);
			}
		}

		public enum ConnectionType {
			/// <summary>
			/// The numbering must stay in step with the native definitions, which start at NoMedia
			/// = 0 and count up by one.
			/// </summary>
			Unknown = -1, // these values are copied from Renbelix.Firewall/enums.h
			NoMedia = 0,
			DirectSerial,
			Isdn,
			Lan,
			DialUp,
			Vpn,
			Pppoe,
			Bridged,
			SharedLan,
			SharedWan
		}
	}
}
