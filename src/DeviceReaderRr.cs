/*
 * Drives reader boxes over a serial port from a background worker, which opens the port,
 * identifies the box in Init, then loops reading lines for ParseLine while polling for passings,
 * queued commands and pending actions between reads. Identification first tries ASCII mode and
 * INFOGET queries, then falls back to a SNIFF reply parsed by regex. Commands are CmdRr subclasses
 * whose ToString gives the wire text and whose CheckReply validates the first reply line; Execute
 * writes and reads under a lock on the port. A firmware update is only flagged by
 * StartFirmwareUpdate; the monitor loop sees the flag and reruns Init, which flashes the box
 * before identifying it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO.Ports;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using static TagTool.DeviceReaderRr;

namespace TagTool
{
    /// <summary>
    /// Subclasses supply ParseLine and settings handling; BoxType should be changed through
    /// SetBoxType so Name and InternalName follow the matching BoxTypeList entry.
    /// </summary>
    public abstract class DeviceReaderRr : DeviceReader
    {
        /// <summary>
        /// Each value is sent by CmdInfoGet as a two-digit hex INFOGET parameter, and every reply
        /// except BuildRevision is parsed as hex.
        /// </summary>
        public enum InfoParams : byte
        {
            DecoderId = 1,
            FirmwareVersion = 2,
            HardwareVersion = 3,
            BoxType = 4,
            BatteryVoltage = 5,
            Reserved = 6,
            BatteryState = 7,
            BatteryLevel = 8,
            InternalTemperature = 9,
            SupplyVoltage = 10,
            LoopStatus = 11,
            BuildRevision = 12
        }

        public enum Protocol
        {
            Unknown,
            Ascii,
            Debug,
            Binary
        }

        /// <summary>
        /// Init casts the box's reported number straight into this enum, so a number with no member
        /// still becomes a BoxTypes value; SetBoxType then takes names from the UnsupportedDevice
        /// entry.
        /// </summary>
        public enum BoxTypes
        {
            BootloaderMode = 5,
            BinaryMode = 6,
            ActiveExtension = 10,
            UsbTimingBox = 40,
            ManagementBox = 30,
            ManagementBoxCT = 1,
            TrayScanner = 70,
            TrackBox = 14,
            UnsupportedDevice = 0xE0,
            UnsupportedFirmware = 0xE1,
            Initializing = 240,
            BlockedPort = 241,
            FatalProtocolError = 242
        }

        public const string USB_ENUMERATOR = @"FTDIBUS\VID_0403+PID_6001";

        /// <summary>
        /// ASCII replies are semicolon separated with the value or return code in field 1, so
        /// "ASCII;00" yields code 0.
        /// </summary>
        protected char[] ASCII_DELIMS = new char[] { ';' };

        /// <summary>
        /// Milliseconds; DoFirmwareUpdate raises both to 2000 and restores these values in its
        /// finally block.
        /// </summary>
        protected const int RECEIVE_TIMEOUT = 500;
        protected const int TRANSMIT_TIMEOUT = 500;

        protected Protocol m_CurrentProtocol;

        protected ComPort m_Port;
        /// <summary>
        /// Holds every line ReceiveReply gets except DEBUG312 echoes, and every line
        /// ReceiveEmptyLine reads; access is locked on the queue itself, which ClearConsoleOutput
        /// reaches through the ConsoleOutput property.
        /// </summary>
        protected Queue<string> m_ConsoleOutput;

        /// <summary>
        /// Both timestamps feed FormatLogLine so each log line shows the delay since the opposite
        /// direction; DateTime.MinValue suppresses that prefix.
        /// </summary>
        protected DateTime m_LastCommandSentTime;
        protected DateTime m_LastReplyReceivedTime;

        /// <summary>
        /// Set by Init after a firmware update and cleared by the worker after each Init attempt.
        /// </summary>
        protected bool m_FirstInitAfterUpdate;

        public BoxTypes BoxType { get; set; }

        /// <summary>
        /// Lookup from BoxTypes to display and internal names, kept out of XML serialization; some
        /// entries have a null internal name.
        /// </summary>
        [XmlIgnore]
        public List<ActiveBoxType> BoxTypeList = new List<ActiveBoxType>
            {
                new ActiveBoxType(BoxTypes.BootloaderMode, "Active Box (Bootloader)", "ActiveUnknown"),
                new ActiveBoxType(BoxTypes.BinaryMode, "Active Box (Binary Mode)", "ActiveUnknown"),
                new ActiveBoxType(BoxTypes.ActiveExtension, "Active Extension", null),
                new ActiveBoxType(BoxTypes.UsbTimingBox, "USB Timing Box", "USBTimingBox"),
                new ActiveBoxType(BoxTypes.ManagementBox, "Management Box", "ManagementBox"),
                new ActiveBoxType(BoxTypes.ManagementBoxCT, "ChronoTrack Box", "CTExtension"),
                new ActiveBoxType(BoxTypes.TrayScanner, "TrayScanner", null),
                new ActiveBoxType(BoxTypes.TrackBox, "TrackBox", null),
                new ActiveBoxType(BoxTypes.UnsupportedDevice, "Unsupported Device", "ActiveUnknown"),
                new ActiveBoxType(BoxTypes.UnsupportedFirmware, "Active Box (Outdated Firmware)", "ActiveUnknown"),
                new ActiveBoxType(BoxTypes.Initializing, "Active Box (Initializing)", "ActiveUnknown"),
                new ActiveBoxType(BoxTypes.BlockedPort, "Blocked Port", "ActiveUnknown"),
                new ActiveBoxType(BoxTypes.FatalProtocolError, "Active Box (FataProtocolError)", "ActiveUnknown")
            };

        [XmlIgnore]
        public Queue<string> ConsoleOutput
        {
            get => m_ConsoleOutput;
        }

        /// <summary>
        /// Reports false while a firmware update runs, even though the port stays open.
        /// </summary>
        public override bool IsConnected
        {
            get => m_Port.IsOpen && !m_IsUpdating;
        }

        public override bool CanUpdateFirmware
        {
            get => IsHardwareSupported;
        }

        public override bool IsHardwareSupported
        {
            get => BoxType != BoxTypes.UnsupportedDevice
                        && BoxType != BoxTypes.BlockedPort
                        && BoxType != BoxTypes.BinaryMode
                        && !IsInitializing;
        }

        /// <summary>
        /// Needs a parsed firmware version of at least 2.6; SetVersion writes "2.7.0" for firmware
        /// 27, which passes, while 25 gives "2.5.0" and fails.
        /// </summary>
        public override bool IsFirmwareSupported
        {
            get => (IsHardwareSupported
                        && BoxType != BoxTypes.BootloaderMode
                        && BoxType != BoxTypes.UnsupportedFirmware
                        && new Version(Settings.FirmwareVersion) >= new Version("2.6"));
        }


        public DeviceReaderRr()
        {
        }

        public DeviceReaderRr(Manager manager, UsbDevice usbDevice) : base(manager, usbDevice)
        {
            // The box shows as initializing until the worker's Init assigns its real type.
            SetBoxType(BoxTypes.Initializing);
        }

        /// <summary>
        /// Resetting both timestamps to MinValue means the first logged command and reply carry no
        /// delay prefix.
        /// </summary>
        public override void Connect()
        {
            ClearConsoleOutput();

            m_DoFirmwareUpdate = false;
            m_LastCommandSentTime = DateTime.MinValue;
            m_LastReplyReceivedTime = DateTime.MinValue;
            StartWorker();
        }

        public override void Disconnect()
        {
            StopWorker();
            base.Disconnect();
        }

        public void ClearConsoleOutput()
        {
            lock (ConsoleOutput)
            {
                m_ConsoleOutput.Clear();
            }
        }

        /// <summary>
        /// The port runs at 19200 baud, 8 data bits, no parity, one stop bit; NewLine "\n" makes
        /// ReadLine and WriteLine use line feed only, and PortName is filled later by SetUsbDevice.
        /// </summary>
        protected override void InitializeObject()
        {
            base.InitializeObject();

            m_CanExternallyChangeConfig = true;

            m_CurrentProtocol = Protocol.Unknown;
            m_Port = new ComPort
            {
                BaudRate = 19200,
                DataBits = 8,
                StopBits = StopBits.One,
                Parity = Parity.None,
                Handshake = Handshake.None,
                DtrEnable = false,
                ReadTimeout = RECEIVE_TIMEOUT,
                WriteTimeout = TRANSMIT_TIMEOUT,
                ReadBufferSize = 8192,
                NewLine = "\n",
            };
            m_ConsoleOutput = new Queue<string>(255);
        }

        protected override void m_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // e.Result marks the phase reached: 1 while opening the port, 2 during Init, 0
                // once monitoring.
                e.Result = 1;
                m_IsBusy = true;
                base.m_Worker_DoWork(sender, e);

                // Do not connect if box type is unsupported.
                if (BoxType == BoxTypes.UnsupportedDevice && !m_HasJustAppeared && !m_DoFirmwareUpdate)
                    return;

                // First, try to open serial port.
                try
                {
                    // If the port cannot be opened while the box is present and its type still
                    // unknown, it is marked BlockedPort, and the error text is suppressed because
                    // the type already says so.
                    m_Port.Open(); // Throws IOException
                    m_HasJustAppeared = false;
                }
                catch (Exception ex)
                {
                    if (m_IsPresent)
                    {
                        if (BoxType == BoxTypes.Initializing || BoxType == BoxTypes.UnsupportedDevice)
                            SetBoxType(BoxTypes.BlockedPort);
                        SetError(BoxType == BoxTypes.BlockedPort ? null : ("Error connecting to serial port: " + ex.Message));
                    }
                    return;
                }
            }
            finally
            {
                // Runs on the early returns too, so the flags are cleared even when the worker
                // never gets past opening the port.
                m_IsInitializing = false;
                m_IsBusy = false;
            }

            try
            {
                // Repeats only when a firmware update request breaks out of monitoring; otherwise
                // the single break below ends the loop after one pass.
                for (; ; )
                {
                    bool restartInit = false;
                    try
                    {
                        // Then, query settings
                        e.Result = 2;
                        m_IsBusy = true;
                        Init();
                    }
                    catch (Exception ex)
                    {
                        // A failed Init ends the worker only for UnsupportedDevice; any other box
                        // still enters monitoring with the error shown.
                        SetError(ex.Message);
                        if (BoxType == BoxTypes.Initializing)   // There was no valid reply to any of our queries
                            SetBoxType(BoxTypes.UnsupportedFirmware);
                        else if (BoxType == BoxTypes.UnsupportedDevice)
                            return;
                    }
                    finally
                    {
                        m_IsInitializing = false;
                        m_FirstInitAfterUpdate = false;
                    }

                    // If everything went well, enter monitoring mode
                    e.Result = 0;
                    // A TimeoutException from ReceiveReply is swallowed by the catch below, so a
                    // missing line just restarts the wait.
                    while (!m_Worker.CancellationPending)
                    {
                        try
                        {
                            // Wait for data
                            while (m_Port.BytesToRead == 0)
                            {
                                // A port closed from elsewhere ends the worker as cancelled, and
                                // the outer finally still closes it.
                                if (!m_Port.IsOpen || m_Worker.CancellationPending)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                // restartInit leaves this wait loop and the monitor loop, and the
                                // outer loop then reruns Init, which performs the pending update.
                                if (m_DoFirmwareUpdate)
                                {
                                    restartInit = true;
                                    break;
                                }
                                try
                                {
                                    try
                                    {
                                        m_IsBusy = false;
                                        // m_IsBusy records whether this round did any work; when
                                        // nothing was done, the command queue and pending actions
                                        // are tried, and if those are idle too the thread sleeps
                                        // 10 ms instead of spinning.
                                        m_IsBusy = CheckForPassings();

                                        if (LastError != null)
                                        {
                                            // Lowering both sides makes this a case-insensitive
                                            // match, so a mode or PASSINGGET error is cleared by
                                            // the first polling round that completes without
                                            // throwing.
                                            if (LastError.ToLower().Contains("Wrong Operation Mode".ToLower())
                                                || LastError.ToLower().Contains("PASSINGGET unsuccessful".ToLower()))
                                                SetError(null);
                                        }
                                    }
                                    catch (Exception ex) when (ex is WrongBoxModeException || ex.InnerException is UnsuccessfulCommand)
                                    {
                                        // These errors only show the message and pause polling for
                                        // 100 ms, so monitoring keeps running.
                                        SetError(ex.Message);
                                        Thread.Sleep(100);
                                    }
                                    catch
                                    {
                                        // Any other exception skips the TimeoutException handler
                                        // below and reaches the outer catch, which records it and
                                        // ends the worker.
                                        throw;
                                    }

                                    if (!m_IsBusy)
                                        m_IsBusy = ProcessCommandQueue() || CheckPendingActions();
                                }
                                finally
                                {
                                    if (!m_IsBusy)
                                        Thread.Sleep(10);
                                }
                            }
                            if (restartInit)
                                break;
                            m_IsBusy = true;

                            // Read incoming data
                            string line = ReceiveReply();

                            // Then, parse it
                            if (!ParseLine(line))
                                Dbg.Log(Dbg.Level.Warning, this, "Received invalid message: " + line);

                            // Process enqueued commands and pending actions
                            ProcessCommandQueue();
                            // Queued commands and pending actions are also serviced after each
                            // received line, not only while idle.
                            CheckPendingActions();
                        }
                        catch (TimeoutException)
                        {
                        }
                    }
                    if (restartInit)
                        continue;
                    break;
                }
            }
            catch (Exception ex)
            {
                SetError(ex.Message);
            }
            finally
            {
                // Every exit path closes the port and marks the work as cancelled.
                m_IsBusy = false;
                m_Port.Close();
                e.Cancel = true;
            }
        }


        /// <summary>
        /// The default accepts any line; returning false only logs a warning in the monitor loop.
        /// </summary>
        protected virtual bool ParseLine(string line)
        {
            return true;
        }

        /// <summary>
        /// The update must run before identification so the reflashed box is identified afresh;
        /// error types are reset to Initializing so a later retry can recover from them.
        /// </summary>
        protected override void Init()
        {
            if (m_DoFirmwareUpdate)
            {
                m_DoFirmwareUpdate = false;
                DoFirmwareUpdate();
                m_FirstInitAfterUpdate = true;
            }

            if (BoxType == BoxTypes.BlockedPort || BoxType == BoxTypes.UnsupportedDevice || BoxType == BoxTypes.UnsupportedFirmware)
                SetBoxType(BoxTypes.Initializing);
            m_IsInitializing = true;

            // Held for the whole identification and released in the finally, which also raises the
            // changed flag once.
            Settings.LockUpdates = true;

            try
            {
                base.Init();

                // Discarding both buffers keeps leftover monitoring traffic from being taken as a
                // reply to the queries below.
                m_Port.DiscardInBuffer();
                m_Port.DiscardOutBuffer();

                // First, try to switch to ASCII mode
                bool asciiFailed = false;
                // Any exception, a timeout included, counts as a failed switch and sends
                // identification down the SNIFF path.
                try { SetProtocol(Protocol.Ascii); } catch { asciiFailed = true; }

                if (!asciiFailed)
                {
                    // Query box info; the type goes first, since the ID's prefix depends on it.
                    SetBoxType((BoxTypes)CmdInfoGet(InfoParams.BoxType));
                    SetId(CmdInfoGet(InfoParams.DecoderId));
                    // Hardware 12 becomes "1.2", and firmware 26 with build 5 becomes "2.6.5".
                    SetVersion(CmdInfoGet(InfoParams.HardwareVersion),
                               CmdInfoGet(InfoParams.FirmwareVersion),
                               CmdInfoGet(InfoParams.BuildRevision));
                }
                else
                {
                    // Sniff for devices in binary mode
                    string reply = null;
                    try
                    {
                        // Only replies naming one of these two boxes are accepted; any other reply
                        // or failure marks the device unsupported, and the finally still runs.
                        reply = Execute(new CmdRr("SNIFF", true));
                        if (!reply.StartsWith("ACTIVE_EXTENSION") && !reply.StartsWith("TRACKBOX"))
                            throw new Exception("Unsupported");
                    }
                    catch
                    {
                        SetBoxType(BoxTypes.UnsupportedDevice);
                        return;
                    }
                    Regex re;
                    // A trailing semicolon selects the form with an ID: "TRACKBOX;A;123;26;10;"
                    // gives id 123, firmware 26 and hardware 10; the other form ends in a single
                    // digit captured as d, which is not used.
                    if (reply.EndsWith(";"))
                        re = new Regex(@"^(?<name>\S+);(?<mode>\w+);(?<id>\d+);(?<fw>\d+);(?<hw>\d+);?$", RegexOptions.IgnoreCase);    // with ID
                    else
                        re = new Regex(@"^(?<name>\S+);(?<mode>\w+);(?<fw>\d+);(?<hw>\d+);(?<d>\d)$", RegexOptions.IgnoreCase);  // TrackBox type1 hw

                    var match = re.Match(reply);
                    if (match.Groups["id"].Success)
                        SetId(match.Groups["id"].Value);
                    // A reply matching neither pattern leaves the groups empty, so int.Parse
                    // throws and the outer catch marks the firmware unsupported.
                    SetVersion(int.Parse(match.Groups["hw"].Value), int.Parse(match.Groups["fw"].Value));

                    // Mode B means the boot loader is active and identification stops here; any
                    // other mode clears a previous BootloaderMode.
                    if (match.Groups["mode"].Value.Equals("B", StringComparison.OrdinalIgnoreCase))
                    {
                        SetBoxType(BoxTypes.BootloaderMode);
                        return;
                    }
                    else
                        if (BoxType == BoxTypes.BootloaderMode)
                        SetBoxType(BoxTypes.Initializing);

                    if (match.Groups["name"].Value.Equals("TRACKBOX", StringComparison.OrdinalIgnoreCase))
                    {
                        SetBoxType(BoxTypes.TrackBox);
                        // The ID is set again because SetId picks its prefix from BoxType, which
                        // has just become TrackBox.
                        if (match.Groups["id"].Success)
                            SetId(match.Groups["id"].Value);
                        return;
                    }
                }

                // Cleared before the version check because IsFirmwareSupported goes through
                // IsHardwareSupported, which tests IsInitializing.
                m_IsInitializing = false;

                // Check firmware version.
                if (!IsFirmwareSupported)
                {
                    SetBoxType(BoxTypes.UnsupportedFirmware);
                    SetError("Unsupported firmware version: V" + TypedSettings.FirmwareVersion.ToString());
                }
            }
            catch
            {
                // Any failure during identification marks the firmware unsupported, and the worker
                // records the resulting message.
                SetBoxType(BoxTypes.UnsupportedFirmware);
                Throw("Unsupported device");
            }
            finally
            {
                m_IsInitializing = false;
                Settings.LockUpdates = false;
                SetChangedFlag();
            }
        }

        protected int CmdInfoGet(InfoParams param)
        {
            try
            {
                // Sends e.g. "INFOGET;02" for FirmwareVersion and parses field 1 of the first data
                // line, so a field "1A" gives 26 in hex, while BuildRevision "26" gives decimal
                // 26.
                return int.Parse(ExecuteAscii(new CmdRrAscii("INFOGET", (int)param))[0].Split(ASCII_DELIMS)[1],
                    param == InfoParams.BuildRevision ? NumberStyles.Integer : NumberStyles.HexNumber);
            }
            catch (Exception ex)
            {
                Throw("Error getting info parameter", ex.Message);
                // Reached only if Throw returns without raising.
                return 0;
            }
        }

        protected void SetProtocol(Protocol protocol)
        {
            if (protocol == Protocol.Ascii)
            {
                string reply = Execute(new CmdRr("ASCII", true));
                int tries = 0;
                // Up to 11 unsolicited lines beginning with "pass" or "@" are skipped while
                // waiting for the ASCII reply; the check runs after each read, so the 11th read
                // ends the loop.
                while (reply != null && (reply.StartsWith("pass") || reply.StartsWith("@")))
                {
                    reply = ReceiveReply();
                    if (tries++ >= 10) break;
                }

                // A COMMANDNOTEXISTING reply is also accepted; in both cases the reply ends with
                // an empty line, which must be consumed.
                if (reply == null || !(reply.StartsWith("ASCII;00", StringComparison.OrdinalIgnoreCase)
                                        || reply.StartsWith("COMMANDNOTEXISTING;ff", StringComparison.OrdinalIgnoreCase)))
                    Throw("Could not enter ASCII mode", reply);
                ReceiveEmptyLine();
            }
            else if (protocol == Protocol.Debug)
            {
                // "DEBUG312;" is tried first, and if the box rejects it, the empty terminator is
                // consumed and the form without a semicolon is sent.
                string reply = Execute(new CmdRr("DEBUG312;", true));
                if (reply.StartsWith("COMMANDNOTEXISTING;ff", StringComparison.OrdinalIgnoreCase))
                {
                    ReceiveEmptyLine();
                    reply = Execute(new CmdRr("DEBUG312", true));
                }
                if (!reply.StartsWith("DEBUG312", StringComparison.OrdinalIgnoreCase))
                    Throw("Could not enter debug mode");

                // Appears sometimes after entering debug mode
                try { reply = ReceiveReply(); }
                catch (TimeoutException) { }
            }
            // Recorded only when the switch above did not throw.
            m_CurrentProtocol = protocol;
        }

        public override void Restart()
        {
            // RESET is queued without waiting for a reply, so it is sent later by the worker.
            if (IsPresent && IsConnected)
                EnqueueCommand(new CmdRr("RESET", false));
        }

        public override void StartFirmwareUpdate(Firmware newFirmware)
        {
            // Only sets a flag for the worker; requests made while one is pending, during an
            // update or while disconnected are ignored.
            if (m_DoFirmwareUpdate || IsUpdating || !IsConnected)
                return;

            m_NewFirmware = newFirmware;
            m_DoFirmwareUpdate = true;
            SetStatus("Starting update...", -1);
        }

        /// <summary>
        /// Runs on the worker thread inside Init and talks to the port directly, so replies bypass
        /// CheckReply and the console queue.
        /// </summary>
        protected override void DoFirmwareUpdate()
        {
            m_IsUpdating = true;
            SetError(null);
            SetStatus("Firmware update started", -1);

            m_Port.ReadTimeout = 2000;
            m_Port.WriteTimeout = 2000;

            Firmware fw; lock (m_NewFirmware) { fw = m_NewFirmware; }

            try
            {
                m_Port.DiscardInBuffer();
                m_Port.DiscardOutBuffer();

                string reply;

                // Reset device
                if (BoxType != BoxTypes.BootloaderMode)
                {
                    // The box answers RESET with two lines, and the second must be "rractive" in
                    // any case.
                    m_Port.WriteLine("RESET");
                    Dbg.Log(Dbg.Level.Detail, this, "RESET");
                    reply = m_Port.ReadLine();
                    Dbg.Log(Dbg.Level.Detail, this, reply);
                    reply = m_Port.ReadLine();
                    Dbg.Log(Dbg.Level.Detail, this, reply);
                    if (reply == null || reply.ToLower() != "rractive")
                        Throw("Cannot not reset device");
                }

                // Enter boot loader
                Thread.Sleep(200);
                m_Port.DiscardInBuffer();

                Dbg.Log(Dbg.Level.Info, this, "Start sending firmware");
                // Size is zero-padded to six digits and checksum to five, e.g. 12345 and 678 give
                // "LOAD=012345,00678"; the boot loader answers with the page size as two bytes,
                // high byte first, so 0x01 0x00 means 256.
                m_Port.WriteLine(string.Format("LOAD={0:d6},{1:d5}", fw.Size, fw.Checksum));
                byte byte1 = m_Port.ReadByte();
                byte byte2 = m_Port.ReadByte();
                int pageSize = ((byte1 << 8) + byte2);
                if (pageSize > 1024)
                    Throw("Could not enter boot loader");

                // 1000 bytes in 256-byte pages give 1000/256 + 1 = 4 pages: three full pages and a
                // last one of 232 bytes.
                int pages = fw.Size / pageSize + 1;
                int cur = 0;
                for (int i = 0; i < pages; i++)
                {
                    // Each attempt recomputes an XOR checksum seeded with 0xAA over the page and
                    // sends it after the data; reply 0 asks for a resend (at most five sends), 1
                    // accepts the page, and anything other than 1 after the loop fails.
                    byte sendResult = 0;
                    int firstByte = cur;

                    // Send one page, maybe up to 5 times
                    for (int j = 0; j < 5; j++)
                    {
                        // Calculate checksum
                        byte sum = 0xAA;
                        // Rewinding to the page start makes a resend repeat the same bytes; after
                        // success cur already points at the next page.
                        cur = firstByte;
                        for (int b = 0; b < pageSize && cur < fw.Size; b++)
                        {
                            sum ^= fw.Data[cur];
                            if (++cur >= fw.Size)
                                break;
                        }

                        // Send page
                        m_Port.Write(fw.Data, firstByte, cur - firstByte);
                        m_Port.WriteByte(sum);
                        sendResult = m_Port.ReadByte();
                        if (sendResult != 0) break;
                    }

                    if (sendResult != 1)
                        Throw(string.Format("Error writing page {0} of {1}", i + 1, pages));
                    // Progress is 100*i/pages, so the last of four pages shows 75 and the
                    // finalizing status sets 100.
                    SetStatus(string.Format("V{2} page {0}/{1}...", i + 1, pages, Convert.ToString(fw.Version)), 100 * i / pages);
                }
                SetStatus("Finalizing firmware...", 100);

                // The boot loader sends 2 once the whole image has been written.
                if (m_Port.ReadByte() != 2)
                    Throw("Error writing firmware to device");

                // Exit boot loader
                m_Port.WriteLine("DEBUG312");
                Thread.Sleep(1500);
                // Whatever the box prints within 1.5 s after DEBUG312 is discarded unread.
                reply = m_Port.ReadExisting();

                // Reset device
                SetStatus("Resetting device...", 100);
                m_Port.WriteLine("RESET");
                Dbg.Log(Dbg.Level.Detail, this, "RESET");
                reply = m_Port.ReadLine();
                Dbg.Log(Dbg.Level.Detail, this, reply);
                Thread.Sleep(3000);
                reply = m_Port.ReadLine();
                Dbg.Log(Dbg.Level.Detail, this, reply);
                // After the final reset the box must report rrActive and then an AUTOBOOT line.
                if (!reply.StartsWith("rrActive", StringComparison.OrdinalIgnoreCase))
                    Throw("Cannot finalize firmware");

                // Check autoboot
                Thread.Sleep(1500);
                reply = m_Port.ReadLine();
                Dbg.Log(Dbg.Level.Detail, this, reply);
                if (!reply.StartsWith("AUTOBOOT", StringComparison.OrdinalIgnoreCase))
                    Throw("Device does not boot");

                SetStatus("Update successful!", 100);
                Thread.Sleep(1500);
            }
            catch (TimeoutException)
            {
                // Only timeouts are turned into this message; other exceptions pass through
                // unchanged.
                Throw("Device not responding as expected");
            }
            finally
            {
                // Clearing m_IsUpdating makes IsConnected true again, and the normal timeouts are
                // restored for the monitor loop.
                m_IsUpdating = false;
                m_Port.ReadTimeout = RECEIVE_TIMEOUT;
                m_Port.WriteTimeout = TRANSMIT_TIMEOUT;
                SetStatus(null, -1);
            }
        }

        public override void SetUsbDevice(UsbDevice usbDevice)
        {
            base.SetUsbDevice(usbDevice);
            // The port name must be set before the worker opens the port.
            m_Port.PortName = usbDevice.Port;
        }

        /// <summary>
        /// Tens give the major number and units the minor: hardware 23 becomes "2.3", firmware 27
        /// with svn 1234 becomes "2.7.1234".
        /// </summary>
        protected void SetVersion(int hwVers, int fwVers, int svnVers = 0)
        {
            TypedSettings.HardwareVersion = string.Format("{0}.{1}", hwVers / 10, hwVers % 10);
            TypedSettings.FirmwareVersion = string.Format("{0}.{1}.{2}", fwVers / 10, fwVers % 10, svnVers);
        }

        protected void SetBoxType(BoxTypes type)
        {
            // An unknown type borrows the UnsupportedDevice names, but BoxType still keeps the
            // value passed in.
            var entry = BoxTypeList.Find(e => e.Type == type);
            if (entry == null)
                entry = BoxTypeList.Find(e => e.Type == BoxTypes.UnsupportedDevice);

            BoxType = type;
            InternalName = entry.InternalName;
            Name = entry.DisplayName;
            SetChangedFlag();
        }

        protected void SetBoxType(string internalName)
        {
            // Internal names shared by several entries resolve to the first one in the list, so
            // "ActiveUnknown" gives BootloaderMode.
            SetBoxType(BoxTypeList.Find(e => e.InternalName == internalName).Type);
        }

        protected void SetId(object id)
        {
            // Prefix "T" for TrackBox and "A" otherwise, so id 123 becomes "A-123".
            Settings.Serialnumber = string.Format("{0}-{1}", (BoxType == BoxTypes.TrackBox ? "T" : "A"), id);
        }

        protected string FormatLogLine(string line, DateTime lastTime)
        {
            // A 42 ms gap yields "[  42 ms] " before the line, the number padded to four
            // characters.
            return
                (lastTime > DateTime.MinValue ? string.Format("[{0,4:0} ms] ", DateTime.Now.Subtract(lastTime).TotalMilliseconds) : "")
                + line;
        }

        /// <summary>
        /// ASCII commands go through ExecuteAscii so their data lines and empty terminator are
        /// consumed; debug commands use Execute directly.
        /// </summary>
        protected override void ProcessCommand(Cmd command)
        {
            // Override one command
            if (command is CmdRrAscii)
            {
                ExecuteAscii(command as CmdRrAscii);
                return;
            }
            else if (command is CmdRrDebug)
            {
                Execute(command);
                return;
            }

            // Otherwise, pass to base
            base.ProcessCommand(command);
        }

        /// <summary>
        /// Returns null when the port is closed, "" when no reply is awaited, and otherwise the
        /// first reply line after CheckReply; the command must be a CmdRr.
        /// </summary>
        protected override string Execute(Cmd command)
        {
            if (!m_Port.IsOpen)
                return null;

            string line = command.ToString();
            var rrCommand = command as CmdRr;

            if (!rrCommand.NoLogging && !line.StartsWith("DEBUG312", StringComparison.OrdinalIgnoreCase))
                Dbg.Log(Dbg.Level.Detail, this, FormatLogLine(">> " + line, m_LastReplyReceivedTime));

            // Locking the port keeps each write and its reply read together when commands come
            // from different threads.
            lock (m_Port)
            {
                // Write line
                try { m_Port.WriteLine(line); m_LastCommandSentTime = DateTime.Now; } catch (Exception ex) { Throw("Error sending command: " + command, ex.Message); }

                // Read output
                if (rrCommand.WaitForReply)
                {
                    try
                    {
                        string reply = ReceiveReply(rrCommand.NoLogging);
                        if (!rrCommand.CheckReply(reply)) Throw("Invalid command reply received", reply);
                        return reply;
                    }
                    catch (TimeoutException) { throw; }
                    catch (Exception ex) { Throw("Error receiving reply for command: " + command, ex.Message); }
                }
            }
            return "";
        }

        /// <summary>
        /// An ASCII exchange is a status line such as "INFOGET;00", then data lines, then an empty
        /// line; with waitForData false, null is returned right after the status line.
        /// </summary>
        protected string[] ExecuteAscii(CmdRrAscii command, bool waitForData = true)
        {
            string reply = Execute(command);
            command.RetCode = GetReturnCode(reply);
            bool parsed = (command.RetCode == 0);

            if (!waitForData) return null;

            string line = ReceiveReply(command.NoLogging);
            List<string> lines = new List<string>(1);
            // Data lines are drained up to the empty line even when the return code is non-zero,
            // so the next command does not read them.
            while (line.Length > 0)
            {
                lines.Add(line);
                line = ReceiveReply(command.NoLogging);
            }
            if (!parsed)
                throw new Exception(string.Format("ASCII command error (ERR 0x{0}: {1}", command.RetCode, reply));
            return lines.ToArray();
        }

        /// <summary>
        /// Retries ReadLine until a line arrives or the timeout elapses; since each read already
        /// waits RECEIVE_TIMEOUT, the default usually gets one attempt before TimeoutException.
        /// </summary>
        protected string ReceiveReply(bool noLogging = false, int timeout = RECEIVE_TIMEOUT)
        {
            DateTime start = DateTime.Now;
            string line = null;
            do
            {
                try
                {
                    line = m_Port.ReadLine();
                }
                catch (TimeoutException) { }
                if (line != null)
                    break;
            }
            while ((DateTime.Now.Subtract(start)).TotalMilliseconds < timeout);

            if (line == null)
                throw new TimeoutException();

            m_LastReplyReceivedTime = DateTime.Now;
            // DEBUG312 echoes are kept out of both the console queue and the log.
            if (!line.StartsWith("DEBUG312", StringComparison.OrdinalIgnoreCase))
            {
                lock (m_ConsoleOutput)
                    m_ConsoleOutput.Enqueue(line);
                if (!noLogging)
                    Dbg.Log(Dbg.Level.Detail, this, FormatLogLine("<< " + line, m_LastCommandSentTime));
            }

            return line;
        }

        /// <summary>
        /// A single read without retry; a timeout propagates, and a non-empty line is still queued
        /// before being reported.
        /// </summary>
        protected string ReceiveEmptyLine()
        {
            string line = m_Port.ReadLine();
            lock (m_ConsoleOutput)
                m_ConsoleOutput.Enqueue(line);
            if (line != "")
                Throw("Received unexpected reply", line);
            return line;
        }

        protected uint GetReturnCode(string reply)
        {
            // "ASCII;00" gives 0 and "COMMANDNOTEXISTING;ff" gives 255.
            return uint.Parse(reply.Split(ASCII_DELIMS)[1], NumberStyles.HexNumber);
        }
    }

    /// <summary>
    /// Base for all commands here: ToString gives the wire text, WaitForReply decides whether
    /// Execute reads a line, and CheckReply accepts any reply by default.
    /// </summary>
    public class CmdRr : Cmd
    {
        public bool WaitForReply { get; set; }

        public CmdRr(string command, bool waitForReply = true)
            : base(command)
        {
            WaitForReply = waitForReply;
        }

        public virtual bool CheckReply(string reply)
        {
            return true;
        }
    }

    public class CmdRrDebug : CmdRr
    {
        public string Argument { get; set; }

        public CmdRrDebug(string command, bool waitForReply = true)
            : base(command, waitForReply)
        {
        }

        public CmdRrDebug(string command, string argument, bool waitForReply = true)
            : this(command, waitForReply)
        {
            Argument = argument;
        }

        public CmdRrDebug(string command, int argument, bool waitForReply = true)
            : this(command, Convert.ToString(argument), waitForReply)
        {
        }

        public override string ToString()
        {
            // An argument is appended after "=", so command "X" with argument 5 is sent as "X=5".
            return Command + (Argument != null ? "=" + Argument : "");
        }

        public override bool CheckReply(string reply)
        {
            // The reply must start with the command name, compared case-insensitively.
            return (reply != null && reply.StartsWith(Command, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class CmdRrDebug2 : CmdRrDebug
    {
        public string ExpectedReply { get; set; }

        public CmdRrDebug2(string command, string expectedReply)
            : base(command, true)
        {
            ExpectedReply = expectedReply;
        }

        public override bool CheckReply(string reply)
        {
            // Validates against a given prefix instead of the command name.
            return (reply != null && reply.StartsWith(ExpectedReply, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class CmdRrAscii : CmdRr
    {
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public uint RetCode { get; set; }

        public CmdRrAscii(string command, string param1 = null, string param2 = null)
            : base(command)
        {
            Param1 = param1;
            Param2 = param2;
        }

        /// <summary>
        /// Integers become at least two uppercase hex digits, so ("INFOGET", 11) is sent as
        /// "INFOGET;0B".
        /// </summary>
        public CmdRrAscii(string command, int param1)
            : this(command, param1.ToString("X2"), null)
        {
        }

        public CmdRrAscii(string command, int param1, int param2)
            : this(command, param1.ToString("X2"), param2.ToString("X2"))
        {
        }

        public override string ToString()
        {
            return Command + (Param1 != null ? ";" + Param1 : "") + (Param2 != null ? ";" + Param2 : "");
        }

        public override bool CheckReply(string reply)
        {
            return (reply != null && reply.StartsWith(Command, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class CmdRrWireless : CmdRr
    {
        public int Address { get; set; }
        public int Channel { get; set; }
        public string Route => "@" + (Address > -1 ? Convert.ToString(Address) : "")
                                   + ":" + (Channel > -1 ? Convert.ToString(Channel) : "");
        public string ResponseRegex { get; set; }

        public CmdRrWireless(int address, int channel, string command, bool waitForReply = true)
            : base(command, waitForReply)
        {
            Address = address;
            Channel = channel;
        }

        public CmdRrWireless(DeviceWireless device, string command, bool waitForReply = true)
            : this(device.Address, device.TypedSettings.Channel, command, waitForReply)
        {
            ResponseRegex = null;
        }

        public CmdRrWireless(DeviceWireless device, string command, string responseRegex, bool waitForReply = true)
            : this(device.Address, device.TypedSettings.Channel, command, waitForReply)
        {
            ResponseRegex = responseRegex;
        }

        public override string ToString()
        {
            // Address 5, channel 2 and command "X" give "@5:2<X".
            return Route + "<" + Command;
        }

        public override bool CheckReply(string reply)
        {
            if (ResponseRegex == null)
                return (reply != null && reply.StartsWith(Route, StringComparison.OrdinalIgnoreCase));
            return CheckReplyRegex(reply);
        }

        public bool CheckReplyRegex(string reply)
        {
            if (!reply.StartsWith(Route, StringComparison.OrdinalIgnoreCase))
                return false;
            if (ResponseRegex == null)
                return true;

            // Only the text after the first '>' is tested, so "@5:2>OK" is matched as "OK".
            string[] split = reply.Split(new char[] { '>' }, 2);
            if (split.Length != 2) return false;
            var re = new Regex(ResponseRegex, RegexOptions.IgnoreCase);
            return re.IsMatch(split[1]);
        }
    }
}
