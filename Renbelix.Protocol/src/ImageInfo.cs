using System;
using System.Collections;

namespace Renbelix.Protocol
{
	/// <summary>
	/// A data object representing an image.
	/// </summary>
	[Serializable]
	public class ImageInfo : InfoObject
	{
		/// <summary>
		/// Creates a new ImageInfo
		/// </summary>
		public ImageInfo() {}

		/// <summary>
		/// Creates an ImageInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ImageInfo instance with.
		/// </param>
		public ImageInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the format of the current image.
		/// </summary>
		[InfoProperty("format")]
		public string Format { get { return _format; } set { _format = value; } }

		/// <summary>
		/// Gets or sets the width of the current image.
		/// </summary>
		[InfoProperty("width")]
		public int Width { get { return _width; } set { _width = value; } }

		/// <summary>
		/// Gets or sets the height of the current image.
		/// </summary>
		[InfoProperty("height")]
		public int Height { get { return _height; } set { _height = value; } }

		/// <summary>
		/// Gets or sets the data of the current image.
		/// </summary>
		[InfoProperty("imageData")]
		public string ImageData { get { return _imageData; } set { _imageData = value; } }
			
		/// <summary>
		/// ImageData is a string, so any binary image content has to be text-encoded before it is
		/// set. Width and height are ints and are sent even when zero.
		/// </summary>
		private string	_format;
		private int		_width;
		private int		_height;
		private string	_imageData;
	}
}
