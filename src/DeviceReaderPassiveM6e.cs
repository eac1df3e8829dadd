/*
 * A passive reader variant with a minimal worker. The worker runs Init, sets m_IsConnected, and
 * then loops every READ_DELAY ms until cancellation is requested. Settings handling consists only
 * of guard checks and an empty GetSettings. Any exception is reported through SetError, and the
 * finally block clears m_IsConnected.
 */
namespace TagTool
{
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

using TagTool.Properties;

public class DeviceReaderPassiveM6e : DeviceReaderPassive
{
    #region Properties

    /// <summary>
    /// Internal name of this type (to be used in xml to distinguish custom types)
    /// </summary>
    public override string InternalName { get => "M6e"; set => _ = value; }
    /// <summary>
    /// The same identifier string as DeviceReaderPassiveHTWR01.USB_ENUMERATOR.
    /// </summary>
    public const string USB_ENUMERATOR = @"USB\VID_10C4&PID_EA60";

    #endregion

    #region Construction

    public DeviceReaderPassiveM6e() : base()
    { }

    public DeviceReaderPassiveM6e(Manager manager, UsbDevice device)
        : base(manager, device)
    { }

    /// <summary>
    /// Settings is assigned before base.InitializeObject runs, in the same order as in
    /// DeviceReaderPassiveHTWR01.
    /// </summary>
    protected override void InitializeObject()
    {
        Settings = new SettingsDeviceReaderPassive();
        Name = "M6e Passive Reader";
        base.InitializeObject();
    }

    #endregion

    #region Configuration

    /// <summary>
    /// Returns early when not connected or when the firmware is unsupported; otherwise it does
    /// nothing further.
    /// </summary>
    protected override void SetSetting(string settingName)
    {
        if (!m_IsConnected)
            return;

        if (!IsFirmwareSupported)
            return;
    }

    protected override void GetSettings(bool force = false)
    {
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
    }

    protected override void m_Worker_DoWork(object sender, DoWorkEventArgs e)
    {
        base.m_Worker_DoWork(sender, e);
        try
        {
            // An Init failure skips the loop; the error is reported and m_IsConnected is left
            // false.
            Init();
            m_IsConnected = true;

            var detections = new DetectionList();
            while (!m_Worker.CancellationPending)
            {
                lock (this) { }
                detections.Clear();
                if (detections.Count > 0)
                {
                    lock (m_ReceiveBuffer)
                    {
                        m_ReceiveBuffer.AddRange(detections);
                    }
                }
                Thread.Sleep(READ_DELAY);
            }
        }
        catch (Exception x)
        {
            SetError(x.Message);
        }
        finally
        {
            m_IsConnected = false;
            e.Cancel = true;
        }
    }

    #endregion

    #region M6e Stuff

    /// <summary>
    /// Sets the 50 ms pause between worker loop iterations.
    /// </summary>
    protected const int READ_DELAY = 50;

    protected override void Init()
    {
        base.Init();
        m_IsInitializing = true;
        try
        {
            TypedSettings.FirmwareVersion = "";
            // Called without force; GetSettings is empty in this class.
            GetSettings();
        }
        finally
        {
            m_IsInitializing = false;
        }
    }

    #endregion
}
}
