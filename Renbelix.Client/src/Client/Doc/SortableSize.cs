/*
 * Holds a size as an int that ToString reads as kilobytes, because its first unit is KB. It
 * formats the size with a precision that suits its magnitude, while comparison and equality use
 * the raw number.
 */
using System;

namespace Renbelix.Client.Doc
{
	[Serializable]
	public class SortableSize : IComparable
	{
		private readonly int size;

		public SortableSize(int size)
		{
			this.size = size;
		}

		public override string ToString()
		{
			// A negative value, for instance after an int overflow, shows fixed text.
			if (this.size < 0)
			{
				return "> 2,147 TB";
			}

			string[][] sizes = new string[4][] { 
							   new string[] { "{0:N0} KB", "{0:N0} KB", "{0:N0} KB" }, 
							   new string[] { "{0:N2} MB", "{0:N1} MB", "{0:N0} MB" }, 
							   new string[] { "{0:N2} GB", "{0:N1} GB", "{0:N0} GB" }, 
							   new string[] { "{0:N2} TB", "{0:N1} TB", "{0:N0} TB", "{0:N0} TB"}
							};

			string[][] bytesFormatStrings = sizes;

			float bytes = this.size;
			int pow = 0;

			// Divides by 1024 while the value is 1000 or more, so the displayed number always has
			// one to three integer digits.
			while (bytes >= 1000.0f)
			{
				bytes /= 1024.0f;
				pow++;
			}

			// Picks the format by the count of integer digits minus one. For example, 1536 becomes
			// 1.5 with pow 1 and digits 0, giving "1.50 MB". 250000 becomes about 244.1 with
			// digits 2, giving "244 MB".
			int digits = ((int)Math.Floor(bytes)).ToString("D").Length - 1;

			return string.Format(bytesFormatStrings[pow][digits], bytes);
		}

		public override bool Equals(object obj)
		{
			SortableSize obj2 = obj as SortableSize;

			if (obj2 != null)
			{
				return (obj2.ActualSize == this.ActualSize);
			}
			
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this.ActualSize.GetHashCode();
		}

		public int CompareTo(object obj)
		{
			if (obj is SortableSize)
			{
				return this.size.CompareTo(((SortableSize)obj).size);
			}

			return 0;
		}

		public int ActualSize
		{
			get { return this.size; }
		}
	}
}
