/*
 * Node for one contact, named and keyed by its email, showing the contact's name, with the icon
 * the shell uses for a ".vcf" file.
 */
using Renbelix.Core.Contacts;
using Renbelix.Res;

namespace Renbelix.Client.Doc {
    /// <summary>
    /// Represents one contact.
    /// </summary>
    public class ContactNode : ENode {
        public ContactNode(ENode parent, ContactInfo contact) : base(parent, contact.Email) {
            // Email is stored as its own property, so the Email getter can cast it directly.
            this["Info"] = contact;
            this["Email"] = contact.Email;
            this.DisplayName = contact.Name;
            this.IconIndex = Resources.ShellImages.ForFile("contact.vcf");
        }

        public ContactInfo Info {
            get {
                return this["Info"] as ContactInfo;
            }
        }

        public string Email {
            get {
                return (string) this["Email"];
            }
        }
    }
}
