using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Xml.Serialization;
namespace TagTool {
    /// <summary>
    /// General application settings.
    /// </summary>
    public class SettingsGeneral : SettingsBase {
        /// <summary>
        /// General setting to control wether the wizard is to be shown at startup (XmlIgnore!).
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DisplayName("Show Startup Wizard")]
        [Category(" General"), Description("Shows the startup wizard when running the application.")]
        public bool ShowStartupWizard { get { return false; } set {} }
        /// <summary>
        /// General setting to control wether the application is to be started when the user logs on.
        /// </summary>
        [DisplayName("Start with Windows")]
        [Category(" General"), Description("Automatically start the application when the user logs on.")]
        public bool RunWithWindows { get; set; }
        /// <summary>
        /// General setting to control wether the application is to be started minimized.
        /// </summary>
        [DisplayName("Start Minimized")]
        [Category(" General"), Description("Start the application minimized to the system tray.")]
        public bool RunMinimized { get; set; }
        /// <summary>
        /// General setting to control wether the application is to be started as administrator.
        /// </summary>
        [DisplayName("Start as Administrator")]
        [Category(" General"), Description("Always start the application with administrative privileges. Needed when sending keyboard inputs to applications running with admin privileges.")]
        public bool RunAsAdmin { get; set; }
        /// <summary>
        /// General setting to control wether the application is allowed to retrieve version information from the internet.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Check Online for New Versions")]
        [Category(" General"), Description("Automatically checks for new software and firmware versions on startup.")]
        public bool OnlineVersionCheck { get; set; }

        /// <summary>
        /// General setting to control the minimal RSSI value for a wireless device to be listed in a scan.
        /// </summary>
        [DisplayName("Minimal Scan RSSI Value")]
        [Category(" Wireless Devices"), Description("[dBm] Minimal RSSI value for a wireless device (Trackbox) to be listed in a wireless device scan.")]
        public int WirelessScanMinDbm { get; set; }
        /// <summary>
        /// General setting to control wether to automatically retrieve values from a wireless device on the devices' selection in the device list.
        /// </summary>
        [DisplayName("Retrieve Values on Selection")]
        [Category(" Wireless Devices"), Description("Automatically try to retrieve all values from a wireless device once it gets selected in the device list.")]
        public bool WirelessRetrievalOnSelection { get; set; }
        /// <summary>
        /// General setting to control the timestamp format in the detection logs.
        /// </summary>
        [DisplayName("Time Format")]
        [Category("Detections"), Description("Date/Time format for detections. Examples: " +
                                            "dd.MM.yyyy HH:mm:ss.fff" + "  " +
                                            "yyyy-MM-dd HH:mm:ss.fff" + "   " +
                                            "MM/dd/yyyy HH:mm:ss.fff")]
        public string DetectionTimeFormat { get; set; }
        /// <summary>
        /// General setting to control the time interval (in ms) of how long a detection is active.
        /// </summary>
        [DisplayName("Detection Active Duration")]
        [Category("Detections"), Description("[s] Duration a detection is considered to be active and highlighted in green in the list. If a passive detection is registered within this interval, it gets merged with the previous one.")]
        public int TagDetectionTimeout { get; set; }
        /// <summary>
        /// General setting to control the time interval (in ms) of how long a transferred detection is highlighted.
        /// </summary>
        [DisplayName("Detection Transfer Duration")]
        [Category("Detections"), Description("[s] Duration a detection is highlighted in blue after being transferred from the reader device to the TagTool.")]
        public int TransferTimeout { get; set; }
        /// <summary>
        /// General setting to control the voltage level (in V) of when a active tag's battery should be considered low.
        /// </summary>
        [DisplayName("Active Tag Battery Warning")]
        [Category("Detections"), Description("[V] Voltage threshold below which a battery warning is displayed.")]
        public float MinBatteryVoltage { get; set; }
        /// <summary>
        /// General setting to enable/disable a system sound (windows beep) when a detection is registered.
        /// </summary>
        [DisplayName("Computer Detection Beep")]
        [Category("Detections"), Description("Plays a beep sound on this computer on a new detection.")]
        public bool DetectionBeep { get; set; }
        /// <summary>
        /// General setting to control the printer used for printing bib numbers.
        /// </summary>
        [Editor(Type = PropertyEditorType.PrinterName)]
        [DisplayName("Printer")]
        [Category("Printing")]
        public string PrinterName { get; set; }
        /// <summary>
        /// General setting to control numeric offset in x-direction for bib printing.
        /// </summary>
        [DisplayName("Offset X")]
        [Category("Printing")]
        public int OffsetX { get; set; }
        /// <summary>
        /// General setting to control numeric offset in y-direction for bib printing.
        /// </summary>
        [DisplayName("Offset Y")]
        [Category("Printing")]
        public int OffsetY { get; set; }

        /// <summary>
        /// General setting to enable/disable auto-shutdown of UHF devices when the used PC gets shut down (XmlIgnore!).
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DisplayName("Turn Off Active Devices on Shutdown")]
        [Category("Devices")]
        [Description("Automatically turns off syrelor Active Boxes when the computer running this application is shut down and the USB power is cut.")]
        public bool AutoShutdownDevices { get; set; }

        /// <summary>
        /// General setting to control which events are written to the internal log file.
        /// </summary>
        [DisplayName("Log Level")]
        [Category("Troubleshooting"), Description("Determines which events are written in the internal log file. Please note 'Extensive' generates lots of data.")]
        public DbgLevel LogLevel { get; set; }

        /// <summary>
        /// General setting to control the readout interval (in ms) of the comm port.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Detection Readout Interval")]
        [Category("Advanced"), Description("In ms.")]
        public int ReadInterval { get; set; }
        /// <summary>
        /// General setting to control the device update interval (in ms) of visually displaying transponders.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Device Update Interval")]
        [Category("Advanced"), Description("In ms.")]
        public int DeviceUpdateInterval { get; set; }

        /// <summary>
        /// Initializes a new instance of this class using the default values.
        /// </summary>
        public SettingsGeneral() {
            // application.settings file defaults
            DetectionTimeFormat = "dd.MM.yyyy HH:mm:ss.fff";
            // Compared directly against elapsed milliseconds in Detection.IsDetecting and
            // IsSimilar, so 1000 means one second even though the property grid shows the unit as
            // seconds.
            TagDetectionTimeout = 1000;
            // Compared against elapsed milliseconds in Detection.IsRecentlyTransferred, so 500
            // keeps a transferred row highlighted for half a second.
            TransferTimeout = 500;

            // only stored in settings (user.settings) file
            ShowStartupWizard = true;
            // The getter of ShowStartupWizard always returns false, so the assignment just above
            // it has no effect.
            RunWithWindows = false;
            RunMinimized = false;
            RunAsAdmin = false;
            // OnlineVersionCheck is hidden from the property grid, so this default can only change
            // through the stored settings file.
            OnlineVersionCheck = true;

            // advanced
            ReadInterval = 100;
            // ReadInterval and DeviceUpdateInterval are in milliseconds and are not browsable, so
            // users cannot edit them in the grid.
            DeviceUpdateInterval = 5000;

            // printing
            PrinterName = new PrinterSettings().PrinterName;

            // Voltage threshold in volts, matched against battery values that ParseAscii builds
            // from tenths of a volt.
            MinBatteryVoltage = 2.4f;
            WirelessRetrievalOnSelection = true;
            // Value in dBm, so it is negative; a larger (less negative) number lists fewer devices
            // in a scan.
            WirelessScanMinDbm = -55;
        }

        /// <summary>
        /// Enum class for debug level.
        /// </summary>
        public enum DbgLevel {
            /// <summary>
            /// The order of these members fixes their integer values, and those values are what
            /// gets written to the settings file, so reordering changes how stored log levels are
            /// read back.
            /// </summary>
            None,
            Internal,
            Error,
            Warning,
            Info,
            Extensive
        }
    }
}
