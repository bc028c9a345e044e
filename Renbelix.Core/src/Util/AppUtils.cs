/*
 * Answers questions about installed software by reading the Windows registry. The enum-based
 * checks read the default value of a CurVer key under the local machine hive and treat a missing
 * key as not installed. The client-version property reads one value and returns an empty string on
 * absence or any error. The data-path lookup accepts one id and resolves a per-user store folder
 * through GetOEDataStore.
 */
using System;
using Microsoft.Win32;
using Renbelix.Core;

namespace Renbelix.Util
{
	public class AppUtils
	{
		public enum OfficeApps {
			None,
			Word,
			Access,
			Excel,
			Powerpoint,
			Outlook,
			FrontPage
		}

		public static string OfficeAppVerString(OfficeApps officeApp) {
			// The enum name builds the ProgID; for example, Excel gives "Excel.Application".
			string progId = string.Format("{0}.Application", officeApp.ToString());
			string keyPath = string.Format(@"Software\Classes\{0}\CurVer", progId);
			RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
			if (key != null) {
				return key.GetValue(null).ToString();
			}
			return null;
		}

		public static bool IsOfficeAppInstalled(OfficeApps officeApp) {
			return (OfficeAppVerString(officeApp) != null);
		}

		/// <summary>
		/// Gets the version string of the most recently installed Renbelix client.
		/// </summary>
		public static string PriorInstalledClientVersion {
			get {
				string version = String.Empty;
				RegistryKey key = null;
				try {
					key = Registry.LocalMachine.OpenSubKey(@"Software\Renbelix\Renbelix Client");
					if (key != null) {
						object detectedVersion = key.GetValue("PriorVersionDetected", String.Empty);
						// Passing String.Empty as the default makes a missing value read as empty.
						// The "as string" cast turns a non-string value into empty too.
						if (detectedVersion != null && !String.Empty.Equals(detectedVersion)) {
                            version = detectedVersion as string;
							if (version == null) version = String.Empty;
						}
					}
				} catch (Exception) {
				} finally {
					if (key != null) {
						key.Close();
						key = null;
					}
				}
				return version;
			}
		}

		public static string GetSpecialAppDataPath(string specialAppId) {
			string result = null;
			if ("outlookexpress" == specialAppId.ToLower()) {
				result = GetOEDataStore(null);
			} else {
				throw new ArgumentException("Unknown Application ID", "specialAppId");
			}
			return result;
		}
		
		public static string GetOEDataStore(string userIdGuid) {
			using (RegistryKey userIdsKey = Registry.CurrentUser.OpenSubKey("Identities", false)) {
				if (userIdsKey == null) {
					return null;
				}
				if (userIdGuid == null) {
					// With no id given, the identity recorded as the last user is used.
					userIdGuid = userIdsKey.GetValue("Last user ID") as string;
					if (userIdGuid == null) {
						return null;
					}
				}
				string dsPath = null;

				using (RegistryKey dsKey = userIdsKey.OpenSubKey(string.Format("{0}\\Software\\Microsoft\\Outlook Express\\5.0", userIdGuid))) {
					if (dsKey != null) {
						dsPath = dsKey.GetValue("Store Root") as string;
					}
				}
				if (dsPath == null) {
					// This fallback applies when the versioned subkey is absent or lacks a Store
					// Root value.
					using (RegistryKey dsKey = userIdsKey.OpenSubKey(string.Format("{0}\\Software\\Microsoft\\Outlook Express", userIdGuid))) {
						if (dsKey != null) {
							dsPath = dsKey.GetValue("Store Root") as string;
						}
					}
				}
				// A missing Identities key returns null earlier, but an identity with no store
				// path throws here.
				if (dsPath == null) {
					throw new ArgumentException("Unknown user ID GUID", "useridGuid");
				}
				// Stored paths may hold variables such as %USERPROFILE%, so they are expanded
				// before returning.
				dsPath = Environment.ExpandEnvironmentVariables(dsPath);
				return dsPath;
			}
		}
	}
}
