using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

// The program keeps its settings, log configuration and mutex in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.aldalin.brasalordriver.Tests
{
    /// <summary>
    /// ApplicationSettings over a configuration file of the test's own, made the Default the program reads.
    /// </summary>
    public class TestSettings : ApplicationSettings
    {
        private TestSettings(Configuration configuration) : base(configuration) { }

        public string FilePath { get; private set; }

        /// <summary>
        /// Writes the given appSettings ("key", "value", ...) into a new file and makes it the Default.
        /// </summary>
        public static TestSettings Use(params string[] keyValues)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            var entries = string.Concat(Enumerable.Range(0, keyValues.Length / 2)
                .Select(i => string.Format("<add key=\"{0}\" value=\"{1}\" />", keyValues[2 * i], keyValues[2 * i + 1])));
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" + entries + "</appSettings></configuration>");
            var map = new ExeConfigurationFileMap { ExeConfigFilename = path };
            var settings = new TestSettings(ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None)) { FilePath = path };
            default_instance = settings;
            return settings;
        }

        /// <summary>
        /// The value of the key in the file as it is on disk now, or null.
        /// </summary>
        public string Saved(string key)
        {
            return System.Xml.Linq.XDocument.Load(FilePath).Descendants("add")
                .Where(x => (string)x.Attribute("key") == key).Select(x => (string)x.Attribute("value")).SingleOrDefault();
        }
    }

    public static class TestLog
    {
        /// <summary>
        /// Sends every log message, as "LEVEL|message", to a memory target the test reads.
        /// </summary>
        public static MemoryTarget Capture()
        {
            var target = new MemoryTarget { Layout = "${level:uppercase=true}|${message}" };
            var configuration = new LoggingConfiguration();
            configuration.AddRuleForAllLevels(target);
            LogManager.Configuration = configuration;
            return target;
        }

        public static string[] Lines(this MemoryTarget target)
        {
            return target.Logs.ToArray();
        }
    }

    public static class TestUi
    {
        /// <summary>
        /// Runs the message loop, as Application.Run would, until the condition holds or the time is up.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds = 5000)
        {
            var deadline = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static T Member<T>(object owner, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var type = owner.GetType();
            var field = type.GetField(name, flags);
            return (T)(field != null ? field.GetValue(owner) : type.GetProperty(name, flags).GetValue(owner));
        }
    }

    /// <summary>
    /// The host and the device: two socat null-modem links in a temporary folder, as
    /// stubs/VirtualSerial/virtual-ports.sh makes them. HostPort and DevicePort are the program's
    /// ends; Host and Device are the other ends, opened as serial ports.
    /// </summary>
    public sealed class VirtualLinks : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly System.Diagnostics.Process[] links;

        public VirtualLinks()
        {
            Directory.CreateDirectory(folder);
            links = new[] { Link("ttyS90", "ttyHOST"), Link("ttyS91", "ttyDEVICE") };
            Assert.True(SpinWait.SpinUntil(() => new[] { "ttyS90", "ttyHOST", "ttyS91", "ttyDEVICE" }.All(x => File.Exists(Path.Combine(folder, x))), 5000));
            Host = Open("ttyHOST");
            Device = Open("ttyDEVICE");
        }

        public string HostPort { get { return Path.Combine(folder, "ttyS90"); } }
        public string DevicePort { get { return Path.Combine(folder, "ttyS91"); } }
        public System.IO.Ports.SerialPort Host { get; private set; }
        public System.IO.Ports.SerialPort Device { get; private set; }

        /// <summary>
        /// Reads until count bytes came or the time is up.
        /// </summary>
        public static byte[] Receive(System.IO.Ports.SerialPort port, int count, int milliseconds = 3000)
        {
            var received = new System.Collections.Generic.List<byte>();
            var deadline = DateTime.Now.AddMilliseconds(milliseconds);
            var buffer = new byte[1024];
            while (received.Count < count && DateTime.Now < deadline)
            {
                try
                {
                    received.AddRange(buffer.Take(port.Read(buffer, 0, buffer.Length)));
                }
                catch (TimeoutException) { }
            }
            return received.ToArray();
        }

        private System.Diagnostics.Process Link(string programEnd, string peerEnd)
        {
            var arguments = string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", Path.Combine(folder, programEnd), Path.Combine(folder, peerEnd));
            return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("socat", arguments) { UseShellExecute = false });
        }

        private System.IO.Ports.SerialPort Open(string name)
        {
            var port = new System.IO.Ports.SerialPort(Path.Combine(folder, name), 115200) { ReadTimeout = 100, WriteTimeout = 200 };
            port.Open();
            return port;
        }

        public void Dispose()
        {
            foreach (var port in new[] { Host, Device }.Where(x => x != null))
            {
                port.Dispose();
            }
            foreach (var link in links.Where(x => !x.HasExited))
            {
                link.Kill();
                link.WaitForExit();
            }
            Directory.Delete(folder, true);
        }
    }
}
