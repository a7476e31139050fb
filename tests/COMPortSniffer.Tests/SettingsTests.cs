/*
 * Checks SettingsForm and ApplicationSettings against a configuration file written per test. The
 * dialog must show the saved values and fixed lists. OK must write only accepted values, and
 * Cancel must leave the file untouched. Reading falls back to a default per key for missing,
 * rejected or unparsable text. Save leaves rejected values out and reloads what was written.
 */
using System.IO;
using System.IO.Ports;
using System.Linq;
using com.aldalin.brasalordriver.ApplicationCommons.Helpers;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings;
using com.aldalin.brasalordriver.COMPortSniffer.Forms;
using DevExpress.XtraEditors;
using Xunit;

namespace com.aldalin.brasalordriver.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void DialogShowsSavedValuesAndSaveWritesOnlyValidOnes()
        {
            // Only four keys are set; every other setting is read as its default.
            var settings = TestSettings.Use("HostConfiguration.COMPortName", "/dev/ttyS90", "HostConfiguration.BaudRate", "9600",
                "HostConfiguration.ReadTimeout", "300", "DeviceConfiguration.WriteTimeout", "250");
            var log = TestLog.Capture();
            using (var form = new SettingsForm())
            {
                form.Show();
                var hostPort = TestUi.Member<ComboBoxEdit>(form, "cbeHostCOMName");
                var hostBaudRate = TestUi.Member<ComboBoxEdit>(form, "cbeHostBaudRate");
                var hostReadTimeout = TestUi.Member<SpinEdit>(form, "spHostReadTimeout");
                var deviceWriteTimeout = TestUi.Member<SpinEdit>(form, "spDeviceWriteTimeout");
                // The port list is the system's port names ordered by OrderAsNumeric with the
                // "COM" prefix, so the saved /dev/ttyS90 need not be among them.
                Assert.Equal(SerialPort.GetPortNames().OrderAsNumeric("COM"), hostPort.Properties.Items.Cast<string>());
                // Ten fixed baud rates from 2400 to 921600; the saved 9600 is the selected one.
                Assert.Equal(new[] { 2400, 4800, 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 }, hostBaudRate.Properties.Items.Cast<int>());
                Assert.Equal(9600, hostBaudRate.SelectedItem);
                Assert.Equal(new[] { 300m, 250m }, new[] { hostReadTimeout.Value, deviceWriteTimeout.Value });

                hostBaudRate.SelectedItem = 57600;
                hostReadTimeout.Value = 400;
                // A cleared port and a zero write timeout are rejected, so after OK the file still
                // holds /dev/ttyS90 and 250 for them.
                hostPort.SelectedItem = null;
                deviceWriteTimeout.Value = 0;
                // OK saves and hides the dialog.
                TestUi.Member<SimpleButton>(form, "sbOk").PerformClick();
                Assert.False(form.Visible);
            }

            // Traced: the baud rate becomes 57600 and the read timeout 400 from the edits, while
            // the port and write timeout keep their old text because the new values were rejected.
            Assert.Equal(new[] { "57600", "400", "/dev/ttyS90", "250" }, new[] { "HostConfiguration.BaudRate", "HostConfiguration.ReadTimeout",
                "HostConfiguration.COMPortName", "DeviceConfiguration.WriteTimeout" }.Select(settings.Saved));
            Assert.Contains(log.Lines(), x => x.Contains("|Записываем содержимое конфигурационного файла"));
        }

        [Fact]
        public void CancelClosesTheDialogWithoutWriting()
        {
            var settings = TestSettings.Use("HostConfiguration.ReadTimeout", "300");
            // The raw file text is kept so that the comparison below catches any write at all.
            var before = File.ReadAllText(settings.FilePath);
            using (var form = new SettingsForm())
            {
                form.Show();
                TestUi.Member<SpinEdit>(form, "spHostReadTimeout").Value = 400;
                TestUi.Member<SimpleButton>(form, "sbCancel").PerformClick();
                Assert.False(form.Visible);
            }
            Assert.Equal(before, File.ReadAllText(settings.FilePath));
            // The kept setting is still 300, so the edit to 400 in the dialog did not reach the
            // settings object.
            Assert.Equal(300, settings.HostReadTimeout);
        }

        [Fact]
        public void ReadFallsBackToTheDefaultForMissingInvalidAndUnparsableValues()
        {
            // Traced fallbacks: the empty port gives [UNDEFINED], 14400 is not in the rate list
            // and gives 115200, 0 gives 100, "abc" gives 200, and the missing device read timeout
            // gives 100. DtrEnable "true", the device port and 600000 are taken as they are.
            var settings = TestSettings.Use("HostConfiguration.COMPortName", "", "HostConfiguration.BaudRate", "14400",
                "HostConfiguration.ReadTimeout", "0", "HostConfiguration.WriteTimeout", "abc", "DeviceConfiguration.DtrEnable", "true",
                "DeviceConfiguration.COMPortName", "/dev/ttyS91", "LastMessage.WritingTimeout", "600000");
            Assert.Equal("[UNDEFINED]", settings.HostCOMPortName);
            Assert.Equal(115200, settings.HostBaudRate);
            Assert.Equal(100, settings.HostReadTimeout);
            Assert.Equal(200, settings.HostWriteTimeout);
            Assert.Equal(100, settings.DeviceReadTimeout);
            Assert.True(settings.DeviceDtrEnable);
            Assert.Equal("/dev/ttyS91", settings.DeviceCOMPortName);
            Assert.Equal(600000, settings.LastMessageWritingTimeout);
        }

        [Fact]
        public void SaveWritesAcceptedValuesLeavesRejectedOnesOutAndReloads()
        {
            // The file starts with only WriteTimeout 300; the changes below mix accepted and
            // rejected values.
            var settings = TestSettings.Use("HostConfiguration.WriteTimeout", "300");
            settings.HostBaudRate = 9600;
            settings.HostWriteTimeout = 0;
            settings.DeviceDtrEnable = true;
            settings.DeviceCOMPortName = null;
            // Expected result: 9600 and True are written, the zero write timeout is left out so
            // 300 stays, the null port name has no value, and the absent WritingTimeout is written
            // as its default 500.
            ApplicationSettings.Save();

            Assert.Equal(new[] { "9600", "300", "True", null, "500" }, new[] { "HostConfiguration.BaudRate", "HostConfiguration.WriteTimeout",
                "DeviceConfiguration.DtrEnable", "DeviceConfiguration.COMPortName", "LastMessage.WritingTimeout" }.Select(settings.Saved));
            // After the reload, the settings object shows the file's 300, and the missing port
            // name reads as [UNDEFINED].
            Assert.Equal(300, settings.HostWriteTimeout);
            Assert.Equal("[UNDEFINED]", settings.DeviceCOMPortName);
        }
    }
}
