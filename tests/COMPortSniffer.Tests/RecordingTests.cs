using System.Linq;
using com.aldalin.brasalordriver.ApplicationCommons.Application.States;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain;
using Xunit;

namespace com.aldalin.brasalordriver.Tests
{
    public class RecordingTests
    {
        /// <summary>
        /// Six edge and control bytes followed by all 256 byte values, 262 bytes in all, so any
        /// byte the relay dropped or changed would fail the comparison.
        /// </summary>
        private static readonly byte[] HostBytes = new byte[] { 0x00, 0x0A, 0x0D, 0x11, 0x13, 0xFF }.Concat(Enumerable.Range(0, 256).Select(x => (byte)x)).ToArray();

        /// <summary>
        /// Formats bytes the way the traffic log column shows them; for example, {0x06, 0xFE} gives
        /// "06 FE".
        /// </summary>
        private static string Hex(byte[] bytes)
        {
            return string.Join(" ", bytes.Select(x => x.ToString("X2")));
        }

        [Fact]
        public void RelaysBothWaysAndLogsOneLinePerPortRun()
        {
            using (var links = new VirtualLinks())
            {
                // The port names point at the program's ends of the two links; the test's own Host
                // and Device ports sit at the other ends.
                TestSettings.Use("HostConfiguration.COMPortName", links.HostPort, "DeviceConfiguration.COMPortName", links.DevicePort, "LastMessage.WritingTimeout", "200");
                var log = TestLog.Capture();
                var manager = new ApplicationManager();
                try
                {
                    manager.StartListening();
                    Assert.Equal(ApplicationState.Started, manager.CurrentState);

                    // Two chunks from the host: relayed unchanged, logged as one line after the silence.
                    links.Host.Write(HostBytes, 0, 100);
                    // The pause splits the host data into two writes; the assertions below expect
                    // both to arrive in a single traffic line.
                    System.Threading.Thread.Sleep(50);
                    links.Host.Write(HostBytes, 100, HostBytes.Length - 100);
                    Assert.Equal(HostBytes, VirtualLinks.Receive(links.Device, HostBytes.Length));
                    // Waits with the message loop pumped until the host's traffic line appears,
                    // since it is written only after the silence that follows the data.
                    Assert.True(TestUi.PumpUntil(() => log.Lines().Any(x => x.StartsWith("INFO|" + links.HostPort + " | "))));

                    links.Device.Write(new byte[] { 0x06, 0xFE }, 0, 2);
                    Assert.Equal(new byte[] { 0x06, 0xFE }, VirtualLinks.Receive(links.Host, 2));
                }
                finally
                {
                    // Stopping in finally releases the program's ports before VirtualLinks
                    // disposes its own ends.
                    manager.StopListening();
                }

                // Splitting a traffic line on '|' gives level, port, first time, last time and hex
                // data, so indices 1 to 4 are the columns checked below.
                var traffic = log.Lines().Where(x => x.Contains(" | ")).Select(x => x.Split('|')).ToArray();
                // Two lines: the two host writes merged into one, plus the device's two-byte
                // reply.
                Assert.Equal(2, traffic.Length);
                Assert.Equal(new[] { links.HostPort, links.DevicePort }, traffic.Select(x => x[1].Trim()));
                Assert.Equal(Hex(HostBytes), traffic[0][4].Trim());
                Assert.Equal("06 FE", traffic[1][4].Trim());
                // The first time column of the host line must not be later than the second.
                Assert.True(System.TimeSpan.Parse(traffic[0][2]) <= System.TimeSpan.Parse(traffic[0][3]));
            }
        }

        [Fact]
        public void PortThatCannotBeOpenedEndsInErrorAndStartWorksAgainAfterFixingIt()
        {
            using (var links = new VirtualLinks())
            {
                // Appending .missing names a path that does not exist, so opening the host port
                // fails.
                TestSettings.Use("HostConfiguration.COMPortName", links.HostPort + ".missing", "DeviceConfiguration.COMPortName", links.DevicePort);
                var log = TestLog.Capture();
                var manager = new ApplicationManager();
                try
                {
                    manager.StartListening();
                    // The failure is expected to set ErrorOccured and to log at ERROR level.
                    Assert.True(TestUi.PumpUntil(() => manager.CurrentState == ApplicationState.ErrorOccured));
                    Assert.Contains(log.Lines(), x => x.StartsWith("ERROR|"));

                    // Use makes a new Default; the same manager is then expected to start with the
                    // corrected names.
                    TestSettings.Use("HostConfiguration.COMPortName", links.HostPort, "DeviceConfiguration.COMPortName", links.DevicePort);
                    manager.StartListening();
                    Assert.Equal(ApplicationState.Started, manager.CurrentState);
                    manager.StopListening();
                    Assert.Equal(ApplicationState.Stopped, manager.CurrentState);

                    // A start after a stop must reopen the ports, as the device byte reaching the
                    // host shows.
                    manager.StartListening();
                    Assert.Equal(ApplicationState.Started, manager.CurrentState);
                    links.Device.Write(new byte[] { 0x42 }, 0, 1);
                    Assert.Equal(new byte[] { 0x42 }, VirtualLinks.Receive(links.Host, 1));
                }
                finally
                {
                    manager.StopListening();
                }
            }
        }
    }
}
