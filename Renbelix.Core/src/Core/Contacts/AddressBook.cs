using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Renbelix.Core; 
using Renbelix.Core.Eventing;
using Renbelix.Protocol;

namespace Renbelix.Core.Contacts
{
	/// <summary>
	/// The system directory of contacts.
	/// </summary>
	public class AddressBook : Entity
	{
		private Hashtable contactList = null;

		#region Events
		RemoteEventHandler newContactHandler = null;
		public event RemoteEventHandler NewContact {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.newContactHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.newContactHandler -= value; }
		}

		protected void OnNewContact(ContactInfo info) {
			
			if (this.newContactHandler != null)
				this.newContactHandler(new RemoteEventArgs(this, "NewContact", info));
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the AddressBook class.
		/// </summary>
		/// <param name="engine">the Renbelix.Core.Engine that uses this AddressBook.</param>
		public AddressBook(Engine engine) : base(engine) {
			this.Export();
		}

		/// <summary>
		/// Adds the <see cref="Renbelix.Core.Contacts.ContactInfo"/> to <see cref="Renbelix.Core.Contacts.AddressBook"/>
		/// </summary>
		/// <param name="info"><see cref="Renbelix.Core.Contacts.ContactInfo"/></param>
		public	void	AddContact(ContactInfo info) {
			Tracer.TraceIf(Tracer.ALERTS, "PostContact: ", info);
			// contactList is set only in LoadState, so adding or clearing before Start fails on
			// the null lock.
			lock(this.contactList)
				this.contactList[info.Email] = info;

			PersistState();

			OnNewContact (info);
		}

		/// <summary>
		/// Removes the contact with the email of <paramref name="info"/> from <see cref="Renbelix.Core.Contacts.AddressBook"/>
		/// </summary>
		/// <param name="info"><see cref="Renbelix.Core.Contacts.ContactInfo"/></param>
		public	void	ClearContact(ContactInfo info) {
			ClearContact(info.Email);
		}

		/// <summary>
		/// Removes the <see cref="Renbelix.Core.Contacts.ContactInfo"/> from <see cref="Renbelix.Core.Contacts.AddressBook"/>
		/// </summary>
		/// <param name="email"></param>
		public	void	ClearContact(string email) {
			lock(this.contactList)
				this.contactList.Remove(email);

			PersistState();
		}

		/// <summary>
		/// Returns the <see cref="Renbelix.Core.Contacts.ContactInfo"/> stored for an email address.
		/// </summary>
		/// <param name="email"></param>
		/// <returns></returns>
		public	ContactInfo	GetContact(string email) {
			// Reads without locking, relying on Hashtable allowing one writer with many readers.
			return this.contactList[email] as ContactInfo;
		}

		/// <summary>
		/// Returns all contacts of the <see cref="Renbelix.Core.Contacts.AddressBook"/>
		/// </summary>
		public	ContactInfo[]	Contacts {
			get { 
				lock(this.contactList) {
					ContactInfo[] contactInfoArray = new ContactInfo[this.contactList.Values.Count];
					this.contactList.Values.CopyTo(contactInfoArray, 0);
					return contactInfoArray;
				}
			}
		}

		private string	SavePath {
			get { return Path.Combine(this.Engine.Folder.FullName, "AddressBook.Renbelix"); }
		}

		/// <summary>
		/// Starts this <see cref="Renbelix.Core.Contacts.AddressBook"/>
		/// </summary>
		public override void Start() {
			LoadState();
			base.Start ();
		}

		/// <summary>
		/// Shuts down this <see cref="Renbelix.Core.Contacts.AddressBook"/>
		/// </summary>
		public override void Stop() {
			base.Stop();
		}

		private void PersistState() {
			// A null list, meaning never loaded, removes the saved file instead of writing an
			// empty one.
			if (this.contactList==null && File.Exists(SavePath)) {
				Tracer.TraceIf(Tracer.ALERTS, "Contact state deleting: ", SavePath);
				try  {
					File.Delete(SavePath);
				} catch(Exception x) {
					Engine.SuspiciousException(x);
				}
			} else {
				lock(this.contactList) {

					Tracer.TraceIf(Tracer.ALERTS, "Contact state saving to: ", SavePath);

					Directory.CreateDirectory(Path.GetDirectoryName(SavePath));

					BinaryFormatter serializer = new BinaryFormatter();
					serializer.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;	// Compress # of characters outputted
					// FileMode.Create truncates, so a failed Serialize can leave a partial file;
					// LoadState deletes a file it cannot read.
					FileStream file = File.Open(SavePath, FileMode.Create, FileAccess.Write, FileShare.None);
					try {
						serializer.Serialize(file, this.contactList);
					} catch(Exception x) {
						Engine.GetEngine().UnexpectedException(x);
					} finally {
						file.Close();
					}
				}
			}
		}

		private void LoadState() {
			// Any load failure ends with an empty table rather than null, so later locks on
			// contactList succeed.
			this.contactList = null;

			if (File.Exists(SavePath)) {
				BinaryFormatter serializer = new BinaryFormatter();
				serializer.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

				// support for legacy name changes
				serializer.Binder = new LegacyTypeBinder();
					
				FileStream file = File.Open(SavePath, FileMode.Open, FileAccess.Read, FileShare.None);
				try {
					this.contactList = (Hashtable)serializer.Deserialize(file);
				} catch(Exception x) {
					Engine.UnexpectedException(x);
					this.contactList = null;
				} finally {
					file.Close();
				}

				if (this.contactList==null) {
					Tracer.FormatIf(Tracer.ALERTS, "Cannot read {0}: deleting file.", SavePath);
					try {
						File.Delete(SavePath);
					} catch(Exception x) {
						Engine.BenignException(x);
					}
				}
			}

			if (this.contactList==null)
				this.contactList = new Hashtable();
		}
	}

	/// <summary>
	/// Resolves serialized type names against the system library and this assembly, mapping legacy names to current ones.
	/// </summary>
	public class LegacyTypeBinder : SerializationBinder {
		Assembly assembly ;

		public LegacyTypeBinder() {
			assembly = typeof(AddressBook).Assembly;
		}

		// support for legacy name changes
		public override Type BindToType(string assemblyName, string typeName) {
			// Framework types such as Hashtable resolve from the core library; other names resolve
			// from this assembly only.
			if (typeName.StartsWith("System")) {
				return typeof (string).Assembly.GetType (typeName, false);
			}
			if (typeName.StartsWith("Caldatro")) {
				typeName = "Renbelix" + typeName.Substring("Caldatro".Length);
			}
			return assembly.GetType(typeName, false);
		}
	}
}
