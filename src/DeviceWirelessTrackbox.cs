/*
 * A wireless trackbox. It is created from an INFO reply: it takes on the reply's address,
 * initializes, and then parses the info. GetSettings queues a "Name=?" style query for each
 * setting. The replies come back through the base ParseReply into the version, info, modem or
 * reflection-based setting parsers, which fill SettingsDeviceWirelessTrackbox. The three URL
 * settings are validated, and their messages are kept in fields that SetError adds in front of
 * every error. IsIniting stays true until every queried value is present and the charging state is
 * known.
 */
using System;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;
using TagTool.Properties;
using System.Globalization;

namespace TagTool
{
    public class DeviceWirelessTrackbox : DeviceWireless
    {
        public static string INTERNAL_NAME = @"TrackBox";
        public static string INTERNAL_NAME_PASSIVE = @"PassiveTrackBox";
        public static string INTERNAL_NAME_ACTIVE = @"ActiveTrackBox";

        protected string m_TrackPingUrlError;
        protected string m_StatusUrlError;
        protected string m_FirmwareUrlError;
        protected string m_InternalName;

        [XmlIgnore]
        public new SettingsDeviceWirelessTrackbox TypedSettings { get { return Settings as SettingsDeviceWirelessTrackbox; } }

        public override string Group
        {
            get
            {
                return Resources.RR_NameShort + " Trackboxes";
            }
        }

        public override string Name
        {
            get
            {
                if (String.IsNullOrEmpty(TypedSettings.Name))
                    return base.Name;
                return TypedSettings.Name;
            }
        }

        public override string InternalName { get { return m_InternalName; } set { m_InternalName = value; } }

        /// <summary>
        /// Compares version objects, so "0.9.120" counts as at least "0.9". FirmwareVersion must be
        /// a parsable version string, or this throws.
        /// </summary>
        public override bool IsFirmwareSupported { get { return new Version(Settings.FirmwareVersion) >= new Version("0.9"); } }

        protected Regex m_InitVersionRex = new Regex(@"^VERSION=(?<fw>\d+) SVN= ?(?<svn>\d+) (ReaderSVN= ?(?<readersvn>\d+) )?(?<name>\w+) HW=(?<hw>\d+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// The pattern is unanchored, so it also matches a full routed line. The supply voltage
        /// uses 'V' as its decimal mark, as in "12V5".
        /// </summary>
        protected Regex m_InfoRex = new Regex(@"INFO=(?<info_level>\d+) (?<name>\w+)=(?<serialno>\d+) (?<fw_vers>\d+).(?<fw_svnvers>\d+) (?<supply_voltage>\d+V\d+) (?<battery>\d+)% CHG=(?<charging_state>\w+) CH=(?<channel>\d+) CID=(?<customer_id>\w+) RSSI=(?<rssi>\w+) SIM=(?<sim_state>\w+) NET=(?<network_state>\w+)", RegexOptions.IgnoreCase);
        protected Regex m_ModemRex = new Regex(@"MODEM=(?<version>\w+) IMEI=(?<imei>\w*) IMSI=(?<imsi>\w*) ICC=(?<icc>\w*)", RegexOptions.IgnoreCase);


        public DeviceWirelessTrackbox()
        {
        }

        /// <summary>
        /// The order of steps matters. ParseRoute with allowNewAddress sets m_Address before Init
        /// builds the serial number. ParseInfoReply then receives the whole routed line, which
        /// works because the info pattern is unanchored, and it ends initialization.
        /// </summary>
        public DeviceWirelessTrackbox(DeviceReaderActive reader, string infoReply) : base(reader)
        {
            ParseRoute(infoReply, true);
            Init();
            ParseInfoReply(infoReply);
        }

        public override void Shutdown()
        {
            SetStatus("Shutdown...");
            // When the device replies SHUTDOWN, the base ParseReply marks it absent.
            EnqueueCommand(new CmdRrWireless(this, "SHUTDOWN", true));
        }

        public override string ToString()
        {
            // Uses the same "T-12" form as the serial number written by Init and ParseInfoReply.
            return string.Format("T-{0}", m_Address);
        }

        protected override void InitializeObject()
        {
            base.InitializeObject();
            Name = "Trackbox";
            Settings = new SettingsDeviceWirelessTrackbox();
        }

        protected override void Init()
        {
            base.Init();
            // Stays set until a successful ParseInfoReply clears it.
            m_IsInitializing = true;
            Settings.Serialnumber = string.Format("T-{0}", m_Address);
        }

        /// <summary>
        /// Adds the stored URL messages in front of the given error. Each one is prepended in turn,
        /// so the final order is FirmwareUrl, StatusUrl, TrackPingUrl, then the error.
        /// CheckUrlSetting returns "" for a valid URL, which adds nothing here.
        /// </summary>
        protected override bool SetError(string error = null)
        {
            if (!string.IsNullOrEmpty(m_TrackPingUrlError))
                error = m_TrackPingUrlError + Environment.NewLine + error;
            if (!string.IsNullOrEmpty(m_StatusUrlError))
                error = m_StatusUrlError + Environment.NewLine + error;
            if (!string.IsNullOrEmpty(m_FirmwareUrlError))
                error = m_FirmwareUrlError + Environment.NewLine + error;            
            return base.SetError(error);
        }

        /// <summary>
        /// A null reply is ignored. A non-matching reply throws, and ParseReply reports it as a
        /// parse error. The pattern is anchored, so the payload must start with "VERSION=".
        /// </summary>
        protected override void ParseVersionReply(string reply)
        {
            if (reply == null)
                return;
            Match m = m_InitVersionRex.Match(reply);
            if (!m.Success)
                throw new Exception("Invalid version reply");
            m_InternalName = m.Groups["name"].Value;
            int fw = int.Parse(m.Groups["fw"].Value);
            int svn = int.Parse(m.Groups["svn"].Value);
            int hw = int.Parse(m.Groups["hw"].Value);
            // Splits the packed numbers into digits, for example fw 12 with svn 345 gives
            // "1.2.345" and hw 21 gives "2.1".
            TypedSettings.FirmwareVersion = String.Format("{0}.{1}.{2}",
                fw / 10, fw % 10, svn);
            TypedSettings.HardwareVersion = String.Format("{0}.{1}",
                hw / 10, hw % 10);
            SetChangedFlag();
        }

        protected override void ParseInfoReply(string reply)
        {
            Match m = m_InfoRex.Match(reply);
            if (!m.Success)
                throw new Exception("Invalid info reply");
            m_InternalName = m.Groups["name"].Value;

            int info_level = int.Parse(m.Groups["info_level"].Value);
             // The serial number in the info reply replaces the routed address.
             m_Address = int.Parse(m.Groups["serialno"].Value);
            Settings.Serialnumber = string.Format("T-{0}", m_Address);
            #region FirmwareVersion

            int fw_vers = int.Parse(m.Groups["fw_vers"].Value);
            int fw_svnvers = int.Parse(m.Groups["fw_svnvers"].Value);
            TypedSettings.FirmwareVersion = String.Format("{0}.{1}.{2}",
                fw_vers / 10, fw_vers % 10, fw_svnvers);
            #endregion
            // "12V5" becomes "12.5" and then 12.5. The invariant culture keeps '.' as the decimal
            // mark in every locale.
            TypedSettings.ExternalSupplyVoltage
                = float.Parse(m.Groups["supply_voltage"].Value.Replace("V", "."),
                        CultureInfo.InvariantCulture);
            TypedSettings.BatteryPercentage = int.Parse(m.Groups["battery"].Value);
            // RSSI is stored negated, in the same way as the route's dBm value.
            TypedSettings.Rssi = -int.Parse(m.Groups["rssi"].Value);
            TypedSettings.Customer = m.Groups["customer_id"].Value;

            // Any code not listed maps to Unknown, and an Unknown charging state keeps IsIniting
            // true.
            switch (m.Groups["charging_state"].Value.ToUpper())
            {
                case "FAST": TypedSettings.ChargingState = SettingsDeviceWireless.ChargingStates.Charging; break;
                case "SLOW": TypedSettings.ChargingState = SettingsDeviceWireless.ChargingStates.ChargingSlow; break;
                case "DIS": TypedSettings.ChargingState = SettingsDeviceWireless.ChargingStates.Discharging; break;
                case "ERR": TypedSettings.ChargingState = SettingsDeviceWireless.ChargingStates.Error; break;
                default: TypedSettings.ChargingState = SettingsDeviceWireless.ChargingStates.Unknown; break;
            }
            switch (m.Groups["sim_state"].Value.ToUpper())
            {
                case "OK": TypedSettings.SimState = SettingsDeviceWirelessTrackbox.SimStates.Ok; break;
                case "PIN": TypedSettings.SimState = SettingsDeviceWirelessTrackbox.SimStates.PinError; break;
                case "ERR": TypedSettings.SimState = SettingsDeviceWirelessTrackbox.SimStates.SimError; break;
                default: TypedSettings.SimState = SettingsDeviceWirelessTrackbox.SimStates.Unknown; break;
            }
            switch (m.Groups["network_state"].Value.ToUpper())
            {
                case "OK": TypedSettings.NetworkState = SettingsDeviceWirelessTrackbox.NetworkStates.Available; break;
                case "CON": TypedSettings.NetworkState = SettingsDeviceWirelessTrackbox.NetworkStates.Online; break;
                case "TCP": TypedSettings.NetworkState = SettingsDeviceWirelessTrackbox.NetworkStates.Active; break;
                case "ERR": TypedSettings.NetworkState = SettingsDeviceWirelessTrackbox.NetworkStates.Error; break;
                default: TypedSettings.NetworkState = SettingsDeviceWirelessTrackbox.NetworkStates.Unknown; break;
            }
            SetChangedFlag();
            m_IsInitializing = false;
        }

        protected override void ParseModemReply(string reply)
        {
            // Each modem field may be empty, because those groups use \w*.
            Match m = m_ModemRex.Match(reply);
            if (!m.Success)
                throw new Exception("Invalid modem reply");
            TypedSettings.ModemVersion = m.Groups["version"].Value;
            TypedSettings.ModemImei = m.Groups["imei"].Value;
            TypedSettings.ModemImsi = m.Groups["imsi"].Value;
            TypedSettings.ModemIcc = m.Groups["icc"].Value;
            SetChangedFlag();
        }

        /// <summary>
        /// Finds a public instance property whose name matches the setting, ignoring case, and
        /// converts the text to its type with Convert.ChangeType. An unknown name gives a null
        /// property and throws, which ParseReply catches and reports. URL settings are then
        /// validated and their messages kept for SetError.
        /// </summary>
        protected override void ParseSettingReply(string setting, string value)
        {
            PropertyInfo property = Settings.GetType().GetProperty(setting, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            property.SetValue(Settings, Convert.ChangeType(value, property.PropertyType), null);
            switch (setting.ToUpper())
            {
                case "STATUSURL": m_StatusUrlError = CheckUrlSetting(setting, value); break;
                case "TRACKPINGURL": m_TrackPingUrlError = CheckUrlSetting(setting, value); break;
                case "FIRMWAREURL": m_FirmwareUrlError = CheckUrlSetting(setting, value); break;
            }
            SetChangedFlag();
        }

        /// <summary>
        /// Returns the first problem found, or "" when the value passes every check. The prefix is
        /// checked first, then the trailing '?', then reachability through Manager.UrlChecker. A
        /// value without the final '?' returns "&lt;setting&gt; should end with '?'".
        /// </summary>
        protected string CheckUrlSetting(string setting, string urlValue)
        {
            if (urlValue != null)
            {
                if (!urlValue.StartsWith("http://"))
                        return setting + " should start with 'http://'";
                if (!urlValue.EndsWith("?"))
                        return setting + " should end with '?'";
                if (!Manager.UrlChecker.Check(urlValue))
                        return setting + " is not reachable";
            }
            return "";
        }

        protected void GetSetting(string settingName)
        {
            // Queues a read query of the form "Name=?".
            EnqueueCommand(new CmdRrWireless(this, settingName + "=?", settingName + "=", true));
        }

        /// <summary>
        /// Does nothing without a manager or a connected reader. It records the read time, loads
        /// defaults, and queues eleven queries, with Version last. Exceptions raised while queuing
        /// are shown as a device error instead of being thrown.
        /// </summary>
        protected override void GetSettings(bool force = false)
        {
            if (Manager == null || GetReader() == null)
                return;
            try
            {
                LastSettingsReadTime = DateTime.Now;
                Settings.LoadDefaults();
                Settings.Properties.UpdateValues();

                SetStatus("Reading parameters...", -1);
                GetSetting("Info");
                GetSetting("Modem");
                GetSetting("Name");
                GetSetting("PIN");
                GetSetting("Apn");
                GetSetting("ApnUser");
                GetSetting("ApnPass");
                GetSetting("TrackPingUrl");
                GetSetting("StatusUrl");
                GetSetting("FirmwareUrl");
                GetSetting("Version");
            }
            catch (Exception e)
            {
                SetError("Error reading settings: " + e.Message);
            }
        }

        /// <summary>
        /// True while the charging state is Unknown or any setting read by GetSettings is still
        /// null.
        /// </summary>
        protected override bool IsIniting()
        {
            return
                (TypedSettings.ChargingState == SettingsDeviceWireless.ChargingStates.Unknown) ||
                (TypedSettings.Name == null) ||
                (TypedSettings.Customer == null) ||
                (TypedSettings.Pin == null) ||
                (TypedSettings.Apn == null) ||
                (TypedSettings.ApnUser == null) ||
                (TypedSettings.ApnPass == null) ||
                (TypedSettings.ModemVersion == null) ||
                (TypedSettings.TrackPingUrl == null) ||
                (TypedSettings.StatusUrl == null) ||
                (TypedSettings.FirmwareUrl == null);
        }

        public override void Update(DeviceWireless source)
        {
            base.Update(source);
        }
    }
}
