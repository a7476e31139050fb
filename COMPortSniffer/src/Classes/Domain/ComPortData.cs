/*
 * Holds one chunk read from a serial port: its port name, session time mark, buffer and valid byte
 * count.
 */
using System;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain
{
    public class ComPortData
    {
        #region Properties

        public string Source { get; set; }
        public TimeSpan TimeMark { get; set; }
        public byte[] Buffer { get; set; }
        public int Received { get; set; }
        #endregion
    }
}
