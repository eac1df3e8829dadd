using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;

namespace TagTool.Tests
{
    /// <summary>
    /// The main window driving the Manager with the device stand-in (stubs/devices/device.py) playing an active box on
    /// COM5: a pty listed in the PnP file that the WMI stand-in answers from.
    /// </summary>
    public class ActiveBoxTests
    {
        class Box
        {
            public Process Process;
            public string LogFile, ComDir;
            public string Log => File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";
            public int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;
            /// <summary>
            /// The search for then starts at the first occurrence of first, so a then logged only
            /// before it does not count.
            /// </summary>
            public bool HasAfter(string first, string then) { string log = Log; int i = log.IndexOf(first); return i >= 0 && log.IndexOf(then, i) > 0; }

            public void Input(params string[] lines)
            {
                foreach (string line in lines)
                    Process.StandardInput.WriteLine(line);
                Process.StandardInput.Flush();
            }

            /// <summary>The end of its input unplugs the box: its link and PnP line go.</summary>
            public void Unplug()
            {
                Process.StandardInput.Close();
                Assert.True(Process.WaitForExit(5000));
            }
        }

        static string Script()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd drops a trailing slash so that each step goes up one folder. If the script
            // is never found, the directory becomes null and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "stubs/devices/device.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return Path.Combine(dir, "stubs/devices/device.py");
        }

        /// <summary>
        /// Plugs in a stand-in box with the given options, starts the main window (which discovers it and auto-connects),
        /// runs the test, then ends the window and the box (by its process id).
        /// </summary>
        static void WithBox(string options, Action<Box, Manager, frmMain> action, Action<Box> beforeStart = null)
        {
            // Each run gets its own folder, so logs, links and PnP files of different tests never
            // mix.
            string dir = Path.Combine(TestEnv.Root, "box-" + Guid.NewGuid().ToString("N"));
            Box box = new Box { LogFile = Path.Combine(dir, "box.log"), ComDir = Path.Combine(dir, "com") };
            string pnp = Path.Combine(dir, "pnp.txt");
            Directory.CreateDirectory(box.ComDir);
            // Set here for the Manager in this process, and again below for the box's process,
            // which fills the same files.
            Environment.SetEnvironmentVariable("TAGTOOL_COM_DIR", box.ComDir);
            Environment.SetEnvironmentVariable("TAGTOOL_PNP_FILE", pnp);
            ProcessStartInfo start = new ProcessStartInfo("python3", string.Format("\"{0}\" active --port COM5 --input - --log \"{1}\" {2}",
                Script(), box.LogFile, options)) { UseShellExecute = false, RedirectStandardInput = true };
            start.EnvironmentVariables["TAGTOOL_COM_DIR"] = box.ComDir;
            start.EnvironmentVariables["TAGTOOL_PNP_FILE"] = pnp;
            box.Process = Process.Start(start);
            Manager manager = null;
            frmMain form = null;
            try
            {
                // The box must be listed before the Manager starts, so that the first discovery
                // finds it.
                WaitFor(() => File.Exists(pnp) && File.ReadAllText(pnp).Contains("USB Serial Port (COM5)"));
                // This runs after the box is listed but before the Manager exists, so it can hold
                // the port or add devices that the first discovery will see.
                beforeStart?.Invoke(box);
                manager = TestEnv.NewManager();
                form = new frmMain(manager);
                action(box, manager, form);
            }
            finally
            {
                // The window closes first, so nothing still talks to the box when it is killed.
                if (form != null)
                    TestEnv.Close(manager, form);
                if (!box.Process.HasExited)
                    box.Process.Kill();
                Environment.SetEnvironmentVariable("TAGTOOL_PNP_FILE", null);
            }
        }

        /// <summary>
        /// The caller's line number goes into the message, so a timeout names the wait that failed.
        /// </summary>
        static void WaitFor(Func<bool> condition, int seconds = 20, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Assert.True(TestEnv.Pump(condition, seconds), "ActiveBoxTests.cs line " + line);
        }

        /// <summary>
        /// SingleOrDefault throws if two active boxes are listed.
        /// </summary>
        static DeviceReaderActiveAscii BoxOf(Manager manager) => manager.Devices.OfType<DeviceReaderActiveAscii>().SingleOrDefault();

        /// <summary>Waits until the box is connected (for the asciiCount-th time) and its settings have been read once.</summary>
        static DeviceReaderActiveAscii Connected(Box box, Manager manager, int asciiCount = 1, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Counting "<< ASCII" tells reconnects apart. A battery value above zero means the
            // settings were read. A poll logged after the last ASCII means polling restarted after
            // the latest connect.
            WaitFor(() => BoxOf(manager)?.State == Device.DeviceState.Connected && box.Count("<< ASCII") >= asciiCount && BoxOf(manager).TypedSettings.BatteryPercentage > 0
                          && box.Log.LastIndexOf("<< PASSINGINFOGET") > box.Log.LastIndexOf("<< ASCII"), 20, line);
            return BoxOf(manager);
        }

        static void Select(frmMain form, Device device)
        {
            TestEnv.Field<TabControl>(form, "tctTabs").SelectedTab = TestEnv.Field<TabPage>(form, "tpgDevices");
            TestEnv.Field<FastObjectListView>(form, "olvDevices").SelectObject(device);
            // This waits until the details panel shows this device and its properties are loaded.
            WaitFor(() => TestEnv.Field<Label>(form, "lblDeviceName").Text == device.Name
                          && TestEnv.Field<PropertyListView>(form, "plvDeviceDetails").Properties != null);
        }

        static void DeviceChanged(frmMain form)
        {
            // A removal message is passed straight to the protected WndProc through reflection, as
            // if Windows had sent it.
            Message m = Message.Create(form.Handle, 0x219 /*WM_DEVICECHANGE*/, (IntPtr)0x8004 /*removal complete*/, IntPtr.Zero);
            form.GetType().GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { m });
        }

        [Fact]
        public void J08_PluggedInBoxIsFoundUnpluggedIsNotPresentAndClearRemovesIt()
        {
            WithBox("", (box, manager, form) =>
            {
                WaitFor(() => BoxOf(manager) != null);
                DeviceReaderActiveAscii device = Connected(box, manager);
                OLVColumn name = TestEnv.Field<OLVColumn>(form, "olcDevicesName");
                Assert.Equal("USB Timing Box", name.AspectGetter(device));
                Assert.EndsWith(" Active Readers", (string)name.GroupKeyGetter(device));
                Assert.True(TestEnv.Field<ImageList>(form, "imlReadersSmall").Images.ContainsKey((string)name.ImageGetter(device)));
                Assert.Equal("COM5", device.TypedSettings.PortName);

                box.Unplug();
                Assert.DoesNotContain("COM5", File.ReadAllText(Environment.GetEnvironmentVariable("TAGTOOL_PNP_FILE")));
                DeviceChanged(form);
                // Each try waits up to 8 s, and the message is resent up to three times, because a
                // device check already running does not see the removal.
                for (int i = 0; i < 3 && !TestEnv.Pump(() => device.State == Device.DeviceState.NotPresent, 8); i++)
                    DeviceChanged(form);
                WaitFor(() => device.State == Device.DeviceState.NotPresent);

                TestEnv.Field<ToolStripButton>(form, "tsbDevicesClear").PerformClick();
                WaitFor(() => manager.Devices.Count == 0 && TestEnv.Field<FastObjectListView>(form, "olvDevices").Items.Count == 0);
            });
        }

        [Fact]
        public void J08_ATrackBoxOnUsbGetsTheTrackBoxSerialNumber()
        {
            WithBox("--box-type trackbox --serial 321", (box, manager, form) =>
            {
                WaitFor(() => BoxOf(manager)?.BoxType == DeviceReaderRr.BoxTypes.TrackBox);
                Assert.Equal("T-321", BoxOf(manager).Settings.Serialnumber);
            });
        }

        [Fact]
        public void J09_J49_BlockedPortThenAutoConnectShowsBoxDataAndDisconnectStopsIt()
        {
            // beforeStart opens this port, so the first connect attempt finds it busy and the box
            // is listed as "Blocked Port". Closing it lets the auto-connect succeed.
            ComPort holder = new ComPort { PortName = "COM5" };
            WithBox("--serial 4711 --firmware 2.7.345 --hardware 2.4", (box, manager, form) =>
            {
                WaitFor(() => BoxOf(manager)?.Name == "Blocked Port");
                holder.Close();
                DeviceReaderActiveAscii device = Connected(box, manager);
                Assert.Equal("A-4711", device.Settings.Serialnumber);
                Assert.Equal("2.7.345", device.Settings.FirmwareVersion);
                Assert.Equal("2.4", device.Settings.HardwareVersion);
                Assert.Equal(1, device.TypedSettings.ChannelDisplay);
                Assert.Equal(24, device.TypedSettings.InternalTemperature);
                Assert.Contains("<< EPOCHREFSET;", box.Log);

                Select(form, device);
                WaitFor(() => TestEnv.Field<PropertyListView>(form, "plvDeviceDetails").Properties.Any(p => p.Name == "BatteryPercentage" && Equals(p.Value, 85)));
                TestEnv.Field<ToolStripButton>(form, "tsbDeviceConnect").PerformClick();
                Assert.False(TestEnv.Field<ToolStripButton>(form, "tsbReaderAutoConnect").Checked);
                WaitFor(() => device.State == Device.DeviceState.Disconnected);
                int polls = box.Count("<< PASSINGINFOGET");
                // The test idles for 3 s, and the poll count must not grow once the box is
                // disconnected.
                TestEnv.Pump(() => false, 3);
                Assert.Equal(polls, box.Count("<< PASSINGINFOGET"));
            }, box => holder.Open());
        }

        [Fact]
        public void J10_PassingsBecomeDetectionsAndTagsAndGoToTheFileOutput()
        {
            WithBox("", (box, manager, form) =>
            {
                string outFile = Path.Combine(TestEnv.Root, "out-" + Guid.NewGuid().ToString("N") + ".txt");
                OutputFile output = new OutputFile();
                output.TypedSettings.OutputFileName = outFile;
                output.TypedSettings.Enabled = true;
                manager.Outputs.Add(output);
                output.StartWorker();
                Connected(box, manager);

                // Four lines, with 10AB03 twice. The repeat gives no second detection, so the
                // expected count is 3 detections and 3 tags.
                box.Input("10AB01;;;;;1d", "10AB02", "10AB03;0042", "10AB03;0042");
                WaitFor(() => manager.Detections.Count == 3 && manager.Tags.Count == 3);
                Assert.Single(manager.Detections, d => d.TransponderId == "10AB03");
                Detection first = manager.Detections.Single(d => d.TransponderId == "10AB01");
                // The lines carry no time, so the detection time must fall near now.
                Assert.InRange(first.DetectionTime, DateTime.Now.AddSeconds(-10), DateTime.Now.AddSeconds(1));
                Assert.Equal(2.9f, ((DetectionActive)first).BatteryVoltage.ValueVolts, 2);
                Assert.Equal(new[] { "10AB01", "10AB02", "10AB03" }, manager.Tags.Select(t => t.Id).OrderBy(i => i));

                WaitFor(() => TestEnv.Field<ToolStripStatusLabel>(form, "tslStatusDetections").Text == "Detections: 3"
                              && TestEnv.Field<ToolStripStatusLabel>(form, "tslStatusTags").Text == "Tags: 3");
                WaitFor(() => File.Exists(outFile) && File.ReadAllLines(outFile).Length == 3);
                Assert.Contains(File.ReadAllLines(outFile), l => l.EndsWith(" 10AB02"));
            });
        }

        [Fact]
        public void J11_J50_RefreshShowsBoxValuesAndGridEditsSendConfset()
        {
            WithBox("", (box, manager, form) =>
            {
                DeviceReaderActiveAscii device = Connected(box, manager);
                Select(form, device);
                PropertyListView grid = TestEnv.Field<PropertyListView>(form, "plvDeviceDetails");

                box.Input("set battery=42", "set temperature=31");
                WaitFor(() => device.TypedSettings.BatteryPercentage == 42 && device.TypedSettings.InternalTemperature == 31);
                WaitFor(() => Equals(grid.Properties.Find("BatteryPercentage", false).Value, 42));

                // The box gets each edit as a hex code: ReadPower 70 goes out as 08;46 (0x46 =
                // 70). ChannelDisplay 3 and LoopIdDisplay 6 go out one lower, as 02 and 05.
                grid.Properties.Find("ReadPower", false).Value = 70;
                grid.Properties.Find("ChannelDisplay", false).Value = 3;
                grid.Properties.Find("LoopIdDisplay", false).Value = 6;
                grid.ApplyChanges();
                WaitFor(() => box.Log.Contains("<< CONFSET;08;46") && box.Log.Contains("<< CONFSET;06;02") && box.Log.Contains("<< CONFSET;07;05"));
                // The wait is for a CONFGET after the edits, so the grid shows values read back
                // from the box, not just the ones typed in.
                int refreshes = box.Count("<< CONFGET;08");
                WaitFor(() => box.Count("<< CONFGET;08") > refreshes);
                WaitFor(() => Equals(grid.Properties.Find("ReadPower", false).Value, 70) && Equals(grid.Properties.Find("ChannelDisplay", false).Value, 3));
            });
        }

        [Fact]
        public void J51_ResetAsksSendsResetToTheBoxAndRebootsAnRd200SelectedWithItBothReconnect()
        {
            string passiveLog = Path.Combine(TestEnv.Root, "reset-" + Guid.NewGuid().ToString("N") + ".log");
            WithBox("", (box, manager, form) =>
            {
                DeviceReaderActiveAscii device = Connected(box, manager);
                DeviceReaderPassiveRD200 rd200 = null;
                WaitFor(() => (rd200 = manager.Devices.OfType<DeviceReaderPassiveRD200>().SingleOrDefault(d => d.IsConnected)) != null);
                TestEnv.Field<TabControl>(form, "tctTabs").SelectedTab = TestEnv.Field<TabPage>(form, "tpgDevices");
                FastObjectListView devices = TestEnv.Field<FastObjectListView>(form, "olvDevices");
                WaitFor(() => devices.Items.Count == 2);
                foreach (ListViewItem item in devices.Items)
                    item.Selected = true;
                ToolStripButton reset = TestEnv.Field<ToolStripButton>(form, "tsbDeviceReset");
                WaitFor(() => reset.Available && reset.Enabled);
                // Exactly one dialog must come up, and its text must mention the reset. It is
                // answered with OK.
                Assert.Contains("reset", Assert.Single(TestEnv.Answering(DialogResult.OK, () => reset.PerformClick())));
                WaitFor(() => box.Log.Contains("<< RESET") && File.ReadAllText(passiveLog).Contains("RD200 1: reboot"));
                // The second ASCII marks the reconnect after the reset, and the Manager must reuse
                // the same device object.
                Assert.Same(device, Connected(box, manager, 2));
                WaitFor(() => rd200.State == Device.DeviceState.Connected);
                Assert.Null(device.LastError);
                Assert.Null(rd200.LastError);
            }, box =>
            {
                // Lists a second USB device and makes one RD200 answer, so that both readers are
                // connected before the test starts.
                File.AppendAllText(Environment.GetEnvironmentVariable("TAGTOOL_PNP_FILE"), @"USB\VID_0E6A&PID_0350&MI_00\7&2F1A&0&0000|USB Input Device" + "\n");
                Environment.SetEnvironmentVariable("TAGTOOL_RD200_COUNT", "1");
                Environment.SetEnvironmentVariable("TAGTOOL_PASSIVE_LOG", passiveLog);
            });
            Environment.SetEnvironmentVariable("TAGTOOL_PASSIVE_LOG", null);
        }

        [Fact]
        public void J07_J53_PackedFirmwareIsOfferedAndFlashedPageByPageWithARefusedPageRetried()
        {
            WithBox("--refuse-page 2", (box, manager, form) =>
            {
                // A fixed seed makes the image repeatable. 1000 bytes give four pages: 3 × 256 +
                // 232 = 1000.
                byte[] image = new byte[1000];
                new Random(7).NextBytes(image);
                uint sum = 0;
                foreach (byte b in image) sum += b;
                string md5 = BitConverter.ToString(MD5.Create().ComputeHash(image)).Replace("-", "");
                // From these fields the expected version is 2.8.500 (checked below).
                FirmwareActiveReader packer = new FirmwareActiveReader(new[] { "1000", md5, sum.ToString(), "28", "500" }, image);
                string file = Path.Combine(Manager.DEFAULT_FIRMWARE_PATH, FirmwareActiveReader.GenerateFilename(packer.Version));
                Directory.CreateDirectory(Manager.DEFAULT_FIRMWARE_PATH);
                packer.SavePacked(file);

                DeviceReaderActiveAscii device = Connected(box, manager);
                manager.VersionManager.CheckLatestOfflineVersion();
                Assert.Equal(new Version(2, 8, 500), manager.VersionManager.FirmwareLatestVersion);
                Assert.True(device.IsNewerFirmwareAvailable && device.CanUpdateFirmware);

                device.StartFirmwareUpdate(new FirmwareActiveReader(file));
                ToolStripProgressBar progress = TestEnv.Field<ToolStripProgressBar>(form, "tspStatusProgress");
                bool progressShown = false;
                // The |= keeps the fact that the bar was seen moving, because it may be hidden
                // again by the time the box logs the end.
                WaitFor(() => (progressShown |= progress.Visible && progress.Value > 0) && box.Log.Contains("firmware written"), 30);
                // 001000 is the image length, 1000, in six digits.
                Assert.Matches("<< LOAD=001000,\\d+\n", box.Log);
                string[] pages = Regex.Matches(box.Log, @"page \d/4 \(\d+ bytes\) \w+").Cast<Match>().Select(m => m.Value).ToArray();
                // The refused page 2 must be sent again before page 3 goes out.
                Assert.Equal(new[] { "page 1/4 (256 bytes) ok", "page 2/4 (256 bytes) refused", "page 2/4 (256 bytes) ok",
                    "page 3/4 (256 bytes) ok", "page 4/4 (232 bytes) ok" }, pages);
                Assert.True(progressShown);
                // After the box reboots from AUTOBOOT, a new EPOCHREFSET shows that the tool
                // connected again.
                WaitFor(() => box.HasAfter(">> AUTOBOOT", "<< EPOCHREFSET"), 30);
                Assert.Same(device, Connected(box, manager, 2));
            });
        }

        [Fact]
        public void J56_ConsoleWriteConfigModeShowsAckLinesAndLeavingRestoresPower()
        {
            WithBox("", (box, manager, form) =>
            {
                DeviceReaderActiveAscii device = Connected(box, manager);
                frmConsole console = new frmConsole(device);
                console.Show();
                try
                {
                    Assert.Single(TestEnv.Answering(DialogResult.OK,
                        () => TestEnv.Call(console, "updateActiveProTransponderConfigurationToolStripMenuItem_Click", null, EventArgs.Empty)));
                    WaitFor(() => box.Log.Contains(">> WRITECONFIG waiting for transponders"));
                    Assert.True(device.IsWritingConfig);
                    // ReadPower is set to 0x0A (10) before config mode starts, and leaving the
                    // mode sets it back to 0x32 (50).
                    Assert.True(box.HasAfter("<< CONFSET;08;0A", "<< WRITECONFIG=1"));

                    box.Input("7A0101");
                    ListBox lines = TestEnv.Field<ListBox>(console, "lbxData");
                    WaitFor(() => lines.Items.Contains("ACK 7A0101 config written"));

                    TestEnv.Call(console, "tsbStop_Click", null, EventArgs.Empty);
                    WaitFor(() => box.HasAfter("<< WRITECONFIG=0", "<< CONFSET;08;32"));
                    // On leaving config mode, DEBUG312 must come before ASCII, and both after
                    // WRITECONFIG=0.
                    Assert.Matches("<< WRITECONFIG=0\n(.*\n)*.*<< DEBUG312\n(.*\n)*.*<< ASCII\n", box.Log);
                    Assert.False(device.IsWritingConfig);
                    // ACK lines seen during config writing must not become detections.
                    Assert.Empty(manager.Detections);
                }
                finally
                {
                    console.Dispose();
                }
            });
        }

        [Fact]
        public void J39_EachNewPassingGivesTheSelectedParticipantItsTransponderId()
        {
            WithBox("", (box, manager, form) =>
            {
                for (int bib = 1; bib <= 3; bib++)
                    manager.Participants.Add(new Participant(manager, "", bib));
                TestEnv.Field<TabControl>(form, "tctTabs").SelectedTab = TestEnv.Field<TabPage>(form, "tpgChipFile");
                Connected(box, manager);
                TestEnv.Field<ToolStripMenuItem>(form, "tsbParticipantsReadIds").PerformClick();
                // Reading IDs starts with the first participant selected.
                WaitFor(() => manager.AssignBibNumberAtDetection && manager.SelectedBibNum == manager.Participants[0]);

                box.Input("7A0001");
                // Each passing fills the selected participant and moves the selection on by one,
                // so the third participant stays empty.
                WaitFor(() => manager.Participants[0].TransponderId == "7A0001" && manager.SelectedBibNum == manager.Participants[1]);
                box.Input("7A0002");
                WaitFor(() => manager.Participants[1].TransponderId == "7A0002" && manager.SelectedBibNum == manager.Participants[2]);
                Assert.Equal("", manager.Participants[2].TransponderId ?? "");
            });
        }

        [Fact]
        public void J12_StatusBarAndTrayIconFollowTheConnection()
        {
            WithBox("", (box, manager, form) =>
            {
                ToolStripStatusLabel status = TestEnv.Field<ToolStripStatusLabel>(form, "tslStatus");
                ToolStripStatusLabel devices = TestEnv.Field<ToolStripStatusLabel>(form, "tslStatusDevices");
                // The three tray icons are one placeholder image here, so the test checks the state UpdateTrayIcon follows.
                Func<bool> trayActive = () => manager.ConnectedReaders.Count > 0 && (bool)form.GetType().GetProperty("IsKeyboardActive",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(form);
                WaitFor(() => status.Text == "Waiting for a tag reader device to connect..." && devices.Text == "Devices: 0" && !trayActive());
                Connected(box, manager);
                WaitFor(() => status.Text == "Connected to USB Timing Box." && devices.Text == "Devices: 1" && trayActive());
                Assert.NotNull(TestEnv.Field<NotifyIcon>(form, "ntiNotify").Icon);

                // Waits until all three show no device again: status text, device count and tray
                // state.
                Func<bool> waiting = () => status.Text == "Waiting for a tag reader device to connect..." && devices.Text == "Devices: 0" && !trayActive();
                box.Unplug();
                DeviceChanged(form);
                // A device check already running when the message comes does not see the removal; Windows sends several.
                for (int i = 0; i < 3 && !TestEnv.Pump(waiting, 8); i++)
                    DeviceChanged(form);
                WaitFor(waiting);
            });
        }
    }
}
