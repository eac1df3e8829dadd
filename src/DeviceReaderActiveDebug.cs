/*
 * An active reader that uses the debug text protocol. Lines the device sends are routed by
 * ParseLine, by their prefix, to the parsers for passings, wireless lines and configuration.
 * Settings are written as POWER, CHANNEL and LOOPID commands. GetSettings only sends GETCONFIG,
 * and settings change when ParseConfig handles a config or set line. Init switches the supported
 * box types to this protocol and queues a dump of the device's passing buffer.
 */
namespace TagTool;

using System;
using System.Text.RegularExpressions;
using System.Threading;

public class DeviceReaderActiveDebug : DeviceReaderActive
{

    #region Construction

    public DeviceReaderActiveDebug()
    {
    }

    public DeviceReaderActiveDebug(Manager manager, UsbDevice device)
        : base(manager, device)
    {
    }

    #endregion

    #region Initalization

    protected override void Init()
    {
        base.Init();

        // Only these four box types are switched to the debug protocol; any other type keeps the
        // setup that base.Init left.
        if (this.BoxType == DeviceReaderRr.BoxTypes.UsbTimingBox ||
                this.BoxType == DeviceReaderRr.BoxTypes.ManagementBox ||
                this.BoxType == DeviceReaderRr.BoxTypes.ManagementBoxCT ||
                this.BoxType == DeviceReaderRr.BoxTypes.TrayScanner)
        {
            SetProtocol(DeviceReaderRr.Protocol.Debug);
            SetDefaultBoxMode();
            // Queued rather than executed, so the dump goes out through the command queue after
            // initialization.
            EnqueueCommand(new CmdRrDebug("DUMPPASSINGSBUFFER", false));
        }
    }
    #endregion

    #region Settings

    protected override void SetSetting(string settingName)
    {
        if (!m_Port.IsOpen || !IsFirmwareSupported)
            return;

        switch (settingName)
        {
            case "ReadPower":
                // Power is formatted with at least two digits; for example, 5 is sent as "05".
                Execute(new CmdRrDebug("POWER", String.Format("{0:00}", TypedSettings.ReadPower), true));
                break;
            case "ChannelId":
                Execute(new CmdRrDebug("CHANNEL", Convert.ToString(TypedSettings.Channel), true));
                break;
            case "LoopId":
                Execute(new CmdRrDebug("LOOPID", Convert.ToString(TypedSettings.LoopId), true));
                break;
        }
    }

    protected override void GetSettings(bool force = false)
    {
        if (!m_Port.IsOpen || !IsFirmwareSupported)
            return;

        // Nothing is read back here. Values change only when ParseConfig later handles a matching
        // config or set line.
        Execute(new CmdRrDebug("GETCONFIG", false));

        SetChangedFlag();
    }

    #endregion

    #region Receiving

    /// <summary>
    /// Prefixes are matched case-insensitively. Returning false marks the line as unrecognized,
    /// while "DUMPPASSINGS " lines are accepted and otherwise ignored.
    /// </summary>
    protected override bool ParseLine(string line)
    {
        if (line.StartsWith("pass", StringComparison.OrdinalIgnoreCase))
            return ParsePassing(line);
        if (line.StartsWith("@", StringComparison.OrdinalIgnoreCase))
            return ParseWireless(line);
        if (line.StartsWith("config", StringComparison.OrdinalIgnoreCase) || line.StartsWith("set", StringComparison.OrdinalIgnoreCase))
            return ParseConfig(line);
        // Shows a restart status and waits 3 s, then throws instead of returning, so a restart
        // line is never reported as parsed.
        if (line.StartsWith("restarting", StringComparison.OrdinalIgnoreCase))
        {
            SetStatus("Restarting...", -1);
            Thread.Sleep(3000);
            throw new Exception("Reconnecting...");
        }
        if (line.StartsWith("DUMPPASSINGS ", StringComparison.OrdinalIgnoreCase))
            return true;

        return false;
    }

    /// <summary>
    /// Returns false only for lines that IsDebugDetection rejects. Once recognized, the line counts
    /// as handled even if building the detection fails; that failure is reported through SetError.
    /// </summary>
    protected bool ParsePassing(string line)
    {
        if (!DetectionActive.IsDebugDetection(line))
            return false;

        Dbg.Log(Dbg.Level.Detail, this, "New detection received: " + line);

        try
        {
            var detection = new DetectionActive(Manager, this, line);
            lock (m_ReceiveBuffer)
            {
                m_ReceiveBuffer.Add(detection);
            }
        }
        catch (Exception x)
        {
            SetError($"Error parsing detection: {x.Message}");
        }

        return true;
    }

    /// <summary>
    /// Needs m_ConfigRex to supply the named groups power, channel and loopid. The values are
    /// assigned while updates are locked, and then UpdateValues pushes them to the property view.
    /// </summary>
    protected bool ParseConfig(string line)
    {
        var m = m_ConfigRex.Match(line);
        if (!m.Success)
            return false;

        Settings.LockUpdates = true;

        TypedSettings.ReadPower = int.Parse(m.Groups["power"].Value);
        TypedSettings.Channel = int.Parse(m.Groups["channel"].Value);
        TypedSettings.LoopId = int.Parse(m.Groups["loopid"].Value);

        Settings.Properties.UpdateValues();
        Settings.LockUpdates = false;
        return true;
    }

    #endregion
}
