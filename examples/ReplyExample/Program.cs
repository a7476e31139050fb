/*
 * Writes a reply as one byte, a four-byte unsigned number, an eight-byte field and text, then
 * reads it back with the same widths in the same order. The QR version is then chosen for the
 * whole reply array. Any change to a write needs the matching change to its read.
 */
using System;
using System.Text;
using com.aldalin.brasalordriver.ApplicationCommons.Helpers;
using com.aldalin.brasalordriver.ApplicationCommons.Helpers.ByteArray;

namespace com.aldalin.brasalordriver.Examples
{
	/// <summary>
	/// Builds a device reply with ByteArrayWriter, reads it back field by field with ByteArrayReader
	/// and picks the QR version that holds it.
	/// </summary>
	public static class ReplyExample
	{
		public static void Main()
		{
			// UTF-8 without a byte order mark lets the Cyrillic text print on the console.
			Console.OutputEncoding = new UTF8Encoding(false);

			var reply = new ByteArrayWriter(ByteArrayReader.DefaultEncoding)
				.WriteByte(0x02)
				.WriteUInteger(1234, 4)
				.WriteBytes(Encoding.ASCII.GetBytes("ID42"), 8)
				.WriteText("Привет")
				.ToArray();
			Console.WriteLine("Reply:   {0}", BitConverter.ToString(reply));

			var reader = new ByteArrayReader(reply);
			Console.WriteLine("Command: {0}", reader.ReadByte());
			Console.WriteLine("Number:  {0}", reader.ReadUnsignedInteger(4));
			// The field is eight bytes wide and holds four ASCII bytes, so TrimEnd removes any
			// trailing zero bytes.
			Console.WriteLine("Id:      {0}", Encoding.ASCII.GetString(reader.ReadBytes(8)).TrimEnd('\0'));
			Console.WriteLine("Text:    {0}", reader.ReadToEndText());

			var qr = QRCodeHelper.GetQRResolutionDescription(reply);
			// {1} is used twice, so ModuleSize prints as both width and height.
			Console.WriteLine("QR:      version {0}, {1}x{1} modules, scale {2} for 200 px", qr.Version, qr.ModuleSize, qr.GetOptimalScaleToFit(200));
		}
	}
}
