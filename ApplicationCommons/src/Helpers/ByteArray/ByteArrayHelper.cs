/*
 * Extension methods that copy a byte array into a fixed-width buffer and read it with BitConverter
 * in machine byte order. Shorter inputs are zero-filled after the copied bytes, so on a
 * little-endian machine { 0x01 } gives 1 from ToInt32. A source longer than the width makes CopyTo
 * throw ArgumentException.
 */
using System;

namespace com.aldalin.brasalordriver.ApplicationCommons.Helpers.ByteArray
{
	public static class ByteArrayHelper
	{
		public static ulong ToUInt64(this byte[] source)
		{
			var dataValue = new byte[8];
			source.CopyTo(dataValue, 0);
			return BitConverter.ToUInt64(dataValue, 0);
		}

		public static long ToInt64(this byte[] source)
		{
			var dataValue = new byte[8];
			source.CopyTo(dataValue, 0);
			return BitConverter.ToInt64(dataValue, 0);
		}

		public static uint ToUInt32(this byte[] source)
		{
			var dataValue = new byte[4];
			source.CopyTo(dataValue, 0);
			return BitConverter.ToUInt32(dataValue, 0);
		}

		public static int ToInt32(this byte[] source)
		{
			var dataValue = new byte[4];
			source.CopyTo(dataValue, 0);
			return BitConverter.ToInt32(dataValue, 0);
		}

		public static short ToInt16(this byte[] source)
		{
			var dataValue = new byte[2];
			source.CopyTo(dataValue, 0);
			return BitConverter.ToInt16(dataValue, 0);
		}

		public static ushort ToUInt16(this byte[] source)
		{
			byte[] dataValue = new byte[2];
			source.CopyTo(dataValue, 0);
			return BitConverter.ToUInt16(dataValue, 0);
		}
	}
}
