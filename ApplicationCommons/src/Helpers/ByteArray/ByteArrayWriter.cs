/*
 * Accumulates bytes in an internal list through chained Write calls and returns a copy with
 * ToArray. Numbers use BitConverter's machine byte order. Text uses the encoding passed in, or
 * Encoding.Default. Bit arrays are packed into whole bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.aldalin.brasalordriver.ApplicationCommons.Helpers.ByteArray
{
	public class ByteArrayWriter
	{
		public ByteArrayWriter()
			: this(null)
		{}

		public ByteArrayWriter(Encoding encoding)
		{
			source = new List<byte>(300);
			this.encoding = encoding ?? Encoding.Default;
		}

		private readonly List<byte> source;
		private readonly Encoding encoding;

		public ByteArrayWriter WriteByte(byte item)
		{
			source.Add(item);
			return this;
		}

		public ByteArrayWriter WriteBytes(byte[] items)
		{
			source.AddRange(items);
			return this;
		}

		public ByteArrayWriter WriteBytes(byte[] items, int length)
		{
			// Pads or truncates to exactly length bytes. Three bytes with length 5 get two
			// trailing zeros, and five bytes with length 3 keep the first three.
			if (items.Length == length)
			{
				return WriteBytes(items);
			}
			else if (items.Length < length)
			{
				var align = new byte[length];
				items.CopyTo(align, 0);
				return WriteBytes(align);
			}
			
			return WriteBytes(items.Take(length).ToArray());
		}

		public ByteArrayWriter WriteUInteger(ulong item, int length)
		{
			// Keeps the first length bytes of the 8-byte value. On little-endian machines these
			// are the low-order bytes, so 0x0102 with length 1 writes 0x02.
			source.AddRange(BitConverter.GetBytes(item).Take(length));
			return this;
		}

		public ByteArrayWriter WriteUShort(ushort item)
		{
			var itemBytes = BitConverter.GetBytes(item);
			source.AddRange(itemBytes);
			return this;
		}

		public ByteArrayWriter WriteText(string text)
		{
			source.AddRange(encoding.GetBytes(text));
			return this;
		}

		public ByteArrayWriter WriteBitArray(bool[] bitArray)
		{
			WriteBitArray(new BitArray(bitArray));
			return this;
		}

		public ByteArrayWriter WriteBitArray(BitArray bitArray)
		{
			var moduleCountModulo = bitArray.Length%8;
			// Rounds up to whole bytes, so 10 bits take 2 bytes and the last byte's unused bits
			// stay zero.
			var resultBytes = new byte[(bitArray.Length/8) + (moduleCountModulo > 0 ? 1 : 0)];
			bitArray.CopyTo(resultBytes, 0);
			source.AddRange(resultBytes);
			return this;
		}

		public byte[] ToArray()
		{
			return source.ToArray();
		}
	}
}
