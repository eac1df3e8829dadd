/*
 * Drives an active receiving station over a serial port. Init reads or sets the device's epoch
 * reference, loads settings and seeds the passing counters. ProcessCommand sends queued tray-scan,
 * wireless-scan, ASCII and debug commands to their handlers, and CheckPendingActions services the
 * wireless device queue and the config-writing session between commands. Wireless work shares the
 * WaitingWirelessDevices queue, the abort flag and m_IsWaiting. Device clock values count 256
 * ticks per second and become DateTime values through TypedSettings.DeviceReferenceTime. Passings
 * are fetched by id, starting from m_LastPassingId, which Init seeds and CmdPassingGet advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Xml.Serialization;
using TagTool.Properties;
using System.Threading;
using System.ComponentModel;

namespace TagTool
{
    /// <summary>
    /// Implements a base class for any active receiving station device (former decoder).
    /// </summary>
    public abstract class DeviceReaderActive : DeviceReaderRr
    {
        /// <summary>
        /// Defines the operation mode of the decoder.
        /// </summary>
        public enum BoxMode
        {
            /// <summary>
            /// Loads default operation mode.
            /// </summary>
            Default = 0,

            /// <summary>
            /// Device is scanning continuously for wireless transponders.
            /// </summary>
            Scan = 1,

            /// <summary>
            /// Device is checking for wireless transponders.
            /// </summary>
            Check = 2,

            /// <summary>
            /// Device detects and stores wireless transponders.
            /// </summary>
            Detect = 3,

            /// <summary>
            /// Kiosk mode.
            /// </summary>
            Kiosk = 4,

            /// <summary>
            /// Scan a transponder tray mode.
            /// </summary>
            Trayscan = 5
        }

        /// <summary>
        /// CheckForWarnings looks up the current box mode in this array with Array.IndexOf, so
        /// adding a mode here is enough to make the reader show a warning in that mode.
        /// </summary>
        protected static readonly BoxModeValues[] WarningBoxModes = new BoxModeValues[]
            {
                BoxModeValues.MgtTracking,
            };

        /// <summary>
        /// The channel range is inclusive. DoWirelessScan loops c from 0 to CHANNEL_MAX, which is
        /// eight channels, and divides its progress by CHANNEL_MAX + 1.
        /// </summary>
        protected const int CHANNEL_MIN = 0;
        protected const int CHANNEL_MAX = 7;

        /// <summary>
        /// Per-reply receive timeout in milliseconds, used by SendWirelessBroadcast and by both
        /// reads of the epoch-reference handshake. A gap this long with no reply ends a broadcast
        /// collection.
        /// </summary>
        protected const int WIRELESS_SCANINTERVAL = 500;
        protected const int WIRELESS_RESEND_COUNT = 2;
        /// <summary>
        /// ProcessWirelessQueue's inner loop runs while rep &lt;= this value, so 4 allows five
        /// reads per send attempt to skip replies that belong to other addresses.
        /// </summary>
        protected const int WIRELESS_RERECEIVE_COUNT = 4;
        /// <summary>
        /// Total window for collecting broadcast replies. The collection usually ends earlier, when
        /// a single read times out.
        /// </summary>
        protected const int WIRELESS_BROADCAST_TIMEOUT = 10000;
        /// <summary>
        /// Timeout for each reply read after an addressed wireless command.
        /// </summary>
        protected const int WIRELESS_COMMAND_TIMEOUT = 1000;
        /// <summary>
        /// Minimum gap between two addressed wireless sends. At 0 the throttle loop in
        /// ProcessWirelessQueue never sleeps.
        /// </summary>
        protected const int WIRELESS_MINCOMMANDTIMEDIFF = 0;

        /// <summary>
        /// CmdEpochRefSet busy-waits until the target second is no more than this many milliseconds
        /// away, then raises DTR.
        /// </summary>
        protected const double DTR_DELAY = 1.0; // in msec

        // Operation Modes
        public enum BoxModeValues : byte
        {
            /// <summary>
            /// The byte values identify the box mode as a single byte. The Description attribute
            /// holds the display text.
            /// </summary>
            [Description("Undefinied")]             Undefinied = 0,

            // Standard modes                     
            Extension = 0x11,
            ExtensionStoreAndCopy = 0x12,
            LoopBoxRepeat = 0x21,
            LoopBoxRepeatImpulse = 0x22,
            LoopBoxBackup = 0x23,
            LoopBoxStoreForward = 0x24,
            LoopBoxTrackPingRepeater = 0x25,

            // USB modes                          
            [Description("Timing")]                    UsbTiming = 0x41,
            [Description("Kiosk")]                     UsbKiosk = 0x42,
            [Description("Store & Copy")]              UsbStoreAndCopy = 0x43,
            [Description("Repeat")]                    UsbRepeatImpulse = 0x44,
          
            // Management modes with battery pack
            [Description("Check")]                     MgtCheck = 0x31,
            [Description("DeepSleep")]                 MgtDeepSleep = 0x32,
            [Description("Health")]                    MgtHealth = 0x33,
            [Description("Tracking")]                  MgtTracking = 0x34,
            [Description("Kiosk")]                     MgtKiosk = 0x35,
            [Description("Test")]                      MgtTest = 0x37,
            [Description("TrayScanner")]               TrayScanner = 0x71,


        }

        // Loop Status
        public enum LoopStatusValues : byte
        {
            Ok = 0,
            Fault = 1,
            Limit = 2,
            OvervoltageError = 0x04,
            Misc = 0x0F
        }

        public enum BatteryStateValues : byte
        {
            Fault = 0,
            Charging = 1,
            ReducedCharging = 2,
            Discharging = 3
        }

        public enum AlternateChannelSwitchingValues : byte
        {
            Disabled = 0,
            Automatic = 1,
            Force = 2
        }

        public enum HeadphoneJackValues : byte
        {
            ImpulseIn = 0,
            BeepOut = 1
        }
       
        // Operation Modes
        public enum OperationModeValues : byte
        {
            /// <summary>
            /// These USB entries share display texts with BoxModeValues, but their numbers differ
            /// (UsbKiosk is 5 here and 0x42 there), so the two enums cannot be cast into each
            /// other. The CmdConfSet overload sends these values with ConfigParams.OperationMode.
            /// </summary>
            [Description("Unknown")]             Unknown = 0,

            // USB modes
            [Description("Kiosk")]                    UsbKiosk = 5,
            [Description("Timing")]                   UsbTiming = 6,
            [Description("Store & Copy")]             UsbStoreAndCopy = 7,
            [Description("Repeat")]                   UsbRepeatImpulse = 8
        }

        /// <summary>
        /// Parameter numbers sent as the first argument of CONFSET and CONFGET. CmdConfSet and
        /// CmdConfGet cast them to int, so the numeric value is what reaches the device.
        /// </summary>
        public enum ConfigParams : byte
        {
            PushPrewarn = 0x01,
            BlinkBeepOnRepeatedPassing = 0x02,
            ImpulseInputOrBeepOutput = 0x03,
            AutoShutdownOnPowerLoss = 0x04,
            OperationMode = 0x05,
            ChannelId = 0x06,
            LoopId = 0x07,
            LoopPower = 0x08,
            BlinkDeadTime = 0x09,
            ChargingViaUsb = 0x0A,
            UseDtr = 0x0B,
            AlternateChannelSwitching = 0x0C,
            BoxMode = 0x0D,

            //TrayScanMode
            TrayScanPower = 0xA0,
            TrayScanInterval = 0xA1,
            TrayScanRampUpDelay = 0xA2,
            TrayScanRowToColumnDelay = 0xA3,
            TrayScanRepetitions =  0xA4             
        }

        /// <summary>
        /// InitializeObject starts every reader at None.
        /// </summary>
        public enum TrayScanStates
        {
            None,
            Started,
            Scanning,
            Finished,
            Error
        }
      

        /// <summary>
        /// The 'as' cast yields null if Settings holds another type. InitializeObject assigns a
        /// SettingsDeviceReaderActive, so this is non-null unless Settings is replaced later.
        /// XmlIgnore keeps this second view of Settings out of serialization.
        /// </summary>
        [XmlIgnore]
        public SettingsDeviceReaderActive TypedSettings
        {
            get
            {
                return Settings as SettingsDeviceReaderActive;
            }
        }

        public override string Group { get { return Resources.RR_NameShort + " Active Readers"; } }

        
        /// <summary>
        /// Short-circuit order matters. Unsupported hardware or a missing Manager returns false
        /// before the firmware string is parsed, and new Version throws on a string it cannot
        /// parse.
        /// </summary>
        public override bool IsNewerFirmwareAvailable
        {
            get
            {
                return IsHardwareSupported && Manager != null && Manager.VersionManager.FirmwareLatestVersion > new Version(Settings.FirmwareVersion);
            }
        }

        /// <summary>
        /// Passing null clears a warning set earlier, so each call brings the warning back in line
        /// with the current box mode.
        /// </summary>
        protected void CheckForWarnings()
        {
            if (Array.IndexOf(WarningBoxModes, TypedSettings.DeviceBoxMode) >= 0)
            {
                SetWarning("Device in " + TypedSettings.DeviceBoxModeDisplay + " mode!");
            }
            else
            {
                SetWarning(null);
            }
        }

        /// <summary>
        /// DoWirelessScan clears this list at its start and adds each recognised device under a
        /// lock on the list itself.
        /// </summary>
        protected List<DeviceWireless> m_WirelessDevices;
        /// <summary>
        /// Gets a list of wireless devices.
        /// </summary>
        public List<DeviceWireless> WirelessDevices { get { return m_WirelessDevices; } }

        /// <summary>
        /// The reader also reports busy while connected devices wait in the wireless queue. Count
        /// is read without taking the queue's lock.
        /// </summary>
        public override bool IsWaiting
        {
            get
            {
                return base.IsWaiting || (IsConnected && WaitingWirelessDevices.Count > 0);
            }
        }

        /// <summary>
        /// AbortWirelessCommunication and ProcessWirelessQueue both lock on this list object, and
        /// that lock coordinates adding and removing devices. XmlIgnore keeps this runtime state
        /// out of serialization.
        /// </summary>
        [XmlIgnore]
        public List<DeviceWireless> WaitingWirelessDevices;

        /// <summary>
        /// Volatile, so a read from another thread sees the latest write without taking a lock.
        /// </summary>
        protected volatile bool m_IsWirelessScanRunning;
        public bool IsWirelessScanRunning { get { return m_IsWirelessScanRunning; } }

        /// <summary>
        /// AbortWirelessCommunication sets this flag. ProcessWirelessQueue checks it before each
        /// send and DoWirelessScan before each channel, and both reset it in their finally blocks.
        /// A flag raised while no wireless run is active therefore stops the next run at its first
        /// check.
        /// </summary>
        protected volatile bool m_AbortWirelessCommunication;

        /// <summary>
        /// Time of the most recent addressed wireless send, used to enforce
        /// WIRELESS_MINCOMMANDTIMEDIFF. Each device also gets a copy as its LastCommandTime.
        /// </summary>
        protected DateTime m_LastWirelessCommand;

        /// <summary>
        /// Init resets this to false before anything else and sets it only for a ManagementBox with
        /// firmware 2.5.18999 or later. An Init that throws early therefore leaves wireless support
        /// off.
        /// </summary>
        protected bool m_SupportsWirelessInterface;
        /// <summary>
        /// Gets whether wireless communication is supported or not.
        /// </summary>
        public bool SupportsWirelessInterface { get { return m_SupportsWirelessInterface; } }

        protected string[] m_AllowedVersionNames;

        /// <summary>
        /// PC-side time that matches the device's epoch reference. CmdEpochRefGet and
        /// CmdEpochRefAdj1D set it.
        /// </summary>
        protected DateTime m_ComputerTimeReference;

        /// <summary>
        /// Id of the next passing CmdPassingGet asks for. Init seeds it from PASSINGINFOGET. Each
        /// passing received increments it, and a nonzero PASSINGGET return code replaces it with
        /// the count field from the device.
        /// </summary>
        protected uint m_LastPassingId;
        protected int m_PassingCount;

        /// <summary>
        /// Volatile because StartWriteConfig and StopWriteConfig can change it while
        /// DoWriteConfig's loop polls it. CheckPendingActions starts DoWriteConfig while it is set.
        /// </summary>
        protected volatile bool m_DoWriteConfig;

        #region Constructor/Destructor

        public DeviceReaderActive() : base()
        {
        }

        public DeviceReaderActive(Manager manager, UsbDevice usbDevice) : base(manager, usbDevice)
        {
        }

        #endregion

        /// <summary>
        /// Settings is assigned before the base call, so the base initialization runs with this
        /// settings object in place. m_HasBattery is set after the base call, so it overrides any
        /// value the base assigns.
        /// </summary>
        protected override void InitializeObject()
        {
            Settings = new SettingsDeviceReaderActive();

            base.InitializeObject();
            m_HasBattery = true;

            m_WirelessDevices = new List<DeviceWireless>();
            WaitingWirelessDevices = new List<DeviceWireless>();
            TrayScanAntennas = new List<TrayAntenna>();
            TrayScanState = TrayScanStates.None;
            TrayScanSettings = new ScanSettings();
        }

        /// <summary>
        /// Aborting first drops every queued wireless command and makes running wireless loops see
        /// the flag before the base disconnects the port.
        /// </summary>
        public override void Disconnect()
        {
            AbortWirelessCommunication();
            base.Disconnect();
        }

        /// <summary>
        /// Settings.LockUpdates and m_IsInitializing stay set while the box is read. The finally
        /// block restores both even when a step throws.
        /// </summary>
        protected override void Init()
        {
            try
            {
                m_SupportsWirelessInterface = false;

                base.Init();

                // Only these box types go through the epoch, settings and passing setup. Other
                // types return here with wireless support still false.
                if (BoxType != BoxTypes.Initializing && BoxType != BoxTypes.UsbTimingBox && BoxType != BoxTypes.ManagementBox && BoxType != BoxTypes.ManagementBoxCT && BoxType != BoxTypes.TrayScanner) return; // do further checking only with specific boxes

                m_IsInitializing = true;

                Settings.LockUpdates = true;

                // CmdEpochRefGet always runs first and sets DeviceReferenceTime from the device. A
                // returned 0 means the device has no reference yet, so one is set. The reference
                // is also set again on the first init after an update.
                if (CmdEpochRefGet() == 0 || m_FirstInitAfterUpdate) CmdEpochRefSet(); // first execution, e.g. after connecting a receiving station for timing
                
                GetSettings(true);

                try
                {
                    // A tray scanner continues after its stored passings: with Count 0 the next id
                    // is LastId itself, otherwise LastId + 1 (Count 3, LastId 41 gives 42). Other
                    // boxes restart at StartId, so their whole stored range is fetched again.
                    PassingInfo passingInfo = CmdPassingInfoGet();
                       
                    if (BoxType == BoxTypes.TrayScanner)
                        m_LastPassingId = passingInfo.Count == 0 ? passingInfo.LastId : passingInfo.LastId + 1;
                    else
                        m_LastPassingId = passingInfo.StartId;

                    m_PassingCount = passingInfo.Count;
                }
                catch (Exception ex) when (ex is WrongBoxModeException) {
                    // Only WrongBoxModeException passes this filter, and it is rethrown unchanged.
                    // Other exceptions propagate through the outer finally without being caught.
                    throw;
                }

                m_IsInitializing = false;

                // The firmware check runs after the settings were read, and m_IsInitializing is
                // already false when it fails.
                if (!IsFirmwareSupported)
                    Throw("Unsupported firmware version: V" + Settings.FirmwareVersion);

                // Version compares component by component, so 2.5.9 is older than 2.5.18999 even
                // though "9" sorts after "1" as text.
                m_SupportsWirelessInterface=BoxType == BoxTypes.ManagementBox && (new Version(Settings.FirmwareVersion) >= new Version("2.5.18999"));
            }
            finally
            {
                m_IsInitializing = false;

                Settings.LockUpdates = false;
            }
        }

        /// <summary>
        /// The type checks run in order and the first match wins, so a command type that derives
        /// from one of these classes follows the earlier branch.
        /// </summary>
        protected override void ProcessCommand(Cmd command)
        {
            if (command is CmdRrTrayScan)
            {
                DoTrayScan((command as CmdRrTrayScan).Antenna);
            }
            else if (command is CmdRrWirelessScan)
            {
                DoWirelessScan();
            }
            else if (command is CmdRrAscii)
            {
                ExecuteAscii(command as CmdRrAscii, true);
            }
            else if (command is CmdRrDebug)
                Execute(command);
            else
                base.ProcessCommand(command);
        }

        /// <summary>
        /// At most one piece of pending work runs per call, and the call returns true when it did
        /// any. The wireless queue comes first, so a config-writing session waits until no devices
        /// are queued. The count is read without a lock, and ProcessWirelessQueue checks it again
        /// under the lock.
        /// </summary>
        protected override bool CheckPendingActions()
        {
            if (WaitingWirelessDevices.Count > 0)
            {
                ProcessWirelessQueue();
                return true;
            }

            if (m_DoWriteConfig)
            {
                DoWriteConfig();
                return true;
            }

            return false;
        }

        #region Write config

        /// <summary>
        /// Only raises the flag. The session itself starts the next time CheckPendingActions runs,
        /// and nothing happens while disconnected.
        /// </summary>
        public void StartWriteConfig()
        {
            if (!IsConnected)
                return;
            
            m_DoWriteConfig = true;
            ClearConsoleOutput();
        }

        /// <summary>
        /// Clearing the flag ends DoWriteConfig's polling loop. Its finally block then sends
        /// WRITECONFIG=0, leaves debug mode, returns to ASCII and restores the loop power.
        /// </summary>
        public void StopWriteConfig()
        {
            m_DoWriteConfig = false;
        }

        protected void DoWriteConfig()
        {
            try
            {
                // The loop power is set to 10 for the session. The finally block sets it back to
                // TypedSettings.ReadPower.
                CmdConfSet(ConfigParams.LoopPower, 10);

                // The protocol switches to debug before debug mode is unlocked. The finally block
                // undoes both steps in reverse order.
                SetProtocol(Protocol.Debug);
                SetDebugMode(true); // unlock mode

                ProcessCommand(new CmdRrDebug2("WRITECONFIG=1", "config"));

                ClearConsoleOutput();
                ReceiveReply(false, RECEIVE_TIMEOUT);

                // Polls every 10 ms and reads only when bytes are waiting, so an idle port does
                // not block on ReceiveReply. This thread stays here until the flag is cleared or a
                // read throws.
                while (m_DoWriteConfig)
                {
                    if (m_Port.BytesToRead > 0)
                    {
                        ReceiveReply(false, RECEIVE_TIMEOUT);
                    }
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // Cleared first, so IsWritingConfig reports false during the cleanup even when the
                // session ended with an exception.
                m_DoWriteConfig = false;

                ProcessCommand(new CmdRrDebug2("WRITECONFIG=0", "WRITE"));

                SetDebugMode(false);
                SetProtocol(Protocol.Ascii);

                CmdConfSet(ConfigParams.LoopPower, TypedSettings.ReadPower);
            }
        }

        #endregion

        #region Wireless handling

        /// <summary>
        /// Empties the waiting queue under its lock and clears each removed device's command queue.
        /// The flag also stops a device that is being processed, at its next send attempt.
        /// </summary>
        public void AbortWirelessCommunication()
        {
            m_AbortWirelessCommunication = true;

            lock (WaitingWirelessDevices)
            {
                while (WaitingWirelessDevices.Count > 0)
                {
                    var device = WaitingWirelessDevices[0];
                    WaitingWirelessDevices.RemoveAt(0);
                    device.ClearCommandQueue();
                }
            }
        }

        /// <summary>
        /// Processes wireless devices originating from an USB device.
        /// </summary>
        protected void ProcessWirelessQueue()
        {
            // Without wireless support all waiting devices are dropped. This early return happens
            // before the try block, so the abort flag set here is not reset by this method.
            if (!SupportsWirelessInterface)
            {
                AbortWirelessCommunication();
                return;
            }

            DeviceWireless device = null;

            // Takes one device per call. CheckPendingActions calls again for the devices left in
            // the queue.
            lock (WaitingWirelessDevices)
            {
                if (WaitingWirelessDevices.Count > 0)
                {
                    device = WaitingWirelessDevices[0];
                    WaitingWirelessDevices.RemoveAt(0);
                }
            }

            if (device == null)
                return;

            // The device lock keeps a second thread from working on the same device's queue at the
            // same time.
            lock (device)
            {
                if (device != null && device.CommandQueue.Count > 0)
                {
                    m_IsWaiting = true;

                    try
                    {
                        SetStatus(String.Format("Talking to T-{0}...", device.Address), -1);

                        // queueMax tracks the longest queue seen, so commands added during
                        // processing stretch the scale. With 4 commands queued, queueMax becomes 4
                        // and the first dequeue reports 25%, then 50%, and so on.
                        int queueMax = 1, queueNum = 0;

                        while (device.CommandQueue.Count > 0)
                        {
                            try
                            {
                                if (device.CommandQueue.Count > queueMax)
                                    queueMax = device.CommandQueue.Count;

                                Cmd cmd;
                                // The count is checked again under the queue's own lock because
                                // the queue may have changed since the outer check.
                                lock (device.CommandQueue)
                                {
                                    if (device.CommandQueue.Count == 0)
                                        break;

                                    cmd = device.CommandQueue.Dequeue();
                                }

                                queueNum++;

                                // The logged count is the number of commands left after this
                                // dequeue.
                                Dbg.Log(Dbg.Level.Detail, this, String.Format("[{0}] Processing: {1}", device.CommandQueue.Count, cmd));

                                // Any exception while handling one command is logged by the catch
                                // at the end of the loop body, and the loop goes on to the next
                                // command.
                                CmdRrWireless wcmd = cmd as CmdRrWireless;

                                if (wcmd == null)
                                    Throw("Unsupported wireless command: " + cmd);

                                // The status shows only the text before '=', so "INFO=0" appears
                                // as "Reading INFO...".
                                device.SetWirelessDeviceStatus(String.Format("Reading {0}...", wcmd.Command.Split('=')[0]), (100 * queueNum) / queueMax); // command extrapolated e.g. INFO (instead INFO=0)

                                string reply = null;

                                // Execute only sends. Replies are read by hand below so that
                                // replies from other addresses can be skipped.
                                wcmd.WaitForReply = false; // no waiting for reply

                                // Up to three send attempts. An abort clears the device's queue
                                // and returns, and the finally block still resets the waiting
                                // state and the abort flag.
                                for (int i = 0; i < 3; i++) // try to connect 3 times
                                {
                                    if (m_AbortWirelessCommunication) { device.ClearCommandQueue(); return; }

                                    while (DateTime.Now.Subtract(m_LastWirelessCommand).TotalMilliseconds < WIRELESS_MINCOMMANDTIMEDIFF)
                                    {
                                        Thread.Sleep(10);
                                    }
                                    m_LastWirelessCommand = DateTime.Now;

                                    device.LastCommandTime = m_LastWirelessCommand;

                                    Execute(wcmd);

                                    try
                                    {
                                        // An empty reply or a send error ends this attempt at
                                        // once. A reply counts only if its address matches the
                                        // command's address and it passes the command's reply
                                        // check; any other reply is discarded and the next one is
                                        // read.
                                        for(int rep = 0; rep <= WIRELESS_RERECEIVE_COUNT; rep++)
                                        { 
                                            reply = ReceiveReply(false, WIRELESS_COMMAND_TIMEOUT);

                                            if (String.IsNullOrEmpty(reply))
                                            {
                                                reply = null;
                                                break;
                                            }

                                            if (reply.StartsWith("REMOTE COMMAND SEND ERROR", StringComparison.OrdinalIgnoreCase))
                                            {
                                                reply = null;
                                                break;
                                            }
                                            else if (DeviceWireless.GetAddress(reply) == wcmd.Address && wcmd.CheckReplyRegex(reply)) // accept only right replies
                                            {
                                                // send successful and we got a reply
                                                break;
                                            }

                                            reply = null;
                                        }
                                    }
                                    catch (TimeoutException)
                                    {
                                    }

                                    // reply is still null after a timeout or a rejected reply,
                                    // which leads to the next send attempt.
                                    if (reply != null)
                                    {
                                        break;
                                    }
                                }

                                // After three failed attempts the device is marked absent and the
                                // command loop ends, so the commands still in its queue stay
                                // there.
                                if (!String.IsNullOrEmpty(reply))
                                {
                                    device.ParseReply(reply);
                                }
                                else
                                {
                                    device.SetPresence(false);
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Dbg.Log(Dbg.Level.Warning, this, "Error talking to wireless device", ex);
                            }
                        }

                        device.SetWirelessDeviceError(null);
                    }
                    finally
                    {
                        m_IsWaiting = false;
                        // Resetting the flag lets the next wireless run start normally after an
                        // abort.
                        m_AbortWirelessCommunication = false;

                        SetStatus(null, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any line that starts with '@' and carries a valid address, even when
        /// the Manager knows no device at that address, so the caller treats the line as handled.
        /// GetAddress returning -1 counts as not a wireless line.
        /// </summary>
        protected bool ParseWireless(string line)
        {
            if (!line.StartsWith("@")) // does not start with address
                return false;

            int address = DeviceWireless.GetAddress(line);
            if (address == -1)
                return false;

            DeviceWireless wirelessDevice = Manager.GetWirelessDevice(address);
            if (wirelessDevice != null)
            {
                wirelessDevice.ParseReply(line);
            }

            return true;
        }

        /// <summary>
        /// Does nothing by default. Readers with a tray override it, and ProcessCommand passes in
        /// the antenna from CmdRrTrayScan.
        /// </summary>
        protected virtual void DoTrayScan(int antenna = 0)
        {
        }

        /// <summary>
        /// Starts scanning for wireless transponders on sub-stations (asynchronously).
        /// </summary>
        public void StartWirelessScan()
        {
            // Both checks raise errors before anything is queued. m_IsWaiting is set at once, so
            // the reader shows busy before ProcessCommand reaches DoWirelessScan.
            if (!SupportsWirelessInterface)
                Throw("Wireless scan not supported!");

            if (new Version(Settings.FirmwareVersion) < new Version("2.5.18999"))
                Throw("Wireless devices scan requires box firmware version 2.5.18999 or higher!");

            m_IsWaiting = true;

            EnqueueCommand(new CmdRrWirelessScan());
        }

        /// <summary>
        /// Broadcasts INFO=5 on channels 0 to 7 and builds a trackbox device from each reply that
        /// is strong enough and contains one of the trackbox names. The device is added to both the
        /// per-channel list and m_WirelessDevices. Progress for channel c is 100*c/8, so channel 3
        /// shows 37%.
        /// </summary>
        protected void DoWirelessScan()
        {
            m_IsWirelessScanRunning = true;
            m_WirelessDevices.Clear();

            // The channel configured before the scan is kept and written back with CONFSET in the
            // finally block, whatever the outcome.
            int channel = TypedSettings.Channel;

            try
            {
                m_IsWaiting = true;

                for (int c = 0; c <= CHANNEL_MAX; c++)
                {
                    if (m_AbortWirelessCommunication)
                    {
                        SetStatus("Wireless scan aborted!", -1);
                        break;
                    }

                    SetStatus(String.Format("Scanning channel #{0}...", c + 1), (100 * c) / (CHANNEL_MAX + 1));

                    string[] replies = SendWirelessBroadcast("INFO=5", c);

                    List<DeviceWireless> wirelessDevices = new List<DeviceWireless>();

                    foreach (string reply in replies)
                    {
                        DeviceWireless device = null;

                        try
                        {
                            // Replies weaker than the Manager's WirelessScanMinDbm setting are
                            // skipped without creating a device.
                            if (DeviceWireless.GetDbm(reply) < Manager.Settings.General.WirelessScanMinDbm)
                                continue;

                            if (reply.Contains(DeviceWirelessTrackbox.INTERNAL_NAME_ACTIVE) || reply.Contains(DeviceWirelessTrackbox.INTERNAL_NAME_PASSIVE) || reply.Contains(DeviceWirelessTrackbox.INTERNAL_NAME))
                                device = new DeviceWirelessTrackbox(this, reply);

                            if (device != null)
                            {
                                wirelessDevices.Add(device);

                                lock (m_WirelessDevices)
                                {
                                    m_WirelessDevices.Add(device);
                                }

                                device.Settings.LoadDefaults(); // empty config to have reply for re-polling
                            }
                        }
                        catch (Exception ex)
                        {
                            Dbg.Log(Dbg.Level.Warning, this, "Error during wireless scan", ex);
                        }
                    }

                    if (c == CHANNEL_MAX)
                        SetStatus("Wireless scan finished!", -1);
                }
            }
            catch (Exception ex)
            {
                // The new exception carries only the inner message text, not the inner exception.
                throw new Exception("Error scanning for wireless devices: " + ex.Message);
            }
            finally
            {
                CmdConfSet(ConfigParams.ChannelId, channel);

                m_IsWirelessScanRunning = false;
                m_IsWaiting = false;
                m_AbortWirelessCommunication = false;
            }
        }

        #endregion

        #region New Methods (not deeply tested at moment)

        /// <summary>
        /// Sends the DEFAULT mode command, then DUMPPASSINGS with the argument 1.
        /// </summary>
        public void SetDefaultBoxMode()
        {
            SetBoxMode(BoxMode.Default);
            Execute(new CmdRrDebug("DUMPPASSINGS", 1, true));
        }

        /// <summary>
        /// The command text is the enum member name in upper case, so BoxMode.Trayscan sends
        /// "TRAYSCAN". Renaming a member changes the command that is sent.
        /// </summary>
        public void SetBoxMode(BoxMode mode)
        {
            Execute(new CmdRrDebug(Enum.GetName(typeof(BoxMode), mode).ToUpper(), true));
        }

        /// <summary>
        /// DEBUG312 toggles the mode, and the reply ends with the resulting state. If the state is
        /// wrong, a second send flips it. For example, asking for enabled and getting a reply
        /// ending in "disabled" sends DEBUG312 again. Because &amp;&amp; binds tighter than ||, the
        /// condition reads as two separate cases.
        /// </summary>
        public void SetDebugMode(bool enabled)
        {
            string reply = Execute(new CmdRrDebug2("DEBUG312", "DEBUG"));

            if (enabled && reply.EndsWith("disabled", StringComparison.OrdinalIgnoreCase) || 
                !enabled && reply.EndsWith("enabled", StringComparison.OrdinalIgnoreCase))
                Execute(new CmdRrDebug2("DEBUG312", "DEBUG"));
        }

        /// <summary>
        /// The local channel changes only after the device command, and only while MuteChangeEvents
        /// is set. If Execute throws, TypedSettings keeps the old channel.
        /// </summary>
        public void SetChannel(int channel)
        {
            Execute(new CmdRrDebug2(String.Format("CHANNEL={0}",channel), String.Format("CHANNEL={0}", channel))); // the following command may not yet be available-> so do not check for error
            TypedSettings.MuteChangeEvents = true;
            TypedSettings.Channel = channel;
            TypedSettings.MuteChangeEvents = false;
        }

        /// <summary>
        /// Replies are collected until the 10 s window runs out, a send error arrives, or a 500 ms
        /// gap with no reply raises TimeoutException. Only lines that start with '@' are kept. The
        /// channel -1 default is passed to the command unchanged.
        /// </summary>
        public string[] SendWirelessBroadcast(string command, int channel = -1)
        {
            Execute(new CmdRrWireless(-1, channel, command, false));

            List<string> replies = new List<string>();

            try
            {
                DateTime startBroadcast = DateTime.Now;

                string reply;

                while (DateTime.Now.Subtract(startBroadcast).TotalMilliseconds < WIRELESS_BROADCAST_TIMEOUT)
                {
                    reply = ReceiveReply(false, WIRELESS_SCANINTERVAL);

                    if (reply.StartsWith("REMOTE COMMAND SEND ERROR", StringComparison.OrdinalIgnoreCase))
                        break;

                    if (reply.StartsWith("@"))
                    {
                        replies.Add(reply);
                    }
                }

                // Reached only when the whole window elapsed or a send error ended the loop. The
                // usual end is the timeout handler below.
                Dbg.Log(Dbg.Level.Warning, this, "Wireless broadcast timeout");
            }
            catch (TimeoutException)
            {
                Dbg.Log(Dbg.Level.Detail, this, "No further replies for wireless broadcast");
            }

            return replies.ToArray();
        }

        // Tools
        protected double TimestampToMilliseconds(long timestamp)
        {
            // The device clock counts 256 ticks per second, so 512 ticks give 2000 ms and 1 tick
            // gives about 3.9 ms.
            return (timestamp * 1000.0) / 256.0;
        }

        public DateTime TimestampToTime(uint timestamp)
        {
            // DeviceReferenceTime is the time of device tick 0, so timestamp 2560 maps to that
            // time plus 10 seconds.
            return TypedSettings.DeviceReferenceTime.AddMilliseconds(TimestampToMilliseconds(timestamp));
        }

        protected int[] CmdSiteSurvey() // Undocumented Command! Not yet available by Box!!!
        {
            List<int> strengths = new List<int>(8);
            
            // Expects exactly eight reply lines, one per channel, and parses the second field of
            // each as hex. A wrong count or a bad field ends in the single "Error sending
            // SITESURVEY" message.
            string[] replies = ExecuteAscii(new CmdRrAscii("SITESURVEY"));

            try
            {
                if (replies.Length != 8) Throw("Not all channel values received");

                foreach (string reply in replies)
                {
                    strengths.Add(Int32.Parse(reply.Split(ASCII_DELIMS)[1], System.Globalization.NumberStyles.HexNumber));
                }
            }
            catch
            {
                Throw("Error sending SITESURVEY command");
            }
            return strengths.ToArray();
        }

        /// <summary>
        /// The overloads below turn a bool into 1 or 0 and an enum into its numeric value, then
        /// come here.
        /// </summary>
        protected void CmdConfSet(ConfigParams param, int value)
        {
            ExecuteAscii(new CmdRrAscii("CONFSET", (int)param, value));
        }

        protected void CmdConfSet(ConfigParams param, bool value)
        {
            CmdConfSet(param, value ? 1 : 0);
        }

        protected void CmdConfSet(ConfigParams param, HeadphoneJackValues value)
        {
            CmdConfSet(param, (int)value);
        }

        protected void CmdConfSet(ConfigParams param, OperationModeValues value)
        {
            CmdConfSet(param, (int)value);
        }

        protected void CmdConfSet(ConfigParams param, AlternateChannelSwitchingValues value)
        {
            CmdConfSet(param, (int)value);
        }

        /// <summary>
        /// Parses the second field of the first reply line as hex, so a field of 1A yields 26.
        /// Returns 0 after Throw.
        /// </summary>
        protected int CmdConfGet(ConfigParams param)
        {
            try
            {
                return Int32.Parse(ExecuteAscii(new CmdRrAscii("CONFGET", (int)param))[0].Split(ASCII_DELIMS)[1], System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception ex)
            {
                Throw("Error getting config parameter", ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// The first field is the reference time in Unix seconds and the second is the device tick
        /// count at that moment. DeviceReferenceTime is the reference time minus ticks/256 seconds,
        /// so 25600 ticks move it 100 s earlier. A zero reference falls back to the current PC
        /// time, and the returned 0 tells Init to set a new reference.
        /// </summary>
        protected uint CmdEpochRefGet()
        {
            try
            {
                string[] replies = ExecuteAscii(new CmdRrAscii("EPOCHREFGET"))[0].Split(ASCII_DELIMS);

                uint refTimestamp = UInt32.Parse(replies[0], System.Globalization.NumberStyles.HexNumber);
                uint refClockValue = UInt32.Parse(replies[1], System.Globalization.NumberStyles.HexNumber);
                
                if (refTimestamp > 0)
                    m_ComputerTimeReference = FromUnixTime(refTimestamp);
                else
                    m_ComputerTimeReference = DateTime.Now;
                
                TypedSettings.DeviceReferenceTime = m_ComputerTimeReference.AddMilliseconds(-TimestampToMilliseconds(refClockValue));
                
                return refTimestamp;
            }
            catch(Exception ex)
            {
                Throw("Error getting epoch reference", ex.Message);
            }
            return 0;
        }

        protected uint CmdEpochRefSet()
        {
            try
            {
                // Two attempts at the DTR handshake. If both fail, the exception at the end goes
                // to Throw.
                for (int i = 0; i < 2; i++)
                {
                    // Convert.ToInt64 rounds to the nearest second, so the result may be up to
                    // half a second behind or ahead of now.
                    long unixTimestamp = ToUnixTime(DateTime.Now);
                    
                    var timeOffset = (FromUnixTime(unixTimestamp).Subtract(DateTime.Now)).TotalMilliseconds;
                    // The target second ends up 200 to 1200 ms ahead. At 12:00:00.300 the rounded
                    // value 12:00:00 is 300 ms behind, so 1 is added to give 12:00:01. At
                    // 12:00:00.700 the rounded value 12:00:01 is 300 ms ahead and is kept. At
                    // 12:00:00.850 it is only 150 ms ahead, so 1 is added to give 12:00:02.
                    if (timeOffset < 200) // exec anyway if delayed over 200ms else delay until next second (used later for target calculation)
                    {
                        unixTimestamp += (timeOffset < -800 ? 2 : 1);
                    }

                    DateTime refernceTime = FromUnixTime(unixTimestamp);

                    // X8 pads the Unix seconds to eight hex digits. The reply below must start
                    // with the same string.
                    string setTimestamp = unixTimestamp.ToString("X8");

                    Dbg.Log(Dbg.Level.Detail, this, String.Format("Waiting {0:0}ms before pulling DTR line", refernceTime.Subtract(DateTime.Now).TotalMilliseconds));
                    
                    Execute(new CmdRr("EPOCHREFSET;" + setTimestamp, false)); // set timestamp and wait for reply->will be send synced to next second

                    // A busy loop without sleeping keeps the DTR edge within DTR_DELAY ms of the
                    // target second.
                    do
                    {
                    } while ((refernceTime.Subtract(DateTime.Now)).TotalMilliseconds > DTR_DELAY);

                    m_Port.DtrEnable = true;

                    Dbg.Log(Dbg.Level.Detail, this, "DTR line pulled");

                    // Thread.Sleep makes the pulse at least 200 ms long; it can run longer.
                    Thread.Sleep(200); // hold DTR low for 200ms (according to the manual)

                    m_Port.DtrEnable = false;

                    Dbg.Log(Dbg.Level.Detail, this, "DTR line release");

                    // The device first echoes a line starting "EPOCHREFSET;00", then a line with
                    // the timestamp and its tick count at the pulse. DeviceReferenceTime is
                    // derived from them as in CmdEpochRefGet. Any mismatch moves on to the next
                    // attempt.
                    string reply = ReceiveReply(false, WIRELESS_SCANINTERVAL);

                    if (reply.StartsWith("EPOCHREFSET;00", StringComparison.OrdinalIgnoreCase)) // received startup byte
                    {
                        reply = ReceiveReply(false, WIRELESS_SCANINTERVAL);
                        if (reply.StartsWith(setTimestamp + ";", StringComparison.OrdinalIgnoreCase))
                        {
                            ReceiveEmptyLine();

                            uint refClockValue = UInt32.Parse(reply.Split(ASCII_DELIMS)[1], System.Globalization.NumberStyles.HexNumber);

                            TypedSettings.DeviceReferenceTime = refernceTime.AddMilliseconds(-TimestampToMilliseconds(refClockValue));

                            return refClockValue;
                        }
                    }
                }

                // retries too many
                throw new Exception();
            }
            catch
            {
                Throw("Error setting epoch reference");
            }
            return 0;
        }

        protected uint CmdTimeStampGet() // A Debug-Tools command (only hub firmware) -> not in general release!
        {
            try
            {
                // The whole first reply line is parsed as one hex number.
                return UInt32.Parse(ExecuteAscii(new CmdRrAscii("TIMESTAMPGET"))[0], System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception ex)
            {
                Throw("Error getting timestamp", ex.Message);
            }
            return 0;
        }

        protected uint[] CmdEpochRefAdj1D()
        {
            try
            {
                // Refused until DeviceReferenceTime is at least two days in the past. The two
                // values come from two separate reply lines, unlike CmdEpochRefGet, which splits
                // one line.
                if (DateTime.Now.Subtract(TypedSettings.DeviceReferenceTime).TotalDays < 2) Throw("Command not allowed, device has to run at least two days");

                string[] replies = ExecuteAscii(new CmdRrAscii("EPOCHREFADJ1D"));

                uint unixTimestamp = UInt32.Parse(replies[0], System.Globalization.NumberStyles.HexNumber);
                uint refClockValue = UInt32.Parse(replies[1], System.Globalization.NumberStyles.HexNumber);

                m_ComputerTimeReference = FromUnixTime(unixTimestamp);
                TypedSettings.DeviceReferenceTime = m_ComputerTimeReference.AddMilliseconds(-TimestampToMilliseconds(refClockValue));

                return new uint[] { unixTimestamp, refClockValue };
            }
            catch (Exception ex)
            {
                Throw("Error adjusting epoch time", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The first reply line has five hex fields in PassingInfo constructor order: count, start
        /// id, start timestamp, last id, last timestamp. Return code 0x11 becomes a
        /// WrongBoxModeException, which Init passes on unchanged. Every other failure goes through
        /// Throw.
        /// </summary>
        protected PassingInfo CmdPassingInfoGet() // by default not yet supported
        {
            CmdRrAscii cmd = new CmdRrAscii("PASSINGINFOGET");

            try
            {
                cmd.NoLogging = true;

                string[] replies = ExecuteAscii(cmd)[0].Split(ASCII_DELIMS); // wait

                return new PassingInfo(Int32.Parse(replies[0], System.Globalization.NumberStyles.HexNumber), UInt32.Parse(replies[1], System.Globalization.NumberStyles.HexNumber), UInt32.Parse(replies[2], System.Globalization.NumberStyles.HexNumber), UInt32.Parse(replies[3], System.Globalization.NumberStyles.HexNumber), UInt32.Parse(replies[4], System.Globalization.NumberStyles.HexNumber));
            }
            catch (Exception ex)
            {

                if(cmd.RetCode == 0x11)
                {
                    string exMessage = "Error getting passing info: Wrong Operation Mode (ERR 0x11)";
                    Dbg.Log(Dbg.Level.Error, this, exMessage);
                    throw new WrongBoxModeException(exMessage, ex);
                } else
                    Throw("Error getting passing info", ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Asks for passings from m_LastPassingId, sent as eight hex digits. The first reply line
        /// must echo that id, and its second field is the count. Only the first count lines are
        /// kept, each one advancing m_LastPassingId; further lines are read and dropped until an
        /// empty line.
        /// </summary>
        protected string[] CmdPassingGet(int totalExpectedPassings = 0, int passingCounter = 0)
        {
            try
            {
                string cmdString=m_LastPassingId.ToString("X8");
                
                // pass minPassId
                string result = Execute(new CmdRrAscii("PASSINGGET", cmdString));

                uint retCode = GetReturnCode(result);

                bool returnCodeEnabled=retCode != 0;

                string reply = ReceiveReply(false, RECEIVE_TIMEOUT);

                if (!reply.StartsWith(cmdString, StringComparison.OrdinalIgnoreCase))
                    throw new Exception("Invalid passing info: " + reply);

                string[] parts = reply.Split(ASCII_DELIMS);

                uint count = UInt32.Parse(parts[1], System.Globalization.NumberStyles.HexNumber);
                

                // On a nonzero return code the count field becomes the new start id, the trailing
                // empty line is consumed, and UnsuccessfulCommand is thrown. The catch below then
                // passes it to Throw.
                if (returnCodeEnabled)
                {
                    m_LastPassingId = count;

                    ReceiveEmptyLine(); // receive empty line

                    string exMessage = String.Format("PASSINGGET unsuccessful (ERR 0x{0:X2})", retCode);
                    Dbg.Log(Dbg.Level.Error, this, exMessage + ", continuing with new MinPassingId " + Convert.ToString(count)); // add Text as detail here
                    throw new UnsuccessfulCommand(exMessage);
                }

                List<string> lines = new List<string>((int)count);

                while (!String.IsNullOrEmpty(reply = ReceiveReply(false, RECEIVE_TIMEOUT)))
                {
                    if (count > 0)
                    {
                        lines.Add(reply);

                        m_LastPassingId++;
                        count--;

                        passingCounter++;
                        // passingCounter lets progress carry on across several calls. With 50
                        // expected and 20 already received, the first line here shows 21/50 at
                        // 42%. Progress is shown only when more than ten passings are expected.
                        if (totalExpectedPassings > 10)
                        {
                            SetStatus($"Receiving passing {passingCounter}/{totalExpectedPassings}", (100 * passingCounter) / totalExpectedPassings);
                        }
                    }
                }

                return lines.ToArray();
            }
            catch (Exception ex)
            {
                Throw("Error getting passings", ex.Message, ex);
                return null;
            }
        }

        #endregion

        #region Conversion to DateTime

        /// <summary>
        /// Returns a UTC-kind DateTime for the given seconds since 1970.
        /// </summary>
        static DateTime FromUnixTime(long unixTime)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// Convert.ToInt64 rounds the seconds to the nearest whole number instead of truncating
        /// them, with banker's rounding at exactly .5.
        /// </summary>
        static long ToUnixTime(DateTime date)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((date - epoch).TotalSeconds);
        }

        #endregion

        #region Other properties
        public bool IsWritingConfig { get { return m_DoWriteConfig; } }
        #endregion

        #region Tray Scanning

        /// <summary>
        /// InitializeObject creates a new instance, so each reader starts with these defaults until
        /// they are changed.
        /// </summary>
        public class ScanSettings
        {
            public int Repetitions { get; set; }

            public int Power { get; set; }

            public int ScanInterval { get; set; }

            public int RowColSwitchDelay { get; set; }

            public int PowerRampUpTime { get; set; }

            public ScanSettings()
            {
                Repetitions = 0;
                Power = 20;
                // Ramp-up delay defaults to 500 ms.
                PowerRampUpTime = 500;
                ScanInterval = 100;
                RowColSwitchDelay = 900;
            }

        }

        /// <summary>
        /// The tray-scan properties below are runtime state and are left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public TrayScanStates TrayScanState { get; set; }

        [XmlIgnore]
        public ScanSettings TrayScanSettings { get; set; }

        [XmlIgnore]
        public List<TrayAntenna> TrayScanAntennas { get; set; }

        [XmlIgnore]
        public DateTime TrayScanStart { get; set; }

        [XmlIgnore]
        public DateTime TrayScanFinish { get; set; }  
        #endregion

        /// <summary>
        /// Filled from the five PASSINGINFOGET fields in order. The parameterless constructor
        /// leaves every value at zero.
        /// </summary>
        public class PassingInfo
        {
            public int Count { get; set; }
            public uint StartId { get; set; }
            public uint StartTimeStamp { get; set; }
            public uint LastId { get; set; }
            public uint LastTimeStamp { get; set; }
            
            public PassingInfo()
            {
            }

            public PassingInfo(int count, uint startId, uint startTimeStamp, uint lastId, uint lastTimeStamp)
            {
                Count = count;
                StartId = startId;
                StartTimeStamp = startTimeStamp;
                LastId = lastId;
                LastTimeStamp = lastTimeStamp;
            }
        }

        #region Regex help

        /// <summary>
        /// Matches lines such as "fw=12 hw=3 NAME svn-build-version= 456". The svn part is optional
        /// and may have a space after '='.
        /// </summary>
        protected Regex m_VersionRex = new Regex(@"^fw=(?<fw>\d+) hw=(?<hw>\d+) (?<name>\S+)(?: svn-build-version= ?(?<svn>\d+))?", RegexOptions.IgnoreCase);
        /// <summary>
        /// Allows an optional "set word " prefix before "config", so both queried and just-set
        /// configuration lines match.
        /// </summary>
        protected Regex m_ConfigRex = new Regex(@"^(set (\w)+ )?config decoderid=(?<sn>\S+) (?<name>\S+) in (?<mode>\S+) power=(?<power>\d+)% channel=(?<channel>\d+) loopid=(?<loopid>\d+)", RegexOptions.IgnoreCase);
        protected Regex m_BeepRex = new Regex(@"\(Beep\) (?<beep>\w+)", RegexOptions.IgnoreCase);
        protected Regex m_TimestampRex = new Regex(@"^ts=(?<ts>\d+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// The RSSI may carry a 0x prefix and the temperature may be negative. Compiled trades a
        /// slower first use for faster repeated matching of passing lines.
        /// </summary>
        protected Regex m_PassingRex = new Regex(@"^pass id=(?<id>\S+) #(?<counter>\d+) (?<timelag>\d+) (?<detections>\d+)~ (0x)?(?<rssi>\w+)db (?<temp>[-]?\d+)c (?<volts>\w+) (?<loop>\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        #endregion

    }
}
