/*
 * An active reader that uses the ASCII command set. Settings are written and read one parameter at
 * a time through CmdConfSet, CmdConfGet and CmdInfoGet. Passings are pulled by polling the
 * device's passing info and then fetching the unread ids in batches. A tray scan first configures
 * the scan parameters, then sends TRAYSCAN and consumes streamed replies until one comes back
 * empty. Both paths put their detections into m_ReceiveBuffer under a lock, and both advance
 * m_LastPassingId, the read position they share. Each operation returns early when the port is
 * closed or the firmware is unsupported.
 */
namespace TagTool;

using System;

public class DeviceReaderActiveAscii : DeviceReaderActive
{

    #region Construction

    public DeviceReaderActiveAscii()
    {
    }

    public DeviceReaderActiveAscii(Manager manager, UsbDevice device)
        : base(manager, device)
    {
    }

    #endregion

    #region Settings

    /// <summary>
    /// Maps one changed setting name to one device configuration parameter; names not listed in the
    /// switch are ignored.
    /// </summary>
    protected override void SetSetting(string settingName)
    {
        if (!m_Port.IsOpen || !IsFirmwareSupported)
            return;

        switch (settingName)
        {
            case "ReadPower":
                CmdConfSet(ConfigParams.LoopPower, this.TypedSettings.ReadPower);
                break;
            case "ChannelId":
                CmdConfSet(ConfigParams.ChannelId, this.TypedSettings.Channel);
                break;
            case "LoopId":
                CmdConfSet(ConfigParams.LoopId, this.TypedSettings.LoopId);
                break;
        }
    }

    /// <summary>
    /// The force flag is not used here. If any read throws, the finally block still releases
    /// LockUpdates, but the exception then propagates, so CheckForWarnings and SetChangedFlag are
    /// skipped.
    /// </summary>
    protected override void GetSettings(bool force = false)
    {
        if (!m_Port.IsOpen || !IsFirmwareSupported)
            return;

        this.Settings.LockUpdates = true;

        try
        {
            TypedSettings.ReadPower = CmdConfGet(ConfigParams.LoopPower);
            // The device reports flags as numbers: only 1 reads as true, and every other value
            // reads as false.
            TypedSettings.AutoShutdown = (CmdConfGet(ConfigParams.AutoShutdownOnPowerLoss) == 1);
            TypedSettings.ChargingViaUsb = (CmdConfGet(ConfigParams.ChargingViaUsb) == 1);
            TypedSettings.Channel = CmdConfGet(ConfigParams.ChannelId);
            TypedSettings.LoopId = CmdConfGet(ConfigParams.LoopId);
            // Voltages arrive in tenths of a volt. The cast to float comes before the division so
            // the fraction is kept: 123 becomes 12.3, whereas integer division would give 12.
            TypedSettings.ExternalSupplyVoltage = (float)CmdInfoGet(InfoParams.SupplyVoltage) / 10;
            TypedSettings.BatteryVoltage = (float)CmdInfoGet(InfoParams.BatteryVoltage) / 10;
            TypedSettings.BatteryPercentage = CmdInfoGet(InfoParams.BatteryLevel);
            TypedSettings.ChargingState = (BatteryStateValues)CmdInfoGet(InfoParams.BatteryState);
            TypedSettings.InternalTemperature = CmdInfoGet(InfoParams.InternalTemperature);
            TypedSettings.LoopState = (LoopStatusValues)CmdInfoGet(InfoParams.LoopStatus);
            TypedSettings.DeviceBoxMode = (BoxModeValues)CmdConfGet(ConfigParams.BoxMode);
        }
        finally
        {
            this.Settings.LockUpdates = false;
        }

        // Runs only after LockUpdates has been released, so warnings are checked against the
        // complete set of freshly read values.
        CheckForWarnings();

        SetChangedFlag();
    }

    #endregion



    #region Passing handling

    /// <summary>
    /// Treats a passing as the tray scanner's button press only when all four conditions hold.
    /// Those conditions include WakeupCounter 65535 and HitCount 255, which are the largest 16-bit
    /// and 8-bit unsigned values.
    /// </summary>
    protected bool IsTrayScanButton(DetectionActive detection)
    {
        return (
            this.BoxType == DeviceReaderRr.BoxTypes.TrayScanner &&
            detection.IsMarkerPassing &&
            detection.WakeupCounter == 65535 &&
            detection.HitCount == 255
        );
    }

    /// <summary>
    /// Returns true only if at least one detection was added to m_ReceiveBuffer during this call.
    /// </summary>
    protected override bool CheckForPassings()
    {
        if (!IsConnected || !IsFirmwareSupported)
            return false;

        var passingInfo = CmdPassingInfoGet();

        // A drop in the device's passing count is treated as a reset, and reading restarts at the
        // reported StartId.
        if (passingInfo.Count < m_PassingCount)
            m_LastPassingId = passingInfo.StartId;

        m_PassingCount = passingInfo.Count;

        // Number of ids still unread, fixed for the whole loop while offset grows. For example,
        // LastId 20 and m_LastPassingId 15 give 6.
        var count = (int)(passingInfo.LastId - m_LastPassingId + 1);
        var passingsAdded = 0;

        // Nothing is fetched when the device holds no passings or when every id up to LastId has
        // already been read.
        if (passingInfo.Count > 0 && passingInfo.LastId >= m_LastPassingId)
        {
            SetStatus("Receiving passings...", -1);
            var offset = 0;
            // CmdPassingGet advances m_LastPassingId past each passing it fetches; the loop also
            // ends when a fetch returns nothing.
            while (passingInfo.LastId >= m_LastPassingId)
            {
                var passings = CmdPassingGet(count, offset);
                if (passings == null || passings.Length == 0)
                    break;

                // The offset moves past what was just fetched: if a first call returns 4 of 6
                // passings, the next call asks again for count 6 at offset 4.
                offset += passings.Length;

                DetectionList detections = new DetectionList();
                foreach (var p in passings)
                {
                    try
                    {
                        var detection = new DetectionActive(Manager, this, p);

                        // A button press is never buffered. It requests a tray scan only when the
                        // press is less than 5000 ms old, so older presses still sitting in the
                        // device buffer are dropped without starting a scan.
                        if (this.BoxType == DeviceReaderRr.BoxTypes.TrayScanner && IsTrayScanButton(detection))
                        {
                            try
                            {
                                if ((DateTime.Now.Subtract(detection.DetectionTime).TotalMilliseconds) < 5000)
                                    Manager.RequestTrayScan();

                                continue;
                            }
                            catch (Exception e)
                            {
                                SetError("Cannot start tray scan: " + e.Message);
                                continue;
                            }
                        }

                        // Detections marked IsFromTrayScan are left out here, because DoTrayScan
                        // puts tray-scan detections into m_ReceiveBuffer itself.
                        if (!detection.IsFromTrayScan)
                            detections.Add(detection);
                    }
                    catch (Exception ex)
                    {
                        // A passing that fails to convert is logged and skipped; the rest of the
                        // batch is still processed.
                        Dbg.Log(Dbg.Level.Error, this, "Error processing passing: " + p, ex);
                    }
                }

                if (detections.Count > 0)
                {
                    // Every write to m_ReceiveBuffer in these reader classes takes this lock.
                    lock (m_ReceiveBuffer)
                    {
                        m_ReceiveBuffer.AddRange(detections);
                    }
                    passingsAdded += detections.Count;
                }
            }

            SetStatus(null, -1);
        }

        return (passingsAdded > 0);
    }

    #endregion

    #region Tray Scan handling

    protected override void DoTrayScan(int antenna = 0)
    {
        // The tray has 5 row antennas and 4 column antennas, and each pass scans all rows and then
        // all columns.
        var antennasPerRow = 5;
        var antennasPerCol = 4;
        var antennasPerPass = antennasPerRow + antennasPerCol;
        // One pass plus one per repetition. For example, Repetitions 2 gives 3 passes and
        // totalCycles = 9 * 3 + 2 = 29, which is the denominator of the progress percentage.
        var passes = TrayScanSettings.Repetitions + 1;
        var totalCycles = antennasPerPass * passes + 2;
        var cycles = 0;

        try
        {
            // m_IsWaiting stays set for the whole scan and is cleared in the finally block on
            // every exit.
            m_IsWaiting = true;
            SetStatus("Starting scan...", -1);

            TrayScanStart = DateTime.Now;
            TrayScanFinish = DateTime.MinValue;
            TrayScanState = TrayScanStates.Scanning;

            // The list of expected antennas is rebuilt under its lock. Pass 0 yields row entries
            // (1,0,0) to (5,0,0), then column entries (0,1,0) to (0,4,0); later passes repeat this
            // with their pass number.
            lock (TrayScanAntennas)
            {
                TrayScanAntennas.Clear();
                for (var pass = 0; pass < passes; pass++)
                {
                    for (var row = 0; row < antennasPerRow; row++)
                        TrayScanAntennas.Add(new TrayAntenna(row + 1, 0, pass));

                    for (var col = 0; col < antennasPerCol; col++)
                        TrayScanAntennas.Add(new TrayAntenna(0, col + 1, pass));
                }
            }

            // Repetitions are clamped between 0 and 10 and power between 0 and 100 before each
            // value is narrowed to a byte.
            CmdConfSet(ConfigParams.TrayScanRepetitions, (byte)Utils.Limit(TrayScanSettings.Repetitions, 10, 0));
            CmdConfSet(ConfigParams.TrayScanPower, (byte)Utils.Limit(TrayScanSettings.Power, 100, 0));
            // Times are converted to device units of 1000 ms / 256 and clamped to
            // one byte.
            CmdConfSet(ConfigParams.TrayScanInterval, (byte)Utils.Limit((TrayScanSettings.ScanInterval * 256) / 1000, 255, 0));
            // The ramp-up delay is scaled down by a further 10 after the unit conversion, using
            // integer division: 500 ms gives 500 * 256 / 1000 = 128, and then 128 / 10 = 12.
            CmdConfSet(ConfigParams.TrayScanRampUpDelay, (byte)Utils.Limit((TrayScanSettings.PowerRampUpTime * 256 / 1000) / 10, 255, 0)); // 10: Stretch Factor
            // Example: a 100 ms row-to-column delay becomes 100 * 256 / 1000 = 25.
            CmdConfSet(ConfigParams.TrayScanRowToColumnDelay, (byte)Utils.Limit((TrayScanSettings.RowColSwitchDelay * 256 / 1000), 255, 0));

            // TrayScanStart is set again here so that the time spent configuring the device is not
            // counted as scan time.
            TrayScanStart = DateTime.Now;
            TrayAntenna currentAntenna = null;

            // TRAYSCAN with argument 0 starts the scan; the same command with 255 is sent when the
            // scan is aborted.
            ExecuteAscii(new CmdRrAscii("TRAYSCAN", 0), false);

            // The first reply may take up to PowerRampUpTime ms, and each later reply up to 2000
            // ms. The loop ends at the first null or empty reply, and each reply is parsed as one
            // detection line.
            for (var value = ReceiveReply(false, TrayScanSettings.PowerRampUpTime); !string.IsNullOrEmpty(value); value = ReceiveReply(false, 2000))
            {
                // The abort flag is checked only when a reply arrives, so an abort takes effect
                // with the next line from the device.
                if (Manager.AbortingTrayScan)
                {
                    ExecuteAscii(new CmdRrAscii("TRAYSCAN", 255), false);
                    break;
                }

                var detection = new DetectionActive(Manager, this, value);
                detection.IsFromTrayScan = true;

                // A marker passing signals an antenna switch. It closes the previous antenna's
                // time window at the marker's time and opens the window of the entry whose index
                // and pass match. When no entry matches, currentAntenna becomes null and the
                // status shows "Waiting...".
                if (detection.IsMarkerPassing)
                {
                    if (currentAntenna != null)
                        currentAntenna.ScanEnd = detection.DetectionTime;

                    currentAntenna = TrayScanAntennas.Find(e => (e.Index == detection.TrayScanAntenna && e.Pass == detection.TrayScanPass));

                    if (currentAntenna != null)
                        currentAntenna.ScanStart = detection.DetectionTime;

                    // Progress uses integer division per marker; for example, the 10th marker of
                    // 29 cycles gives 100 * 10 / 29 = 34 percent.
                    SetStatus(currentAntenna != null ? $"Scanning {currentAntenna.ToString()}..." : "Waiting...", (100 * ++cycles / totalCycles));
                }
                else
                {
                    // A tag detection goes to the first antenna that grabs it. If an antenna that
                    // IsSimilar to that one already holds the same tag, both antennas are marked
                    // invalid.
                    foreach (var trayAntenna in TrayScanAntennas)
                    {
                        if (trayAntenna.GrabDetection(detection))
                        {
                            var similar = TrayScanAntennas.Find(e => (e.IsSimilar(trayAntenna) && e.HasTagDetection(detection)));
                            if (similar != null)
                            {
                                similar.IsValid = false;
                                trayAntenna.IsValid = false;
                            }
                            break;
                        }
                    }
                }

                // Every reply is buffered, whether it is a marker or a tag detection.
                lock (m_ReceiveBuffer)
                {
                    m_ReceiveBuffer.Add(detection);
                }

                // Advances the read position used by CheckForPassings by one for each streamed
                // reply.
                m_LastPassingId++;
            }

            TrayScanFinish = DateTime.Now;
            TrayScanState = TrayScanStates.Finished;

            Dbg.Log(Dbg.Level.Detail, this, "TRAYSCAN finished");
            SetStatus("Finishing...", -1);
        }
        catch (Exception ex)
        {
            // A failure is recorded as the Error state with a finish time and reported through
            // SetError; the exception is not rethrown.
            TrayScanFinish = DateTime.Now;
            TrayScanState = TrayScanStates.Error;
            SetError($"Error scanning tray: {ex.Message}");
        }
        finally
        {
            SetStatus(null, -1);
            m_IsWaiting = false;
        }
    }

    #endregion
}
