using System;

namespace Renbelix.Core.Sharing.Filters {
    /// <summary>Whether an item may be backed up, and if not, why: the reason, the detail it
    /// concerns (a path, drive or name) and the name of the string resource that explains it.</summary>
    [Serializable()]
    public class BackupStanding {
        private BackupReason reason;
        private string detail;
        private string resource;

        public BackupStanding() : this(BackupReason.None, string.Empty, null) {
        }

        public BackupStanding(BackupReason reason, string detail) : this(reason, detail, null) {
        }

        /// <summary>Without a resource the name is "BackupCriteria." and the reason.</summary>
        public BackupStanding(BackupReason reason, string detail, string resource) {
            this.reason = reason;
            this.detail = detail;
            this.resource = (resource == null || resource.Length == 0) ? "BackupCriteria." + reason : resource;
        }

        public static BackupStanding Allowed {
            get { return new BackupStanding(); }
        }

        public bool Legal {
            get { return reason == BackupReason.None; }
        }

        public BackupReason Reason {
            get { return reason; }
        }

        public string Detail {
            get { return detail; }
        }

        public string ResourceName {
            get { return resource; }
        }

        public override string ToString() {
            return "Legal=" + Legal + ", Reason=" + reason + ", Detail=" + detail;
        }
    }
}
