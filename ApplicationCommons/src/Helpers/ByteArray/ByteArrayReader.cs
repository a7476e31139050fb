/*
 * Reads a byte array in order through a forward-only cursor: each read returns data starting at
 * CurrentPosition and then advances it by the bytes consumed, so calls must follow the data's
 * layout. Integers are decoded little-endian, and text uses the supplied encoding, or code page
 * 1251 when none is given.
 */
using System;
using System.Text;

namespace com.aldalin.brasalordriver.ApplicationCommons.Helpers.ByteArray
{
    public class ByteArrayReader
    {
        protected byte[] Source { get; set; }

        public static Encoding DefaultEncoding
        {
            get
            {
                return Encoding.GetEncoding(1251);
            }
        }

        public Encoding Encoding
        {
            get; protected set;
        }

        public int CurrentPosition
        {
            get; protected set;
        }

        public ByteArrayReader(byte[] source)
            : this(source, null) { }

        public ByteArrayReader(byte[] source, Encoding encoding)
        {
            Source = source;
            Encoding = encoding ?? DefaultEncoding;
        }

        public byte[] ReadBytes(int length)
        {
            var bytes = new byte[length];

            // Throws before the cursor moves if fewer than length bytes remain.
            Array.Copy(Source, CurrentPosition, bytes, 0, length);

            CurrentPosition += length;

            return bytes;
        }

        public byte ReadByte()
        {
            var value = Source[CurrentPosition];

            CurrentPosition += 1;

            return value;
        }

        public byte[] ReadToEnd()
        {
            // Returns an empty array when the cursor is already at the end.
            return ReadBytes(Source.Length - CurrentPosition);
        }

        public long ReadSignedInteger(int length)
        {
            long value = 0;
            int k = 0;

            for (int i = CurrentPosition; i < CurrentPosition + length; i++)
            {
                // Byte k is shifted left by 8*k bits, so bytes 0x34, 0x12 give 0x1234; no sign
                // extension is applied, so lengths below 8 never yield a negative value.
                value += (long)(Source[i] & 0xff) << 8 * k++;
            }

            CurrentPosition += length;

            return value;
        }

        public ulong ReadUnsignedInteger(int length)
        {
            return (ulong)ReadSignedInteger(length);
        }

        public string ReadText(int length)
        {
            var text = Encoding.GetString(Source, CurrentPosition, length);

            CurrentPosition += length;

            return text;
        }

        public string ReadToEndText()
        {
            return Encoding.GetString(ReadToEnd());
        }

    }

}
