using System;
using System.Collections;

namespace Renbelix.Core.Contacts
{
	/// <summary>
	///	Contact description.
	/// </summary>
	[Serializable]
	public class ContactInfo
	{
		private Hashtable info;

		/// <summary>
		/// Initializes a new instance of the ContactInfo class.
		/// </summary>
		/// <param name="info"><see cref="info"/></param>
		public ContactInfo(Hashtable info) {
			this.info = info;
		}

		/// <summary>
		/// Initializes a new instance of the ContactInfo class.
		/// </summary>
		/// <param name="name"><see cref="Name"/>.</param>
		/// <param name="email"><see cref="Email"/></param>
		public ContactInfo(string name, string email) {
			this.info = new Hashtable();
			this.Name = name;
			this.Email = email;
		}

		/// <summary>
		/// Retrieves or sets ContactInfo Name.
		/// </summary>
		public string Name {
			get { return this.info["name"] as string; }
			set { this.info["name"] = value; }
		}

		/// <summary>
		/// Retrieves or sets ContactInfo Email.
		/// </summary>
		public string Email {
			get { return this.info["email"] as string; }
			set { this.info["email"] = value; }
		}

		public override bool Equals(object obj) {
			// Identity is the email alone, matching the AddressBook key; a contact with a null
			// Email throws here and in GetHashCode.
			return (obj != null 
				&& obj is ContactInfo
				&& ((ContactInfo)obj).Email.Equals(this.Email));
		}

		public override int GetHashCode() {
			return this.Email.GetHashCode();
		}

		public override string ToString() {
			return string.Format("{0} <{1}>",
				this.Name, this.Email);
		}
	}
}
