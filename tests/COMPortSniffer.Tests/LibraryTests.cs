/*
 * Exercises the shared helper library with xUnit: a virtual serial link for timed byte reads,
 * DevExpress editors whose item lists get replaced, little-endian byte conversions, sequential
 * byte reading and writing, QR version and scale selection, numeric ordering of port names,
 * application state lookup, logging and assembly GUID lookup. Each test builds its own objects,
 * except the logging test, which changes the static CommonLogging level and must restore it in a
 * finally block so later tests see Info again.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Text;
using com.aldalin.brasalordriver.ApplicationCommons.Application;
using com.aldalin.brasalordriver.ApplicationCommons.Application.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Application.States;
using com.aldalin.brasalordriver.ApplicationCommons.Helpers;
using com.aldalin.brasalordriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.brasalordriver.ApplicationCommons.XtraEditors;
using com.aldalin.brasalordriver.COMPortSniffer;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using NLog;
using Xunit;

namespace com.aldalin.brasalordriver.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void SerialPortExtensionsWriteBytesAndReadOneByteWithATimeout()
        {
            // The using blocks dispose the program-end port before the virtual link it was opened
            // on.
            using (var links = new VirtualLinks())
            using (var programEnd = new System.IO.Ports.SerialPort(links.HostPort))
            {
                programEnd.Open();
                // Bytes written on the host side arrive at the program end in order, so each
                // Read(1000) returns one byte.
                links.Host.Write(0x02, 0x10);
                Assert.Equal(new byte[] { 0x02, 0x10 }, new[] { programEnd.Read(1000), programEnd.Read(1000) });

                // With nothing left to read, Read(300) must throw only after roughly its timeout;
                // the 250 to 3000 ms range rejects an immediate failure while leaving slack for
                // slow machines.
                var watch = Stopwatch.StartNew();
                Assert.Throws<TimeoutException>(() => programEnd.Read(300));
                Assert.InRange(watch.ElapsedMilliseconds, 250, 3000);
            }
        }

        [Fact]
        public void EditorExtensionsReplaceTheItems()
        {
            var comboBox = new ComboBoxEdit();
            // SetDataSource returns the same editor, so calls can be chained, and a second call
            // replaces the items rather than appending to them.
            Assert.Same(comboBox, comboBox.SetDataSource(new[] { 1, 2, 3 }));
            comboBox.SetDataSource(new[] { "COM1", "COM2" });
            Assert.Equal(new object[] { "COM1", "COM2" }, comboBox.Properties.Items.Cast<object>());

            var radioGroup = new RadioGroup();
            // The item factory turns each value into a RadioGroupItem; after the second call only
            // the values 4 and 5 remain.
            radioGroup.SetDataSource(new[] { 1, 2, 3 }, x => new RadioGroupItem(x, "item " + x));
            radioGroup.SetDataSource(new[] { 4, 5 }, x => new RadioGroupItem(x, "item " + x));
            Assert.Equal(new object[] { 4, 5 }, radioGroup.Properties.Items.Select(x => x.Value));
        }

        [Fact]
        public void ByteArrayHelperZeroPadsLittleEndianWithoutSignExtension()
        {
            // A short input is zero-padded, so the single byte 0xFF becomes 255, while a full
            // two-byte 0xFFFF read as Int16 gives -1.
            Assert.Equal(255, new byte[] { 0xFF }.ToInt32());
            Assert.Equal(-1, new byte[] { 0xFF, 0xFF }.ToInt16());
            Assert.Equal(0x1234, new byte[] { 0x34, 0x12 }.ToUInt16());
            Assert.Equal(0x12345678u, new byte[] { 0x78, 0x56, 0x34, 0x12 }.ToUInt32());
            // Four 0xFF bytes read as Int64 give 0xFFFFFFFF rather than -1, because the padding is
            // not sign-extended.
            Assert.Equal(0xFFFFFFFFL, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }.ToInt64());
            Assert.Equal(ulong.MaxValue, Enumerable.Repeat((byte)0xFF, 8).ToArray().ToUInt64());
            // Five bytes do not fit an Int32, so the conversion throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new byte[5].ToInt32());
        }

        [Fact]
        public void ReaderReadsFieldsInSequence()
        {
            // Position trace: one byte, then two, puts the reader at 3; four more puts it at 7;
            // two text bytes at 9; the last four bytes end it at 13.
            var reader = new ByteArrayReader(new byte[] { 0x01, 0x34, 0x12, 0xFF, 0xFF, 0xFF, 0xFF, 0xCF, 0xF0, 0xE8, 0xE2, 0xE5, 0xF2 });
            Assert.Equal(0x01, reader.ReadByte());
            Assert.Equal(0x1234, reader.ReadSignedInteger(2));
            Assert.Equal(3, reader.CurrentPosition);
            Assert.Equal(0xFFFFFFFFul, reader.ReadUnsignedInteger(4));
            Assert.Equal("Пр", reader.ReadText(2));
            Assert.Equal("ивет", reader.ReadToEndText());
            Assert.Equal(13, reader.CurrentPosition);
            // At the end, ReadToEnd returns an empty array, whereas ReadByte throws.
            Assert.Empty(reader.ReadToEnd());
            Assert.Throws<IndexOutOfRangeException>(() => reader.ReadByte());
        }

        [Fact]
        public void WriterPadsTruncatesAndPacksBits()
        {
            // Trace: 01 02 padded to four bytes, 03 04 05 truncated to two, 0x0102 and 0x0A0B
            // written low byte first, two text bytes in code page 1251, ten bits packed into 01 02
            // (bit 0 of the first byte, bit 1 of the second), then EE.
            var bytes = new ByteArrayWriter(Encoding.GetEncoding(1251))
                .WriteBytes(new byte[] { 0x01, 0x02 }, 4)
                .WriteBytes(new byte[] { 0x03, 0x04, 0x05 }, 2)
                .WriteUInteger(0x0102, 2)
                .WriteUShort(0x0A0B)
                .WriteText("Пр")
                .WriteBitArray(new[] { true, false, false, false, false, false, false, false, false, true })
                .WriteByte(0xEE)
                .ToArray();
            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x00, 0x03, 0x04, 0x02, 0x01, 0x0B, 0x0A, 0xCF, 0xF0, 0x01, 0x02, 0xEE }, bytes);
            // A BitArray built from bytes is written back as the same bytes.
            Assert.Equal(new byte[] { 0xFF, 0x00 }, new ByteArrayWriter().WriteBitArray(new BitArray(new byte[] { 0xFF, 0x00 })).ToArray());
        }

        [Fact]
        public void QRVersionIsTheSmallestThatHoldsTheLengthAndScaleFits()
        {
            // An empty payload fits version 1, 10 and 14 bytes need version 2, 1273 bytes is the
            // most version 40 holds, and one more byte throws.
            Assert.Equal(1, QRCodeHelper.GetQRResolutionDescription(new byte[0]).Version);
            Assert.Equal(2, QRCodeHelper.GetQRResolutionDescription(new byte[10]).Version);
            Assert.Equal(2, QRCodeHelper.GetQRResolutionDescription(new byte[14]).Version);
            Assert.Equal(40, QRCodeHelper.GetQRResolutionDescription(new byte[1273]).Version);
            Assert.Throws<NotSupportedException>(() => QRCodeHelper.GetQRResolutionDescription(new byte[1274]));

            var version2 = QRCodeHelper.GetQRResolutionDescription(new byte[10]);
            // For the version 2 description the scale is 8 for 200, 0 for 24, 6 for (200, 150) and
            // 1 for (200, 10).
            Assert.Equal(new[] { 8, 0, 6, 1 }, new[] { version2.GetOptimalScaleToFit(200), version2.GetOptimalScaleToFit(24),
                version2.GetOptimalScaleToFit(200, 150), version2.GetOptimalScaleToFit(200, 10) });
        }

        [Fact]
        public void OrderAsNumericPutsPrefixedNumbersFirstInNumericOrder()
        {
            // Names whose prefix matches regardless of case come first and are sorted by number,
            // so 2, 3, 10; COMX follows them and LPT1 comes last.
            Assert.Equal(new[] { "COM2", "com3", "COM10", "COMX", "LPT1" }, new[] { "COM10", "LPT1", "COMX", "com3", "COM2" }.OrderAsNumeric("COM"));
        }

        [Fact]
        public void ApplicationStatesCompareByCodeAndReportStartedOrStopped()
        {
            // Lookup by code is case-sensitive and rejects a null code.
            Assert.Same(ApplicationState.ErrorOccured, ApplicationState.GetByCode("APP_ERROR"));
            Assert.Null(ApplicationState.GetByCode("app_error"));
            Assert.Throws<ArgumentNullException>(() => ApplicationState.GetByCode(null));
            Assert.Equal(5, ApplicationState.Values.Count);
            Assert.True(ApplicationState.Stopped != null && !ApplicationState.Stopped.Equals((object)"APP_STOPPED"));

            // Starting and Started count as started; a null state counts as stopped and not
            // started, like ErrorOccured.
            Assert.Equal(new[] { true, true, false, false }, new[] { ApplicationState.Starting, ApplicationState.Started, ApplicationState.ErrorOccured, null }.Select(x => x.Started()));
            Assert.Equal(new[] { false, true, true }, new[] { ApplicationState.Started, ApplicationState.ErrorOccured, null }.Select(x => x.Stopped()));
            Assert.True(ApplicationState.ErrorOccured.ErrorOccured());
            // The extensions accept a null state and return null.
            Assert.Null(((ApplicationState)null).Code());
            Assert.Null(ApplicationStateExtensions.Description(null));
        }

        [Fact]
        public void CommonLoggingReportsAMissingFileAndRefusesOtherLevels()
        {
            var log = TestLog.Capture();
            CommonLogging<Program>.LogConfiguration("missing.config");
            Assert.Contains("Файл missing.config не найден", log.Lines().Single());

            // At Warn level LogApplicationStop throws NotSupportedException.
            CommonLogging<Program>.LogLevel = LogLevel.Warn;
            try
            {
                Assert.Throws<NotSupportedException>(() => CommonLogging<Program>.LogApplicationStop());
            }
            finally
            {
                CommonLogging<Program>.LogLevel = LogLevel.Info;
            }
        }

        [Fact]
        public void ApplicationGuidIsEmptyForAnAssemblyWithoutOne()
        {
            Assert.Equal("6c1e2f5a-3d4b-4f8e-9a27-5b0c8d1e7f43", ApplicationInfo<Program>.ApplicationGuid);
            // An assembly without a Guid attribute yields an empty string.
            Assert.Equal(string.Empty, ApplicationInfo<LibraryTests>.ApplicationGuid);
        }
    }
}
