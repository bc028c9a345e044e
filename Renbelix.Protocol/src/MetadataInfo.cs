using System;
using System.Collections;

namespace Renbelix.Protocol
{
	/// <summary>
	/// A data object representing metadata.
	/// </summary>
	[Serializable]
	public class MetadataInfo : InfoObject
	{
		/// <summary>
		/// Only the non-table constructors set MetadataType to None. The Hashtable constructor
		/// leaves it at the enum's zero value unless "metadataType" is present.
		/// </summary>
		public MetadataInfo() : base() { this.MetadataType = MetadataType.None; }
		public MetadataInfo(string id) : base(id) { this.MetadataType = MetadataType.None; }
		public MetadataInfo(Hashtable info) : base(info) {}

		/// <summary>
		/// Gets or sets the share id of the current metadata.
		/// </summary>
		[InfoProperty("shareID")]
		public string ShareID { get { return _shareID; } set { _shareID = value; } }

		/// <summary>
		/// Gets or sets the relative path of the current metadata.
		/// </summary>
		[InfoProperty("relpath")]
		public string Relpath { get { return _relpath; } set { _relpath = value; } }

		/// <summary>
		/// Gets or sets the metadata type of this instance.
		/// </summary>
		[InfoProperty("metadataType")]
		public MetadataType MetadataType { get { return _metadataType; } set { _metadataType = value; } }

		/// <summary>
		/// Gets or sets the metadata associated with this instance.
		/// </summary>
		[InfoProperty("info")]
		public InfoObject Info { get { return _info; } set { _info = value; } }
			
		private string	_shareID;
		private string	_relpath;
		private MetadataType _metadataType;
		/// <summary>
		/// Written out as a nested table when set. On input, a nested table is constructed only for
		/// property types that are strict subclasses of InfoObject.
		/// </summary>
		private InfoObject _info;
	}
}
