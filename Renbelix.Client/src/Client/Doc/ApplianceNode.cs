using Renbelix.Core.Server;
using Renbelix.Res;
namespace Renbelix.Client.Doc {
    /// <summary>
    /// An UI node that represents a discovered Renbelix appliance.  Note that this is a wrapper
    /// class around the DiscoveredRenbelix object.  This wrapper class exists as a UI convenience,
    /// and to provide a single point of filtering.  In other words, this is the class that
    /// the UI sees, and via some system of event notifications, we can update
    /// the display of this wrapper class.  That way, we tend to have less dependencies on the
    /// Core classes, and hence, we tend to have less changes induced to the UI as a result of
    /// changes in the Core.
    /// </summary>
    public class ApplianceNode : ENode {

        /// <summary>
        /// The serial is the node name, which DiscoveryNode.FindSerial and the parent's child
        /// lookup depend on.
        /// </summary>
        public ApplianceNode(ENode parent, DiscoveredRenbelix renbelix) : base(parent, renbelix.Serial) {
            this.IconIndex = Resources.ShellImages.ForSpecial("brick");
            this.Renbelix = renbelix;
        }

        public DiscoveredRenbelix Renbelix {
            get {
                return (DiscoveredRenbelix) this["Renbelix"];
            }
            // Every derived property is refreshed from the new value, so reassigning after an
            // update keeps them consistent.
            set {
                this["Renbelix"] = value;
                SlurpeeInfo info = value.Info;
                this.DisplayName = info.HumanName;
                this["SerialNumber"] = info.Serial;
                this["IPAddressString"] = info.AddressString;
                this["LicenseStatus"] = info.LicenseStatus;
                this["LicenseStatusString"] = info.LicenseStatus.ToString();
                // Reflects the Visible flag at assignment time only; it changes only when Renbelix
                // is set again.
                this["Discovered"] = value.StateSet(RenbelixState.Visible);
            }
        }

        public string SerialNumber {
            get {
                return this["SerialNumber"] as string;
            }
        }

        public string IPAddressString {
            get {
                return this["IPAddressString"] as string;
            }
        }

        public LicenseStatus LicenseStatus {
            get {
                return (LicenseStatus) this["LicenseStatus"];
            }
        }

        public bool Discovered {
            get {
                return (bool) this["Discovered"];
            }
        }

    }
}
