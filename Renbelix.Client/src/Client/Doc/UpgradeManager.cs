using System;
using Renbelix.Core;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// Decides when to tell the user that the appliance offers a newer client. The notice is shown
	/// once; after "remind me later" it is due again when the deferral ends. When it was last
	/// shown and until when it is deferred are kept in the client's configuration.
	/// </summary>
	public class UpgradeManager
	{
		private readonly Config config;
		private string latestVersion = null;
		private string upgradeURL = null;

		public UpgradeManager(Config config)
		{
			this.config = config;
		}

		/// <summary>
		/// The newest client version the appliance offers, dotted ("4.0.1234.0").
		/// </summary>
		public string LatestVersion
		{
			get { return latestVersion; }
			set { latestVersion = value; }
		}

		public string UpgradeURL
		{
			get { return upgradeURL; }
			set { upgradeURL = value; }
		}

		public DateTime NotificationShownOn
		{
			get { return config.Get("UpgradeNotification.ShownOn", DateTime.MinValue); }
			set { config.Set("UpgradeNotification.ShownOn", value); }
		}

		public void DeferUpgradeNotification(int hours)
		{
			config.Set("UpgradeNotification.RemindAfter", DateTime.Now.AddHours(hours));
		}

		/// <summary>
		/// True when the offered version is newer than this client's and the notice is due: never
		/// shown yet, or deferred to a time that has come.
		/// </summary>
		public bool NotificationRequired
		{
			get
			{
				Version latest;
				if (latestVersion == null || !Version.TryParse(latestVersion, out latest)
					|| latest <= typeof(UpgradeManager).Assembly.GetName().Version)
					return false;
				DateTime shownOn = NotificationShownOn;
				DateTime remindAfter = config.Get("UpgradeNotification.RemindAfter", DateTime.MinValue);
				return shownOn == DateTime.MinValue || (shownOn < remindAfter && DateTime.Now >= remindAfter);
			}
		}
	}
}
