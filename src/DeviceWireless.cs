/*
 * Models a device reached over a radio link through an active reader. Every reply arrives as a
 * routed line such as "@12:3-65dBm>Name=Box". ParseRoute checks the address and records the
 * channel and signal strength, and ParseReply passes the payload to the abstract parsers that a
 * subclass implements. Commands go through EnqueueCommand, which needs a connected reader from
 * GetReader and registers the device in that reader's WaitingWirelessDevices list. Setting writes
 * become "name=value" commands. Presence, LastSeenTime and LastCommandTime decide when
 * ShouldTryReadSettings asks for a new settings read.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace TagTool
{
    public abstract class DeviceWireless : Device
    {
        /// <summary>
        /// Milliseconds that must pass after LastCommandTime before ShouldTryReadSettings returns
        /// true.
        /// </summary>
        private const int ASYNCREPLY_TIMEOUT = 3000;

        static private Regex m_RouteRex = new Regex(@"^@(?<address>\d+):(?<channel>\d+)(-(?<dbm>\d+)dBm)?[><](?<reply>.*)$", RegexOptions.IgnoreCase);
        protected DeviceReaderActive m_Reader;
        protected int m_Address;
        /// <summary>
        /// Holds the negated signal strength, or int.MinValue when no reading has arrived yet.
        /// </summary>
        protected int m_LastDbm;

        [XmlIgnore]
        public SettingsDeviceWireless TypedSettings { get { return Settings as SettingsDeviceWireless; } }

        [XmlIgnore]
        public DeviceReaderActive Reader
        {
            get { return m_Reader; }
            set { m_Reader = value; }
        }

        public int Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        public int LastDbm
        {
            get { return m_LastDbm; }
            set { m_LastDbm = value; }
        }

        /// <summary>
        /// True only when a reader is set, the device is present, and that reader reports itself
        /// connected.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                if (Reader == null)
                    return false;
                return IsPresent && Reader.IsConnected;
            }
        }

        public override bool IsWaiting
        {
            get
            {
                // A device counts as waiting only while it is connected and still has queued
                // commands.
                return IsConnected && CommandQueue.Count > 0;
            }
        }

        public DateTime LastSeenTime { get; set; }

        [XmlIgnore]
        public DateTime LastCommandTime { get; set; }

        [XmlIgnore]
        public DateTime LastSettingsReadTime { get; set; }

        public DeviceWireless()
        {
            m_LastDbm = int.MinValue;
            m_HasBattery = true;
        }

        /// <summary>
        /// Builds a device found through a reader. It is marked present at once and its last-seen
        /// time is stamped. Manager is copied only when a reader is given.
        /// </summary>
        public DeviceWireless(DeviceReaderActive reader) : this()
        {
            if (reader != null)
                Manager = reader.Manager;
            m_Reader = reader;
            m_IsPresent = true;
            LastSeenTime = DateTime.Now;
        }

        protected override void InitializeObject()
        {
            base.InitializeObject();
        }

        /// <summary>
        /// Returns -1 for a null line or a line without the route prefix. This lets a caller pick
        /// out the sender before any device object exists.
        /// </summary>
        static public int GetAddress(string reply)
        {
            if (reply == null)
                return -1;
            Match m = m_RouteRex.Match(reply);
            if (m.Success == false)
                return -1;
            return int.Parse(m.Groups["address"].Value);
        }

        static public int GetDbm(string reply)
        {
            if (reply == null)
                return int.MinValue;
            Match m = m_RouteRex.Match(reply);
            if (m.Success == false)
                return int.MinValue;
            // The dbm group is optional in the pattern; a match without it gives no reading. A
            // present value is negated, so "65dBm" becomes -65.
            if (m.Groups["dbm"].Success == false)
                return int.MinValue;
            return -int.Parse(m.Groups["dbm"].Value);
        }
        
        public void SetWirelessDeviceError(string error = null)
        {
            SetError(error);
        }

        public void SetWirelessDeviceStatus(string status = null, int progress = -1)
        {
            SetStatus(status, progress);
        }

        protected abstract bool IsIniting();

        /// <summary>
        /// Returns the payload after the route, or null when the line does not match. With
        /// allowNewAddress the device takes on the sender's address. Otherwise a different address
        /// throws. The channel is written with change events muted, in the same way as the values
        /// read in ParseReply.
        /// </summary>
        protected string ParseRoute(string reply, bool allowNewAddress = false)
        {
            if (reply == null)
                return null;
            // A line that does not fit the route pattern is no reply.
            Match m = m_RouteRex.Match(reply);
            if (m.Success == false)
                return null;
            int addr = int.Parse(m.Groups["address"].Value);
            if (allowNewAddress)
                m_Address = addr;
            else if (m_Address != addr)
                throw new Exception("Incorrect wireless address");
            Settings.MuteChangeEvents = true;
            TypedSettings.Channel = int.Parse(m.Groups["channel"].Value);
            Settings.MuteChangeEvents = false;
            // LastDbm holds the negated figure, e.g. "-72dBm" stores -72; int.MinValue means no
            // reading yet. A reply without the optional signal strength keeps the last reading.
            if (m.Groups["dbm"].Success)
                m_LastDbm = -int.Parse(m.Groups["dbm"].Value);
            return m.Groups["reply"].Value;
        }

        protected abstract void ParseVersionReply(string reply);
        protected abstract void ParseInfoReply(string reply);
        protected abstract void ParseModemReply(string reply);
        protected abstract void ParseSettingReply(string name, string value);

        /// <summary>
        /// Keeps the current reader while it is connected and otherwise falls back to
        /// Manager.WirelessReader. Returns null when that reader is not connected either, so
        /// callers get a usable reader or null.
        /// </summary>
        protected DeviceReaderActive GetReader()
        {
            if (m_Reader == null || !m_Reader.IsConnected)
                m_Reader = Manager.WirelessReader;
            if (m_Reader != null && !m_Reader.IsConnected)
                m_Reader = null;
            return m_Reader;
        }

        /// <summary>
        /// Returns false while commands are queued, and false for a present device whose IsIniting
        /// is false. Otherwise it waits for the timeout. For example, a command sent 2 s ago gives
        /// false, and one sent 4 s ago gives true.
        /// </summary>
        public bool ShouldTryReadSettings()
        {
            if (IsWaiting || (IsPresent && !IsIniting()))
                return false;
            return DateTime.Now.Subtract(LastCommandTime).TotalMilliseconds > ASYNCREPLY_TIMEOUT;
        }

        public virtual void Shutdown()
        {
        }

        /// <summary>
        /// Throws when no connected reader exists. A CmdGetSettings is never queued itself; it is
        /// expanded by GetSettings into single queries. Other commands are queued by the base
        /// class, and the device then adds itself once to the reader's waiting list, locking on
        /// that list. GetReader is called first because it sets m_Reader.
        /// </summary>
        public override void EnqueueCommand(Cmd command)
        {
            if (GetReader() == null)
                throw new Exception("No wireless interface available.");
            if (command is CmdGetSettings)
            {
                GetSettings(false);
                return;
            }

            base.EnqueueCommand(command);

            lock (m_Reader.WaitingWirelessDevices)
            {
                if (!m_Reader.WaitingWirelessDevices.Contains(this))
                    m_Reader.WaitingWirelessDevices.Add(this);
            }
        }

        protected override void SetSetting(string settingName)
        {
            SetSettingValue(settingName, Settings.Properties.Find(settingName, false).Value);
        }

        /// <summary>
        /// ChannelDisplay is the one-based form of Channel, so a value of 5 is sent as "Channel=4";
        /// the value must be a boxed int. Name keeps only letters, digits, '-' and '_', so "Box #1"
        /// is sent as "Name=Box1".
        /// </summary>
        public void SetSettingValue(string settingName, object value)
        {
            if (settingName.Equals("ChannelDisplay", StringComparison.OrdinalIgnoreCase))
            {
                settingName = "Channel";
                value = (int)value - 1;
            }
            else if (settingName.Equals("Name", StringComparison.OrdinalIgnoreCase))
            {
                value = Regex.Replace(Convert.ToString(value), @"[^0-9A-Za-z\-_]", "");
            }
            EnqueueCommand(new CmdRrWireless(this, settingName + "=" + value.ToString(), true));
        }

        public override void SetPresence(bool isPresent)
        {
            // A device that drops out is also disconnected.
            base.SetPresence(isPresent);
            if (!isPresent)
                Disconnect();
        }

        /// <summary>
        /// A null line or a remote send error marks the device absent. An address mismatch thrown
        /// by ParseRoute happens outside the try below, so it reaches the caller.
        /// </summary>
        public void ParseReply(string line)
        {
            if (line == null || line.StartsWith("REMOTE COMMAND SEND ERROR", StringComparison.OrdinalIgnoreCase))
            {
                SetPresence(false);
                return;
            }
            string reply = ParseRoute(line);
            if (String.IsNullOrEmpty(reply))
                return;
            // A reply that arrives after the queue is empty clears the status text.
            if (CommandQueue.Count == 0)
                SetStatus();
            if (reply.StartsWith("SHUTDOWN", StringComparison.OrdinalIgnoreCase))
            {
                SetPresence(false);
                return;
            }
            // Only "key=value" payloads are parsed. The split is at the first '=', so "Apn=a=b"
            // gives setting "Apn" and value "a=b". The Version, Info and Modem parsers receive the
            // whole payload; the others receive the name and the value.
            if (reply.Contains("="))
            {
                try
                {
                    int pos = reply.IndexOf('=');
                    string setting = reply.Substring(0, pos);
                    string value = reply.Substring(pos + 1);

                    // Values read from the device are written with change events muted so they are
                    // not sent back as edits; if a parser throws, the catch below turns muting off.
                    Settings.MuteChangeEvents = true;
                    switch (setting.ToUpper())
                    {
                        case "VERSION": ParseVersionReply(reply); break;
                        case "INFO": ParseInfoReply(reply); break;
                        case "MODEM": ParseModemReply(reply); break;
                        default: ParseSettingReply(setting, value); break;
                    }
                    Settings.MuteChangeEvents = false;

                    // Only a reply that parsed without error refreshes the last-seen time and
                    // marks the device present.
                    LastSeenTime = DateTime.Now;
                    SetPresence(true);
                }
                catch
                {
                    Settings.MuteChangeEvents = false;
                    SetError("Error parsing reply: " + reply);
                }
            }
        }

        /// <summary>
        /// Copies the state of another instance into this one. The reader is replaced only when the
        /// source has one. The Settings reference is assigned, so both devices then point to the
        /// same settings object. SetChangedFlag follows.
        /// </summary>
        public virtual void Update(DeviceWireless source)
        {
            m_Address = source.Address;
            if (source.Reader != null)
                m_Reader = source.Reader;
            m_IsPresent = source.IsPresent;
            m_IsInitializing = source.IsInitializing;
            m_LastError = source.LastError;
            m_LastDbm = source.LastDbm;
            LastSeenTime = source.LastSeenTime;
            Settings = source.Settings;
            SetChangedFlag();
        }
    }
}
