/*
 * Wraps SerialPort so a params byte list is written in one call and one byte is read with a
 * timeout; the new ReadTimeout stays set on the port afterwards.
 */
using System.IO.Ports;

namespace com.aldalin.brasalordriver.ApplicationCommons.Helpers
{
	public static class SerialPortExtensions
	{
		public static void Write(this SerialPort port, params byte[] parameters)
		{
			port.Write(parameters, 0, parameters.Length);
		}

		public static byte Read(this SerialPort port, int timeout)
		{
			port.ReadTimeout = timeout;
			return (byte) port.ReadByte();
		}
	}
}
