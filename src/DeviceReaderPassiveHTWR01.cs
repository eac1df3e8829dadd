/*
 * Drives a passive tag reader through the StaticClassReaderB library. The worker opens the COM
 * port with OpenComPort, which fills m_PortIdx, the handle passed to every later library call.
 * Init reads the firmware version and the power setting. The worker then loops, running the
 * command queue or an Inventory_G2 poll whose buffer is decoded into detections for
 * m_ReceiveBuffer. On any exit the port is closed and m_PortIdx is reset to -1.
 */
namespace TagTool
{
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

using ReaderB;

public class DeviceReaderPassiveHTWR01 : DeviceReaderPassive
{
    #region Properties

    /// <summary>
    /// Internal name of this type (to be used in xml to distinguish custom types)
    /// </summary>
    public override string InternalName { get => "HTWR01"; set => _ = value; }
    public const string USB_ENUMERATOR = @"USB\VID_10C4&PID_EA60";
    protected const int READ_DELAY = 10;
    /// <summary>
    /// -1 means no port is open; the worker restores this value when it ends.
    /// </summary>
    protected int m_PortIdx = -1;

    public int PortIdx { get { return m_PortIdx; } }

    #endregion

    #region HTWRFreqBand

    protected enum HTWRFreqBand
    {
        fbUser = 0,
        fbChina = 1,
        fbUS = 2,
        fbKorea = 3,
        fbEU = 4
    };

    /// <summary>
    /// Parallel arrays in which entry i pairs a band with its minimum and maximum channel index;
    /// for example, index 2 is fbUS with channels 39 to 45.
    /// </summary>
    protected static HTWRFreqBand[] htwrFreqBands = { HTWRFreqBand.fbEU, HTWRFreqBand.fbUS, HTWRFreqBand.fbUS };
    protected static byte[] htwrBandMinIdx = { 0, 0, 39 };
    protected static byte[] htwrBandMaxIdx = { 14, 49, 45 };

    #endregion

    #region Construction

    public DeviceReaderPassiveHTWR01() : base()
    { }

    public DeviceReaderPassiveHTWR01(Manager manager, UsbDevice device) : base(manager, device)
    { }

    protected override void InitializeObject()
    {
        Settings = new SettingsDeviceReaderPassive();
        Name = "Passive Reader";
        base.InitializeObject();
    }

    #endregion

    #region Configuration

    protected override void SetSetting(string settingName)
    {
        if (!IsConnected)
            return;

        byte result = 0;
        if (settingName == "ReadPower")
        {
            var power = (byte)TypedSettings.ReadPower;

            // Any nonzero return is treated as failure, and the resulting exception propagates to
            // the caller.
            if (StaticClassReaderB.SetPowerParameter(ref result, ref power, m_PortIdx) != 0)
                throw new Exception($"Error setting reader power to {Convert.ToString(power)}");
        }
    }

    protected override void GetSettings(bool force = false)
    {
        // Init calls this with force set to true, because Init runs before the worker sets
        // m_IsConnected.
        if (!IsConnected && !force)
            return;

        byte readerType = 0;
        byte power = 0;
        // The return code is not checked; if the call leaves power untouched, ReadPower becomes 0.
        StaticClassReaderB.Getpower(ref readerType, ref power, m_PortIdx);
        TypedSettings.ReadPower = power;
    }

    #endregion

    #region Communication

    public override void Connect()
    {
        StartWorker();
    }

    public override void Disconnect()
    {
        StopWorker();
        // The error is cleared after stopping, so a deliberate disconnect leaves no error shown.
        SetError(null);
    }

    protected override void m_Worker_DoWork(object sender, DoWorkEventArgs e)
    {
        base.m_Worker_DoWork(sender, e);
        try
        {
            var comAddress = Convert.ToByte(255);

            var comPort = 1;
            // The COM number is parsed from the port name; it is 0 if parsing fails.
            Utils.ExtractInt(TypedSettings.PortName, out comPort);

            var result = StaticClassReaderB.OpenComPort(comPort, ref comAddress, 5, ref m_PortIdx);
            // When the open fails, a port number above 9 gets its own message; for example,
            // "COM12" parses to 12 and produces the COM1 to 9 hint.
            if (m_PortIdx == -1 && comPort > 9)
                throw new Exception("Cannot connect. Please use a COM port between COM1 and 9!");
            if (m_PortIdx == -1 && result != 0)
                throw new Exception("Error during connection!");

            Init();
            m_IsConnected = true;
            SetChangedFlag();

            while (!m_Worker.CancellationPending)
            {
                // Short-circuit evaluation means passings are not polled in an iteration where the
                // queue did work. The 10 ms sleep happens only when both calls report no activity.
                m_IsBusy = ProcessCommandQueue(100) || CheckForPassings();
                if (!m_IsBusy)
                    Thread.Sleep(READ_DELAY);
            }
        }
        catch (Exception ex)
        {
            SetError(ex.Message);
        }
        finally
        {
            // Runs on every exit, including a failed open, in which case -1 is passed to
            // CloseSpecComPort.
            StaticClassReaderB.CloseSpecComPort(m_PortIdx);
            m_PortIdx = -1;
            m_IsConnected = false;
            e.Cancel = true;
        }
    }

    #endregion

    protected override void Init()
    {
        base.Init();
        m_IsInitializing = true;
        try
        {
            byte comAddress = 0;
            byte[] versionInfo = new byte[2];
            byte[] trType = new byte[1];
            byte readerType = 0;
            byte dmaxfre = 0;
            byte dminfre = 0;
            byte powerdBm = 0;
            byte ScanTime = 0;
            // A nonzero return throws, and the exception ends the worker through its catch block.
            if (StaticClassReaderB.GetReaderInformation(ref comAddress, versionInfo, ref readerType, trType, ref dmaxfre, ref dminfre, ref powerdBm, ref ScanTime, m_PortIdx) != 0)
                throw new Exception("Error getting reader information");
            // The two version bytes form major.minor; for example, {3, 1} gives "3.1".
            var major = Convert.ToInt32(versionInfo[0]);
            var minor = Convert.ToInt32(versionInfo[1]);
            TypedSettings.FirmwareVersion = string.Format("{0}.{1}", major, minor);

            GetSettings(true);
        }
        finally
        {
            m_IsInitializing = false;
        }
    }

    /// <summary>
    /// Only the listed return codes are accepted, and any other code throws, which ends the worker
    /// loop. Returns true only when at least one detection was buffered.
    /// </summary>
    protected override bool CheckForPassings()

    {
        var cbuffer = new byte[5000];
        byte MaskMem = 0;
        int total = 0;
        int lenOfBuffer = 0;

        lock (this)
        {
            var ret = StaticClassReaderB.Inventory_G2(ref MaskMem, 0, 0, 0, cbuffer, ref total, ref lenOfBuffer, m_PortIdx);
            if (ret != 1 && ret != 2 && ret != 3 && ret != 4 && ret != 0xFB)
                throw new Exception("Invalid device response: " + ret.ToString());
        }

        DetectionList detections = new DetectionList();
        var idx = 0;
        // Each record in the buffer is a length byte followed by that many EPC bytes. The loop
        // runs at most lenOfBuffer times and stops once idx reaches total; for example, two
        // 12-byte EPCs with total 26 are read at offsets 0 and 13.
        for (var i = 0; i < lenOfBuffer; i++)
        {
            var Len = (int)cbuffer[idx];
            var epc = new byte[Len];
            Array.Copy(cbuffer, idx + 1, epc, 0, Len);
            var sEPC = RREncryption.rrDecodeEPC_Legacy(epc);

            // EPCs that decode to an empty string are skipped; every other EPC becomes a detection
            // stamped with the current time.
            if (sEPC.Length > 0)
                detections.Add(new DetectionPassive(Manager, this, DateTime.Now, 1, sEPC));
            idx += (Len + 1);

            if (idx >= total) break;
        }

        if (detections.Count > 0)
        {
            lock (m_ReceiveBuffer)
            {
                m_ReceiveBuffer.AddRange(detections);
            }
        }

        return detections.Count > 0;
    }
}
}
