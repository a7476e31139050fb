/*
 * Exposes the sniffer's settings as typed properties, each mapped to one dotted key that is read
 * and written through the base class's GetValue and SetValue. The constructor registers every key
 * with a validator instance, or none, and an initial value. Default builds a single instance on
 * first use from the executable's configuration file, and Save flushes that instance and reloads
 * the appSettings section so later reads through ConfigurationManager see the stored values.
 */
using System.Configuration;
using System.Windows.Forms;
using com.aldalin.brasalordriver.ApplicationCommons.Settings;
using com.aldalin.brasalordriver.ApplicationCommons.Settings.Validators;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings.Validators;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings
{
    public class ApplicationSettings : AbstractApplicationSettings
    {
        #region Members

        /// <summary>
        /// Filled by Default on first access and reused afterwards.
        /// </summary>
        protected static ApplicationSettings default_instance;
        #endregion

        #region Properties

        /// <summary>
        /// Getter and setter must use the same key string as the matching AddDescription call in
        /// the constructor.
        /// </summary>
        public string HostCOMPortName
        {
            get
            {
                return (string) GetValue("HostConfiguration.COMPortName");
            }
            set
            {
                SetValue("HostConfiguration.COMPortName", value);
            }
        }

        public int HostBaudRate
        {
            get
            {
                return (int)GetValue("HostConfiguration.BaudRate");
            }
            set
            {
                SetValue("HostConfiguration.BaudRate", value);
            }
        }

        public int HostReadTimeout
        {
            get
            {
                // Used as SerialPort.ReadTimeout in milliseconds, which is how long each host read
                // blocks before the reader loop checks its stop flags again.
                return (int)GetValue("HostConfiguration.ReadTimeout");
            }
            set
            {
                SetValue("HostConfiguration.ReadTimeout", value);
            }
        }

        public int HostWriteTimeout
        {
            get
            {
                // Used as SerialPort.WriteTimeout in milliseconds for the writes that forward
                // device bytes to the host; a timeout there ends the session with an error.
                return (int)GetValue("HostConfiguration.WriteTimeout");
            }
            set
            {
                SetValue("HostConfiguration.WriteTimeout", value);
            }
        }

        public string DeviceCOMPortName
        {
            get
            {
                return (string)GetValue("DeviceConfiguration.COMPortName");
            }
            set
            {
                SetValue("DeviceConfiguration.COMPortName", value);
            }
        }

        public int DeviceBaudRate
        {
            get
            {
                return (int)GetValue("DeviceConfiguration.BaudRate");
            }
            set
            {
                SetValue("DeviceConfiguration.BaudRate", value);
            }
        }

        public bool DeviceDtrEnable
        {
            get
            {
                // Only the device port applies this value.
                return (bool)GetValue("DeviceConfiguration.DtrEnable");
            }
            set
            {
                SetValue("DeviceConfiguration.DtrEnable", value);
            }
        }

        public int DeviceReadTimeout
        {
            get
            {
                return (int)GetValue("DeviceConfiguration.ReadTimeout");
            }
            set
            {
                SetValue("DeviceConfiguration.ReadTimeout", value);
            }
        }

        public int DeviceWriteTimeout
        {
            get
            {
                return (int)GetValue("DeviceConfiguration.WriteTimeout");
            }
            set
            {
                SetValue("DeviceConfiguration.WriteTimeout", value);
            }
        }

        public int LastMessageWritingTimeout
        {
            get
            {
                // Idle time in milliseconds after which the log writer in ApplicationManager
                // writes the entry it is still building.
                return (int)GetValue("LastMessage.WritingTimeout");
            }
            set
            {
                SetValue("LastMessage.WritingTimeout", value);
            }
        }
        #endregion

        #region Constructors

        protected ApplicationSettings(Configuration configuration)
            : base(configuration)
        {
            AddDescription("HostConfiguration.COMPortName", new COMPortNameValidator(), "[UNDEFINED]");
            // Baud rates start at 115200, one of the rates BaudRateValueValidator accepts; the
            // timeout values are in milliseconds.
            AddDescription("HostConfiguration.BaudRate", new BaudRateValueValidator(), 115200);
            AddDescription("HostConfiguration.ReadTimeout", new TimeoutValueValidator(), 100);
            AddDescription("HostConfiguration.WriteTimeout", new TimeoutValueValidator(), 200);

            AddDescription("DeviceConfiguration.COMPortName", new COMPortNameValidator(), "[UNDEFINED]");
            AddDescription("DeviceConfiguration.BaudRate", new BaudRateValueValidator(), 115200);
            // DtrEnable is registered with a null validator, unlike every other key here.
            AddDescription("DeviceConfiguration.DtrEnable", null, false);
            AddDescription("DeviceConfiguration.ReadTimeout", new TimeoutValueValidator(), 100);
            AddDescription("DeviceConfiguration.WriteTimeout", new TimeoutValueValidator(), 200);

            // With 500 ms the log writer waits about half a second of silence, checked in 100 ms
            // steps, before writing a pending entry.
            AddDescription("LastMessage.WritingTimeout", new TimeoutValueValidator(), 500);
        }
        #endregion
        
        #region Static members

        public static ApplicationSettings Default
        {
            get
            {
                if (default_instance == null)
                {
                    // ConfigurationUserLevel.None opens the configuration file of the running
                    // executable rather than a per-user file.
                    var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    default_instance = new ApplicationSettings(configuration);
                }

                return default_instance;
            }
        }

        public static void Save()
        {
            Default.Flush();
            // RefreshSection makes the next read of appSettings through ConfigurationManager
            // reload it from the file instead of using the cached copy.
            ConfigurationManager.RefreshSection("appSettings");
        }
        #endregion
    }
}
