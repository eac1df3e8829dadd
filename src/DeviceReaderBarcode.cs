/*
 * Drives a serial barcode scanner from a background worker. The worker opens the port, and Init
 * reads the firmware version and serial number from the REVINF reply and then configures the
 * scanner. After that the worker loops, reading incoming lines and polling pending actions.
 * StartScan only sets flags; the worker picks up m_StartScan in CheckPendingActions and runs
 * DoScan, which triggers the scanner, waits for one line and stores it as LastScanData. Every
 * command is prefixed with SYN, and menu commands are framed as "M", CR, then the command and a
 * terminator.
 */
namespace TagTool;

using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Xml.Serialization;

public class DeviceReaderBarcode : DeviceReader
{
    #region Properties

    public override string Group => "Barcode Scanners";

    [XmlIgnore]
    public SettingsDeviceReaderBarcode TypedSettings { get => Settings as SettingsDeviceReaderBarcode; }

    /// <summary>
    /// True only while the port is open and m_IsUpdating is false.
    /// </summary>
    public override bool IsConnected { get => m_Port.IsOpen && !m_IsUpdating; }

    public virtual string LastScanData { get => m_LastScanData; }

    public virtual bool ScanRunning { get => m_ScanRunning; }

    #endregion

    #region Construction

    public DeviceReaderBarcode()
    {
    }

    public DeviceReaderBarcode(Manager manager, UsbDevice usbDevice) : base(manager, usbDevice)
    {
    }

    protected override void InitializeObject()
    {
        base.InitializeObject();

        Name = "Barcode Scanner";
        Settings = new SettingsDeviceReaderBarcode();

        // The port is set to 115200 baud, 8 data bits, no parity, one stop bit and no handshake,
        // with 500 ms read and write timeouts; replies end with CR.
        m_Port = new ComPort()
        {
            BaudRate = 115200,
            DataBits = 8,
            StopBits = StopBits.One,
            Parity = Parity.None,
            Handshake = Handshake.None,
            DtrEnable = false,
            ReadTimeout = RECEIVE_TIMEOUT,
            WriteTimeout = TRANSMIT_TIMEOUT,
            ReadBufferSize = 8192,
            NewLine = "\r",
        };
    }

    public override void SetUsbDevice(UsbDevice usbDevice)
    {
        base.SetUsbDevice(usbDevice);
        // The port name comes from the USB device and must be set before the worker opens the
        // port.
        this.m_Port.PortName = usbDevice.Port;
    }

    #endregion

    #region Connection handling
    public override void Connect()
    {
        StartWorker();
    }

    public override void Disconnect()
    {
        StopWorker();
    }

    protected override void Init()
    {
        try
        {
            base.Init();
            // Both buffers are discarded so that leftover bytes are not read as the REVINF reply.
            this.m_Port.DiscardInBuffer();
            this.m_Port.DiscardOutBuffer();
            var versionStr = SendMenuCommand("REVINF", false);
            var versionData = versionStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TypedSettings.FirmwareVersion = (versionData[2].Split(new string[] { ": " }, StringSplitOptions.None))[1];
            TypedSettings.Serialnumber = versionData[4].Split(new string[] { ": " }, StringSplitOptions.None)[1];
            SendMenuCommand("VSUFCR", false);
            // Feedback is switched off after setup and switched on only for the duration of
            // DoScan.
            SetVisualFeedback(false);
            SendMenuCommand("PAPHHF", false);
        }
        catch
        {
            throw new Exception("Device unsupported");
        }
    }

    /// <summary>
    /// Sends three menu commands with a value appended: enabled gives BEPBEP1, BEPLED1 and
    /// PWRNOL150, and disabled gives BEPBEP0, BEPLED0 and PWRNOL0.
    /// </summary>
    protected void SetVisualFeedback(bool enabled)
    {
        SendMenuCommand("BEPBEP" + (enabled ? "1" : "0"), false);
        SendMenuCommand("BEPLED" + (enabled ? "1" : "0"), false);
        SendMenuCommand("PWRNOL" + (enabled ? "150" : "0"), false);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Runs on the caller's thread and only sets flags for the worker. m_StartScan is volatile so
    /// the worker sees the change. ScanRunning stays true until DoScan's finally block clears it.
    /// </summary>
    public virtual void StartScan()
    {
        Dbg.Log(Dbg.Level.Detail, this, "Barcode scan requested");
        m_LastScanData = null;
        m_StartScan = true;
        m_ScanRunning = true;
    }

    protected override bool CheckPendingActions()
    {
        base.CheckPendingActions();

        // Check if scan requested
        if (m_StartScan)
        {
            // The flag is cleared before the scan starts, so a StartScan call made during the scan
            // triggers one more scan afterwards.
            m_StartScan = false;
            DoScan();
            return true;
        }

        // The base result is ignored. Returning true only when a scan ran tells the worker it was
        // busy, so the worker skips its idle sleep.
        return false;
    }

    protected virtual void DoScan()
    {
        Dbg.Log(Dbg.Level.Detail, this, "Barcode scan started");

        SetVisualFeedback(true);
        // T is sent to start reading, and U is sent in the finally block to end it, whether or not
        // data arrived.
        SendCommand("T");

        // Now wait for reply
        var scanStart = DateTime.Now;
        try
        {
            // Waits up to the ReadTimeout setting. On timeout LastScanData stays null, as
            // StartScan left it.
            m_LastScanData = ReceiveReply(LINE_END, TypedSettings.ReadTimeout);
        }
        catch (TimeoutException)
        {
            Dbg.Log(Dbg.Level.Detail, this, "No barcode data received");
        }
        finally
        {
            // The duration in ms is recorded on every exit, including a timeout.
            TypedSettings.LastScanDuration = Convert.ToInt32(DateTime.Now.Subtract(scanStart).TotalMilliseconds);
            SendCommand("U");
            SetVisualFeedback(false);
            m_ScanRunning = false;
            SetChangedFlag();
            Dbg.Log(Dbg.Level.Detail, this, "Barcode scan finished");
        }
    }

    /// <summary>
    /// Phase one opens the port; if that fails, the error is shown only when m_IsPresent is set,
    /// and the worker ends. Phase two runs Init and then the receive loop. It repeats Init when
    /// m_DoFirmwareUpdate is seen while the port is idle.
    /// </summary>
    protected override void m_Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
        try
        {
            e.Result = 1; // Opening serial port...
            m_IsBusy = true;

            base.m_Worker_DoWork(sender, e);

            try
            {
                m_Port.Open();
                m_HasJustAppeared = false;
            }
            catch (Exception ex)
            {
                if (m_IsPresent)
                    SetError("Error connecting to serial port: " + ex.Message);
                return;
            }
        }
        finally { m_IsInitializing = false; m_IsBusy = false; }

        try
        {
            var restart = true;
            while (restart)
            {
                restart = false;

                try
                {
                    e.Result = 2; // Initializing...
                    m_IsBusy = true;
                    Init();
                    SetChangedFlag();
                }
                catch (Exception ex)
                {
                    SetError(ex.Message);
                    return;
                }
                finally
                {
                    m_IsInitializing = false;
                }
                e.Result = 0; // Running

                while (!m_Worker.CancellationPending)
                {
                    try
                    {
                        // While no bytes are waiting, the worker polls pending actions and sleeps
                        // 10 ms only if nothing was done. It exits with Cancel set once the port
                        // closes or cancellation is requested.
                        while (m_Port.BytesToRead == 0)
                        {
                            if (!m_Port.IsOpen || m_Worker.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }
                            else if (m_DoFirmwareUpdate)
                            {
                                restart = true; // Re-initialize to support firmware update
                                break;
                            }
                            else
                            {
                                m_IsBusy = CheckPendingActions();

                                if (!m_IsBusy)
                                    Thread.Sleep(10);
                            }
                        }

                        if (restart)
                            break;

                        m_IsBusy = true;
                        // Reads one CR-terminated line once bytes are available. In this class
                        // ParseLine accepts every line, so the warning is left to derived classes
                        // that override it.
                        var receiveLine = ReceiveReply(LINE_END, RECEIVE_TIMEOUT);
                        if (!ParseLine(receiveLine))
                            Dbg.Log(Dbg.Level.Warning, this, "Received invalid message: " + receiveLine);

                        // Process serial command queue
                        ProcessCommandQueue(1);

                        // Check pending actions
                        CheckPendingActions();
                    }
                    catch (TimeoutException) { }
                }
            }
        }
        catch (Exception ex)
        {
            SetError(ex.Message);
        }
        finally
        {
            // Every exit from phase two closes the port and marks the worker cancelled, including
            // an Init failure.
            m_IsBusy = false;
            m_Port.Close();
            e.Cancel = true;
        }
    }

    protected virtual bool ParseLine(string line)
    {
        return true;
    }

    #endregion

    #region Settings

    protected override void SetSetting(string settingName)
    {
    }

    /// <summary>
    /// Reads nothing from the device; it only toggles the lock and signals a change.
    /// </summary>
    protected override void GetSettings(bool force = false)
    {
        if (!m_Port.IsOpen)
            return;
        Settings.LockUpdates = true;
        Settings.LockUpdates = false;

        SetChangedFlag();
    }

    #endregion

    #region Communication

    protected virtual void SendCommand(string cmd)
    {
        m_Port.Write(CHAR_SYN + cmd + "\r");
    }

    protected virtual string SendMenuCommand(string cmd, bool isPermanent = false)
    {
        var term = isPermanent ? "." : "!";

        // For example, REVINF is written as SYN, "M", CR, "REVINF!", and the reply is read up to
        // "!"; a permanent command ends with "." instead.
        m_Port.Write(CHAR_SYN + "M" + "\r" + cmd + term);
        return ReceiveReply(term, RECEIVE_TIMEOUT);
    }

    /// <summary>
    /// Repeats ReadTo until some text arrives or timeout ms have passed, then throws
    /// TimeoutException. Each ReadTo can itself block for the port's 500 ms ReadTimeout, so the
    /// total wait may overshoot timeout by up to one read.
    /// </summary>
    protected string ReceiveReply(string end, int timeout = RECEIVE_TIMEOUT)
    {
        var lineStart = DateTime.Now;
        string receiveLine = null;

        do
        {
            try
            {
                receiveLine = this.m_Port.ReadTo(end);
            }
            catch (TimeoutException) { }

            if (receiveLine != null)
                break;
        }
        while (DateTime.Now.Subtract(lineStart).TotalMilliseconds < timeout);

        if (receiveLine == null)
            throw new TimeoutException();

        return receiveLine;
    }

    protected static string LINE_END = "\r";

    #endregion
    #region Protocol constants

    protected const char CHAR_ENQ = '\u0005';
    protected const char CHAR_ACK = '\u0006';
    protected const char CHAR_NAK = '\u0015';
    protected const char CHAR_SYN = '\u0016';
    protected const int RECEIVE_TIMEOUT = 500;
    protected const int TRANSMIT_TIMEOUT = 500;

    #endregion


    #region USB search ID's
    public const string USB_ENUMERATOR = @"USB\VID_0C2E&PID_0B6A&MI_00";
    public const string USB_ENUMERATOR2 = @"USB\VID_0C2E&PID_0ECA&MI_00";
    #endregion

    #region Field Members

    protected ComPort m_Port;
    protected string m_LastScanData;
    protected bool m_ScanRunning;
    protected volatile bool m_StartScan;

    #endregion
}
