using System;
using System.IO;
using System.Text;
using Renbelix.Core;

namespace Renbelix.Util {
	/// <summary>
	/// The BinaryStream class provides what amounts to a remote object serialiation
	/// format. That is, a format that allows you to serialize objects in platform
	/// independent format suitable for transmittal over TCP or other data pipes.
	/// </summary>
	public class BinaryStream {
		/// <summary>
		/// Each value is written as one type byte followed by its payload. These numbers are stored
		/// in the stream, so changing them breaks data that has already been written.
		/// </summary>
		public enum Type : int
		{
			ByteValue = 1,
			BooleanValue = 2,
			CharValue = 3,
			Int16Value = 4,
			Int32Value = 5,
			Int64Value = 6,
			FloatValue = 7,
			DoubleValue = 8,
			StringValue = 9,
			ByteArrayValue = 10,
			/// <summary>
			/// Cast to a byte this is 255, and PeekType returns it both for unknown bytes and for
			/// end of stream, where ReadByte gives -1.
			/// </summary>
			UnknownValue = 255 // aka -1
		}

		private MemoryStream strm;
		/// <summary>
		/// Scratch buffer shared by the fixed-size reads. Sixteen bytes covers the largest payload
		/// of 8, and a shared buffer means one instance must not be read from two threads at once.
		/// </summary>
		private byte[] buff = new byte[16];
	
		/// <summary>
		/// Default constructor.
		/// </summary>
		public BinaryStream() 
		{
			strm = new MemoryStream();
		}

		/// <summary>
		/// Alternate constructor.
		/// </summary>
		/// <param name="capacity">
		/// The initial capacity of the underlying memory stream.
		/// </param>
		public BinaryStream(int capacity) 
		{
			this.strm = new MemoryStream(capacity);
		}

		/// <summary>
		/// Alternate constructor that allows us to set the underlying stream.
		/// </summary>
		/// <param name="strm">
		/// The stream object to use.
		/// </param>
		public BinaryStream(MemoryStream strm) 
		{
			this.strm = strm;
		}

		/// <summary>
		/// Converts a byte value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(Byte val)
		{
			strm.WriteByte((byte)Type.ByteValue);
			strm.WriteByte(val);
		}

		/// <summary>
		/// Converts a boolean value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(Boolean val) 
		{
			strm.WriteByte((byte)Type.BooleanValue);
			// Payloads use BitConverter, so they take the machine's byte order. On little-endian
			// hardware the Int32 value 1 is written as 05 01 00 00 00.
			strm.Write(BitConverter.GetBytes(val), 0, 1);
		}

		/// <summary>
		/// Converts a char value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(Char val) 
		{
			strm.WriteByte((byte)Type.CharValue);
			strm.Write(BitConverter.GetBytes(val), 0, 2);
		}

		/// <summary>
		/// Converts a short value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(System.Int16 val) 
		{
			strm.WriteByte((byte)Type.Int16Value);
			strm.Write(BitConverter.GetBytes(val), 0, 2);
		}

		/// <summary>
		/// Converts an integer value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(Int32 val) 
		{
			strm.WriteByte((byte)Type.Int32Value);
			strm.Write(BitConverter.GetBytes(val), 0, 4);
		}

		/// <summary>
		/// Converts a long integer value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(Int64 val) 
		{
			strm.WriteByte((byte)Type.Int64Value);
			strm.Write(BitConverter.GetBytes(val), 0, 8);
		}

		/// <summary>
		/// Converts a float value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(float val) 
		{
			strm.WriteByte((byte)Type.FloatValue);
			strm.Write(BitConverter.GetBytes(val), 0, 4);
		}

		/// <summary>
		/// Converts a double value into binary form and writes it to this BinaryStream.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(Double val) 
		{
			strm.WriteByte((byte)Type.DoubleValue);
			strm.Write(BitConverter.GetBytes(val), 0, 8);
		}

		/// <summary>
		/// Converts a string value into binary form and writes it to this BinaryStream.
		/// The value is written as its UTF-8 bytes in a byte array block.
		/// </summary>
		/// <param name="val">
		/// The value to convert and write.
		/// </param>
		public void Write(String val) 
		{
			if (val == null) {
				val = string.Empty;
			}
			strm.WriteByte((byte)Type.StringValue);
			// A string goes out as its own type byte and then a whole byte array block, so "ab"
			// becomes 09 0A 05 02 00 00 00 61 62. ReadString must consume both type markers.
			Write(Encoding.UTF8.GetBytes(val));
		}

		/// <summary>
		/// Writes a byte array value into binary form and to this BinaryStream.
		/// </summary>
		/// <param name="bytes">
		/// The byte array to convert and write.
		/// </param>
		public void Write(byte[] bytes) 
		{
			strm.WriteByte((byte)Type.ByteArrayValue);
			// The length prefix is itself a typed Int32, which adds 5 bytes before the data. A
			// null array throws here.
			Write(bytes.Length);
			strm.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Reads a byte from this BinaryStream and converts it to a byte value.
		/// </summary>
		/// <returns>
		/// Returns the byte value.
		/// </returns>
		public Byte ReadByte()
		{
			ExpectType(Type.ByteValue);
			// At end of stream ReadByte returns -1, and Convert.ToByte then throws an
			// OverflowException.
			return Convert.ToByte(strm.ReadByte());
		}

		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to a boolean value.
		/// </summary>
		/// <returns>
		/// Returns the boolean value represented by the bytes read.
		/// </returns>
		public Boolean ReadBoolean() 
		{
			ExpectType(Type.BooleanValue);
			// The return count from Read is ignored, so a truncated stream leaves stale bytes from
			// an earlier read in the buffer instead of failing.
			strm.Read(buff, 0, 1);
			return BitConverter.ToBoolean(buff, 0);
		}

		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to a character value.
		/// </summary>
		/// <returns>
		/// Returns the character value represented by the bytes read.
		/// </returns>
		public Char ReadChar() 
		{
			ExpectType(Type.CharValue);
			strm.Read(buff, 0, 2);
			return BitConverter.ToChar(buff, 0);
		}

		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to a short integer value.
		/// </summary>
		/// <returns>
		/// Returns the short value represented by the bytes read.
		/// </returns>
		public Int16 ReadInt16() 
		{
			ExpectType(Type.Int16Value);
			strm.Read(buff, 0, 2);
			return BitConverter.ToInt16(buff, 0);
		}
		
		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to an integer value.
		/// </summary>
		/// <returns>
		/// Returns the integer value represented by the bytes read.
		/// </returns>
		public Int32 ReadInt32() 
		{
			ExpectType(Type.Int32Value);
			strm.Read(buff, 0, 4);
			return BitConverter.ToInt32(buff, 0);
		}

		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to a long integer value.
		/// </summary>
		/// <returns>
		/// Returns the long integer value represented by the bytes read.
		/// </returns>
		public Int64 ReadInt64() 
		{
			ExpectType(Type.Int64Value);
			strm.Read(buff, 0, 8);
			return BitConverter.ToInt64(buff, 0);
		}

		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to a float value.
		/// </summary>
		/// <returns>
		/// Returns the float value represented by the bytes read.
		/// </returns>
		public double ReadFloat() 
		{
			// The value is written as 4 bytes and read back as a float, then widened to double;
			// ReadObject therefore returns a boxed double, not a float.
			ExpectType(Type.FloatValue);
			strm.Read(buff, 0, 4);
			return BitConverter.ToSingle(buff, 0);
		}

		/// <summary>
		/// Reads the sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it to a double value.
		/// </summary>
		/// <returns>
		/// Returns the double value represented by the bytes read.
		/// </returns>
		public Double ReadDouble() 
		{
			ExpectType(Type.DoubleValue);
			strm.Read(buff, 0, 8);
			return BitConverter.ToDouble(buff, 0);
		}

		/// <summary>
		/// Reads a sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it into a STRING value. The text is decoded as UTF-8
		/// from the byte array block that follows the type marker.
		/// </summary>
		/// <returns>
		/// Returns the string value represented by the bytes read.
		/// </returns>
		public string ReadString() {		
			ExpectType(Type.StringValue);
			return Encoding.UTF8.GetString(ReadBytes());
		}

		/// <summary>
		/// Reads a sequence of bytes (if properly typed) from this BinaryStream
		/// and converts it into a BYTE ARRAY value.
		/// </summary>
		/// <returns>
		/// Returns the byte array represented by the bytes read.
		/// </returns>
		public byte[] ReadBytes() {
			ExpectType(Type.ByteArrayValue);
			int len = ReadInt32();
			// The length is checked against the bytes that remain, so a corrupt prefix cannot
			// force a huge allocation. A length of zero returns an empty array.
			if (len < 0 || len > strm.Length - strm.Position) {
				throw new Exception("Invalid byte array length " + len);
			}
			byte[] newBytes = new byte[len];
			strm.Read(newBytes, 0, len);
			return newBytes;
		}

		/// <summary>
		/// Peeks at the next value type in the stream without disturbing the read
		/// position of the stream. The offset of the stream is left unchaged.
		/// </summary>
		/// <returns>
		/// The data type of the next value in the stream, or UnknownValue if the stream
		/// does not contain a valid value type byte. (In other words, you've hit the end
		/// of the sequence of objects stored in the stream.)
		/// </returns>
		public Type PeekType() {
			// save the current offset
			long pos = strm.Position;

			int next = strm.ReadByte();
			// reset the stream to where it was before the peek
			strm.Position = pos;

			Type t = Type.UnknownValue;
			// Casting -1 at end of stream gives a value that is not defined, so the result falls
			// back to UnknownValue.
			if (Enum.IsDefined(typeof(Type), (Type)next)) {
				t = (Type)next;
			}

			return t;
		}

		/// <summary>
		/// Reads the next value of any type if it can determine it.
		/// 
		/// If this method finds a byte array (which is a byte[] type) the byte[] object
		/// is returned by this method.
		/// </summary>
		/// <returns>
		/// The object constructed from the written data if a known data type is read, or
		/// null if the end of the stream is reached.
		/// </returns>
		public object ReadObject() {
			object result = null;
			
			// Unknown types and end of stream both give null without moving the position, so
			// callers cannot tell the two apart.
			Type t = PeekType();

			if (t == Type.ByteValue) {
				result = ReadByte();

			} else if (t == Type.BooleanValue) {
				result = ReadBoolean();

			} else if (t == Type.CharValue) {
				result = ReadChar();

			} else if (t == Type.Int16Value) {
				result = ReadInt16();

			} else if (t == Type.Int32Value) {
				result = ReadInt32();

			} else if (t == Type.Int64Value) {
				result = ReadInt64();

			} else if (t == Type.FloatValue) {
				result = ReadFloat();

			} else if (t == Type.DoubleValue) {
				result = ReadDouble();

			} else if (t == Type.StringValue) {
				result = ReadString();

			} else if (t == Type.ByteArrayValue) {
				result = ReadBytes();
			}

			return result;
		}

		/// <summary>
		/// Returns the stream object being used for this BinaryStream object.
		/// </summary>
		public MemoryStream Stream 
		{
			get { return strm; }
		}

		private void ExpectType(Type expected) {
			long pos = strm.Position;
			int i = strm.ReadByte();
			// On a mismatch the position is restored, letting the caller try another Read method
			// on the same value.
			if (i != (int)expected) {
				// reset stream to previous position
				strm.Position = pos;
				throw new Exception("Unexpected type " + i + ". Expected type " + expected);
			}
		}

		public bool VerifySequence(Type[] types) {
			// Succeeds only when every listed type matches in order. An empty list always returns
			// true.
			return CompareSequence(types) == types.Length;
		}

		public int CompareSequence(Type[] types) {
			// save the current stream position
			long pos = strm.Position;
			int max = 0;
			// Each matched value is fully read so the next peek lands on the following value. The
			// original position is restored afterwards even if the types differ.
			foreach (Type t in types) {
				// see if the next block in the stream 
				Type n = PeekType();
				if (t != n) {
					break;
				}
				max++;
				// skip this type
				object dummy = ReadObject();
			}

			// reposition the stream to where it was when we started
			strm.Position = pos;

			// if max is the length of the supplied array, then our
			// verification succeeded!
			return max;
		}

		public override string ToString() {
			// Values are read from the current position, which is restored afterwards, so this
			// does not consume them.
			long pos = strm.Position;
			StringBuilder msg = new StringBuilder((int)strm.Length);
			object obj = null;
			try {
				while ((obj = ReadObject()) != null) {
					msg.Append("{").Append(obj.GetType().ToString()).Append(": ").Append(obj.ToString()).Append("}");
				}
			} catch (Exception e) {
				Engine.SuspiciousException(e);
			}
			strm.Position = pos;
			return msg.ToString();
		}
	}
}
