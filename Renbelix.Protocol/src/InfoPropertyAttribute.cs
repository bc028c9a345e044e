using System;

namespace Renbelix.Protocol
{
	/// <summary>
	/// Associates a key value with an InfoObject subclass property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal class InfoPropertyAttribute : System.Attribute
	{
		/// <summary>
		/// Creates an InfoPropertyAttribute instance with the specified key.
		/// </summary>
		/// <param name="key">
		/// The key to associate an InfoProperty with.
		/// </param>
		public InfoPropertyAttribute(string key)
		{
			// The key is the protocol name used in both directions. Two properties with the same
			// key in one class overwrite each other when written out, and both read the same entry
			// on input.
			this._key = key;
		}

		/// <summary>
		/// Gets or sets the key associated with this InfoProperty.
		/// </summary>
		public string Key { get { return _key; } set { _key = value; } }

		/// <summary>
		/// Only one InfoPropertyAttribute is allowed per property, because AttributeUsage leaves
		/// AllowMultiple false.
		/// </summary>
		private string _key;
	}
}
