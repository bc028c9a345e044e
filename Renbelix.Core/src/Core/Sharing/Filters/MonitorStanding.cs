using System;

namespace Renbelix.Core.Sharing.Filters {
    /// <summary>Monitor filter for primitive items that signifies if it can be monitored or not.</summary>
    [Serializable()]
    public class MonitorStanding {
        private bool monitored = false;
        private bool contains = false;
        private BackupStanding standing = null;

        public MonitorStanding() {
            monitored = false;
            contains = false;
            standing = new BackupStanding();
        }

        /// <summary>Did it pass the check to be able to monitor?</summary>
        public bool Success {
            // Monitoring succeeds only when the item is legal to back up and is neither already
            // watched nor a parent of something watched.
            get { return standing.Legal && !AlreadyMonitored && !ContainsMonitor; }
        }

        /// <summary>Is the path already monitored?</summary>
        public bool AlreadyMonitored {
            get { return monitored; }
            set { monitored = value; }
        }

        /// <summary>Is the item a container of a monitored item?</summary>
        public bool ContainsMonitor {
            get { return contains; }
            set { contains = value; }
        }

        /// <summary>Eligible for backup that means it does not contain a directory or file with illegal characteristics.</summary>
        public BackupStanding Backup {
            get { return standing; }
            set { standing = value; }
        }

        public override string ToString() {
            return standing.ToString()
                + ", AlreadyMonitored=" + AlreadyMonitored
                + ", ContainsMonitor=" + ContainsMonitor;
        }
    }
}
