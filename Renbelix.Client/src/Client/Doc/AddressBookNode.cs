using System;
using Renbelix.Core.Contacts;
using Renbelix.Core.Eventing;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// The service's address book: a ContactNode for each contact. A contact added at the service
	/// comes back as its NewContact event, which adds the node.
	/// </summary>
	public class AddressBookNode : ENode
	{
		private readonly AddressBook book;

		public AddressBookNode(ENode parent, ServiceNode service) : base(parent, "Address Book")
		{
			this.book = (AddressBook) service.GetServiceEntity("AddressBook");
			RootNode.Of(parent).EventClient.Register(this.book, "NewContact", new RemoteEventHandler(this.book_NewContact));
			foreach (ContactInfo contact in this.book.Contacts)
				AddChild(new ContactNode(this, contact));
		}

		public void AddContact(string name, string email)
		{
			this.book.AddContact(new ContactInfo(name, email));
		}

		public void ClearContact(ContactNode contact)
		{
			this.book.ClearContact(contact.Email);
			RemoveChild(contact);
		}

		public override void Detach()
		{
			EventClient client = RootNode.Of(this).EventClient;
			if (client != null)
				client.UnregisterAll(this);
		}

		public void book_NewContact(RemoteEventArgs args)
		{
			AddChild(new ContactNode(this, (ContactInfo) args.Args[0]));
		}
	}
}
