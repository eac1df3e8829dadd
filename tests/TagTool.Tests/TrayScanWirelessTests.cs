using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;

namespace TagTool.Tests
{
    // The main window with device stand-ins (stubs/devices/device.py): tray scanner, barcode scanner, management box.
    public class TrayScanWirelessTests
    {
        class Stand
        {
            public Process Process;
            public string LogFile;
            public string Log => File.ReadAllText(LogFile);
            public void Input(params string[] lines) { Process.StandardInput.Write(string.Concat(lines.Select(l => l + "\n"))); Process.StandardInput.Flush(); }
        }

        // Plugs in a stand-in per "kind [options]", opens the main window on a new data folder, runs the test, then ends
        // the window and the stand-ins (by their process ids).
        static void With(string[] kinds, Action<Stand[], Manager, frmMain> action)
        {
            // A new folder per run, so logs and the pnp file of other runs never match.
            string dir = Path.Combine(TestEnv.Root, "dev-" + Guid.NewGuid().ToString("N")), pnp = Path.Combine(dir, "pnp.txt");
            Directory.CreateDirectory(Path.Combine(dir, "com"));
            Environment.SetEnvironmentVariable("TAGTOOL_COM_DIR", Path.Combine(dir, "com"));
            Environment.SetEnvironmentVariable("TAGTOOL_PNP_FILE", pnp);
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends with a separator; without the trim the first GetDirectoryName
            // would only drop that separator and stay in the same folder.
            while (!File.Exists(Path.Combine(root, "stubs/devices/device.py")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            Stand[] stands = kinds.Select((k, i) => new Stand { LogFile = Path.Combine(dir, $"COM{5 + i}.log") }).ToArray();
            try
            {
                for (int i = 0; i < kinds.Length; i++)
                {
                    // The kind, then the rest as options; with no options ElementAtOrDefault gives
                    // null, which adds nothing.
                    string[] k = kinds[i].Split(new[] { ' ' }, 2);
                    stands[i].Process = Process.Start(new ProcessStartInfo("python3", $"\"{root}/stubs/devices/device.py\" {k[0]} --port COM{5 + i} --input - "
                        + $"--log \"{stands[i].LogFile}\" {k.ElementAtOrDefault(1)}") { UseShellExecute = false, RedirectStandardInput = true });
                }
                WaitFor(() => File.Exists(pnp) && File.ReadAllLines(pnp).Length == kinds.Length);
                Manager manager = TestEnv.NewManager();
                Window(manager, form =>
                {
                    // Active readers count as ready once a battery level is reported and
                    // initialising is done; others once connected with a serial number.
                    WaitFor(() => manager.Devices.Count(d => d is DeviceReaderActive a ? a.TypedSettings.BatteryPercentage > 0 && !a.IsInitializing
                                                             : d.IsConnected && d.Settings.Serialnumber != null) == kinds.Length);
                    action(stands, manager, form);
                });
            }
            finally
            {
                stands.Where(s => s.Process != null && !s.Process.HasExited).ToList().ForEach(s => s.Process.Kill());
                Environment.SetEnvironmentVariable("TAGTOOL_PNP_FILE", null);
            }
        }

        static void Window(Manager manager, Action<frmMain> action)
        {
            frmMain form = new frmMain(manager);
            try
            {
                action(form);
            }
            finally
            {
                TestEnv.Close(manager, form);
            }
        }

        /// <summary>
        /// The caller's line goes into the failure message so a timed-out wait can be found.
        /// </summary>
        static void WaitFor(Func<bool> condition, int seconds = 20, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Assert.True(TestEnv.Pump(condition, seconds), "TrayScanWirelessTests.cs line " + line);
        }

        static T Ctl<T>(frmMain form, string name) => TestEnv.Field<T>(form, name);

        static void Click(frmMain form, string name) => Ctl<ToolStripItem>(form, name).PerformClick();

        static void Select(frmMain form, Device device)
        {
            Ctl<TabControl>(form, "tctTabs").SelectedTab = Ctl<TabPage>(form, "tpgDevices");
            Ctl<FastObjectListView>(form, "olvDevices").SelectObject(device);
            // The details label changing shows the selection has reached the details pane.
            WaitFor(() => Ctl<Label>(form, "lblDeviceName").Text == device.Name);
        }

        // Trays > New (default template, 5 x 4 places), more participants, a tag laid on each place of tray 1 with a bib.
        static Dictionary<TagPlace, string> Project(Stand scanner, Manager manager, frmMain form, bool print, bool check, int participants = 20)
        {
            TestEnv.Answering(DialogResult.OK, () => TestEnv.Call(form, "CreateNewTrayProject", false));
            // Bibs above 20 are added; 20 adds none, 24 adds four.
            for (int bib = 21; bib <= participants; bib++)
                manager.Participants.Add(new Participant(manager, "", bib));
            TestEnv.Call(form, "UpdateTrayList");
            // Bib 7 gives "7A0007".
            var ids = manager.Project.CurrentTray.TagPlaces.Where(p => p.BibNum != null).ToDictionary(p => p, p => "7A" + p.BibNum.Bib.ToString("D4"));
            scanner.Input(ids.Select(p => $"place {p.Key.RowIndex + 1} {p.Key.ColIndex + 1} {p.Value}").ToArray());
            Modes(form, print, check);
            return ids;
        }

        static void Modes(frmMain form, bool print, bool check)
        {
            // Scan is always on; a button is clicked only when its Checked state differs from the
            // one wanted.
            foreach (var mode in new[] { ("tsbTraysModeScan", true), ("tsbTraysModePrint", print), ("tsbTraysModeCheck", check) })
                if (Ctl<ToolStripButton>(form, mode.Item1).Checked != mode.Item2)
                    Click(form, mode.Item1);
        }

        // Clicks the button (null: something else starts the scan) and waits for the scan to end.
        static void Scan(Manager manager, frmMain form, string button = "tsbTrayScan")
        {
            if (button != null)
                Click(form, button);
            // Waiting for the start first keeps the next wait from passing on the idle state
            // before the scan began.
            WaitFor(() => manager.IsTrayScanRunning);
            WaitFor(() => !manager.IsTrayScanRunning && Ctl<ToolStripLabel>(form, "tslTrayScanStatus").Text.StartsWith("Scan finished in"), 30);
        }

        [Fact]
        public void J30_RunScansTheTrayGivesTheParticipantsTheirIdsSendsOutputsSavesAndPrints()
        {
            With(new[] { "trayscanner" }, (dev, manager, form) =>
            {
                // The CUPS queue created below writes each job to this file.
                string outFile = Path.Combine(TestEnv.Root, Guid.NewGuid().ToString("N") + ".txt"), queue = "/var/spool/tagtool/TagToolFile.ps";
                OutputFile output = new OutputFile();
                output.Settings.Enabled = true;
                (output.TypedSettings.OutputFileName, output.TypedSettings.DataLine) = (outFile, "{{TransponderID}};{{Bib}}");
                manager.Outputs.Add(output);
                output.StartWorker();
                Directory.CreateDirectory(Path.GetDirectoryName(queue));
                Process.Start("lpadmin", $"-p TagToolFile -E -v file://{queue} -m drv:///sample.drv/generic.ppd").WaitForExit();
                // Deleted so the wait below sees only this test's job.
                File.Delete(queue);
                manager.Settings.General.PrinterName = "TagToolFile";
                var ids = Project(dev[0], manager, form, print: true, check: false);
                Tray tray = manager.Project.CurrentTray;

                Scan(manager, form);
                Assert.Equal("X", Ctl<OLVColumn>(form, "olcTrayListScanned").AspectGetter(tray));
                // The place and the participant must both hold the id.
                Assert.All(ids, p => Assert.Equal(p.Value + p.Value, p.Key.TransponderId + p.Key.BibNum.TransponderId));
                Assert.All("A4;00 A0;14 A1;0C A2;14 A3;CC".Split(), c => Assert.Contains($"<< CONFSET;{c}\n", dev[0].Log));
                WaitFor(() => File.Exists(outFile) && File.ReadAllLines(outFile).Length == 40);
                Assert.Equal(ids.Select(p => p.Value + ";" + p.Key.BibNum.Bib), File.ReadAllLines(outFile).Skip(20));
                // Bib 20's id shows the tray file was saved after the scan.
                Assert.Contains("7A0020", File.ReadAllText(Manager.TRAY_FILE));
                Assert.True(tray.IsPrinted);
                // %%EOF shows the job was written out in full.
                WaitFor(() => File.Exists(queue) && File.ReadAllText(queue).Contains("%%EOF"), 30);
            });
        }

        [Fact]
        public void J30_CheckPassesWithThePrintedTrayCodeAndFailsWithAnother()
        {
            With(new[] { "trayscanner", "barcode" }, (dev, manager, form) =>
            {
                Project(dev[0], manager, form, print: false, check: false);
                Tray tray = manager.Project.CurrentTray;
                Scan(manager, form);
                string code = tray.TrayCode.Replace("\t", "\\t").Replace("\n", "\\n");

                Modes(form, print: false, check: true);
                dev[1].Input("code " + code);
                Scan(manager, form);
                Assert.Equal(Tray.ScanStates.Successful, tray.CheckState);

                // Only the checksum differs from the printed code.
                dev[1].Input("code " + code.Replace("~" + tray.ChipFileChecksum, "~0000000"));
                Scan(manager, form);
                Assert.Equal(Tray.ScanStates.Error, tray.CheckState);
                Assert.Equal(Tray.ScanStates.Successful, tray.ScanState);
                Assert.False(tray.IsPrinted);
            });
        }

        [Fact]
        public void J30_StopAbortsTheRunningScan()
        {
            With(new[] { "trayscanner" }, (dev, manager, form) =>
            {
                Project(dev[0], manager, form, print: false, check: false);
                // Eight repetitions keep the scan running long enough to stop it.
                manager.Project.Settings.TrayScanRepetitions = 8;
                Click(form, "tsbTrayScan");
                // Stop only once this reply is logged, so the stop lands while the scan runs.
                WaitFor(() => dev[0].Log.Contains(">> 00000127;2000;"));
                // The same button stops a running scan.
                Click(form, "tsbTrayScan");
                WaitFor(() => !manager.IsTrayScanRunning && Ctl<ToolStripButton>(form, "tsbTrayScan").Text == "&RUN");
                Assert.Contains("<< TRAYSCAN;FF", dev[0].Log);
                // Half a second for a reply sent after the stop to reach the log before the check
                // below.
                Thread.Sleep(500);
                Assert.DoesNotContain(">> 00000127;1001;", dev[0].Log);
                Assert.Equal(Tray.ScanStates.Error, manager.Project.CurrentTray.ScanState);
                Assert.All(manager.Participants, p => Assert.True(string.IsNullOrEmpty(p.TransponderId)));
            });
        }

        [Fact]
        public void J30_J32_TheBoxButtonScansAndRescanScansTheCurrentTrayAgain()
        {
            With(new[] { "trayscanner" }, (dev, manager, form) =>
            {
                Project(dev[0], manager, form, print: false, check: false, participants: 24);
                Tray tray = manager.Project.CurrentTray;
                // The box button starts the scan, so Scan waits without clicking.
                dev[0].Input("button");
                Scan(manager, form, null);
                Assert.Equal("7A0001", manager.Participants[0].TransponderId);

                // Places (1,1) and (2,1) swap ids for the rescan.
                dev[0].Input("place 1 1 7A0002", "place 2 1 7A0001");
                Click(form, "tsbTrayRescanCurrent");
                Scan(manager, form, null);
                Assert.Same(tray, manager.Project.CurrentTray);
                // The second tray stays unscanned.
                Assert.Equal(Tray.ScanStates.None, manager.Project.Trays[1].ScanState);
                Assert.Equal("7A0002 7A0001", manager.Participants[0].TransponderId + " " + manager.Participants[1].TransponderId);
            });
        }

        [Fact]
        public void J55_ReaderTestDialogShowsTheCodeTheScannerReads()
        {
            With(new[] { "barcode --serial 77A1 --firmware FW42" }, (dev, manager, form) =>
            {
                DeviceReaderBarcode reader = manager.Devices.OfType<DeviceReaderBarcode>().Single();
                Assert.Equal("77A1 FW42", reader.Settings.Serialnumber + " " + reader.Settings.FirmwareVersion);
                dev[0].Input("code 4711-ABC");
                Select(form, reader);
                List<string> shown = new List<string>();
                // Clicking the test button blocks while the modal dialog is open; this timer ticks
                // inside the dialog's message loop and drives it.
                var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
                timer.Tick += delegate // in the dialog: Scan, the code shown; then Scan with no code in front, what it shows
                {
                    Form dlg = Application.OpenForms.OfType<frmReaderTest>().FirstOrDefault();
                    string text = dlg?.Controls.OfType<TextBox>().Single().Text;
                    if (text == null || text == "Scanning...")
                        return;
                    if (text != "")
                    {
                        shown.Add(text);
                        dev[0].Input("code");
                        Thread.Sleep(200);
                    }
                    // Closing the dialog after two results lets the click below return.
                    if (shown.Count < 2)
                        dlg.Controls.OfType<Button>().Single(b => b.Text == "Scan").PerformClick();
                    else
                        dlg.Close();
                };
                try { Click(form, "tsbDeviceTest"); } finally { timer.Dispose(); }
                Assert.Equal(new[] { "4711-ABC", "No barcode read." }, shown);
                // The reply's carriage return is logged as the text "\r"; the pattern needs
                // TRIGGER, the reply and UNTRIGGER in that order.
                Assert.Matches("<< TRIGGER\n(.*\n)*.*>> 4711-ABC\\\\r\n(.*\n)*.*<< UNTRIGGER", dev[0].Log);
            });
        }

        // Devices > Scan with the management box; returns the track boxes listed.
        static List<DeviceWirelessTrackbox> WirelessScan(Stand box, Manager manager, frmMain form, params string[] trackboxes)
        {
            box.Input(trackboxes.Select(t => "trackbox " + t).ToArray());
            // Wireless Scan needs a reader that supports the wireless interface.
            WaitFor(() => manager.WirelessReader?.SupportsWirelessInterface == true);
            // Empty means no message box was shown.
            Assert.Empty(TestEnv.Answering(DialogResult.OK, () => Click(form, "tsbDevicesWirelessScan")));
            WaitFor(() => manager.IsWirelessScanRunning);
            // The scan is over once the box logs this CONFSET and the wireless list is emptied.
            WaitFor(() => !manager.IsWirelessScanRunning && box.Log.Contains("<< CONFSET;06;00") && manager.WirelessReader.WirelessDevices.Count == 0);
            WaitFor(() => Ctl<FastObjectListView>(form, "olvDevices").Items.Count == manager.Devices.Count);
            return manager.Devices.OfType<DeviceWirelessTrackbox>().OrderBy(d => d.Address).ToList();
        }

        [Fact]
        public void J58_J59_WirelessScanListsTheTrackBoxesInRangeAtOrAboveTheDbmLimitAndAbortStopsIt()
        {
            With(new[] { "trayscanner", "management" }, (dev, manager, form) =>
            {
                // 1202 at -56 dBm is left out; -48 and -55 are listed.
                var boxes = WirelessScan(dev[1], manager, form, "1201 channel=2 dbm=-48 battery=77 customer=ACME", "1202 channel=2 dbm=-56",
                                         "1203 channel=7 dbm=-55 battery=40 customer=RUN");
                Assert.Equal(new[] { 1201, 1203 }, boxes.Select(b => b.Address));
                // INFO is asked on each of the eight channels 0 to 7.
                Assert.Equal(8, Enumerable.Range(0, 8).Count(c => dev[1].Log.Contains($"<< @:{c}<INFO=5\n")));
                Func<DeviceWirelessTrackbox, string> cells = box => string.Join(" ", new[] { "Channel", "Battery", "Dbm", "CustomerID" }.Select(n =>
                    Ctl<OLVColumn>(form, "olcDevices" + n)).Select(c => c.AspectToStringConverter?.Invoke(c.AspectGetter(box)) ?? c.AspectGetter(box)));
                // Channels show one higher, e.g. channel 2 as "#3" and 7 as "#8"; the customer
                // stays blank until the box is selected.
                Assert.Equal("#3 77% -48 dBm ", cells(boxes[0]));
                Select(form, boxes[1]);
                WaitFor(() => cells(boxes[1]) == "#8 40% -55 dBm RUN");

                // Later lookups start at this length, so they only see what the second scan sends.
                int sent = dev[1].Log.Length;
                Click(form, "tsbDevicesWirelessScan");
                WaitFor(() => dev[1].Log.IndexOf("<< @:1<INFO=5", sent) > 0 && Ctl<ToolStripButton>(form, "tsbDevicesWirelessAbort").Available);
                Click(form, "tsbDevicesWirelessAbort");
                WaitFor(() => !manager.IsWirelessScanRunning && dev[1].Log.IndexOf("<< CONFSET;06;00", sent) > 0);
                // No query on channel 6 means the abort ended the scan before it got there.
                Assert.Equal(-1, dev[1].Log.IndexOf("<< @:6<", sent));
            });
        }

        [Fact]
        public void J60_TheChosenInterfaceBoxIsKeptInSettingsAndAfterARestart()
        {
            With(new[] { "management --serial 1111", "management --serial 2222" }, (dev, manager, form) =>
            {
                ToolStripComboBox choice = Ctl<ToolStripComboBox>(form, "tscDevicesWirelessInterface");
                WaitFor(() => choice.Items.Count == 2 && manager.WirelessReader != null);
                DeviceReaderActive other = choice.Items.Cast<DeviceReaderActive>().Single(r => r != manager.WirelessReader);
                choice.SelectedItem = other;
                // Choosing in the combo box switches the manager's wireless reader at once.
                Assert.Same(other, manager.WirelessReader);
                TestEnv.Call(form, "SaveSettings", false);
                // The choice is saved by the reader's serial number.
                Assert.Contains($"<WirelessReaderId>{other.Settings.Serialnumber}</WirelessReaderId>", File.ReadAllText(Manager.SETTINGS_FILE));
                // The first manager is stopped and its window disposed before a second manager
                // starts on the same settings.
                manager.StopAll();
                form.Dispose();

                Manager restarted = new Manager();
                // The static Program.Manager is set to the restarted manager.
                typeof(Manager).Assembly.GetType("TagTool.Program").GetProperty("Manager").SetValue(null, restarted);
                Window(restarted, form2 =>
                {
                    choice = Ctl<ToolStripComboBox>(form2, "tscDevicesWirelessInterface");
                    WaitFor(() => restarted.AvailableWirelessReaders.Count == 2 && choice.Items.Count == 2);
                    Assert.Equal(other.Settings.Serialnumber, restarted.WirelessReader.Settings.Serialnumber);
                    Assert.Same(restarted.WirelessReader, choice.SelectedItem);
                });
            });
        }

        [Fact]
        public void J50_AMistypedTrackBoxUrlIsStampedAsCheckedSoItIsNotCheckedAgainAtOnce()
        {
            BufferedUrlCheck checker = new BufferedUrlCheck();
            // 99999 is beyond the highest port, so the first check throws; the second returns
            // false without throwing.
            string mistyped = "http://127.0.0.1:99999/status?";
            Assert.ThrowsAny<UriFormatException>(() => checker.Check(mistyped));
            Assert.False(checker.Check(mistyped));
        }

        [Fact]
        public void J50_J52_RetrieveReadsTheTrackBoxSettingsChecksUrlsApplyWritesAChangeShutdownMakesItAbsent()
        {
            // Random.Next excludes the upper bound: a port from 20000 to 39999.
            string url = $"http://127.0.0.1:{new Random().Next(20000, 40000)}/";
            HttpListener server = new HttpListener { Prefixes = { url } };
            server.Start();
            List<string> asked = new List<string>();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // The loop ends when server.Close makes GetContext throw; the catch below
                    // takes that exception.
                    for (HttpListenerContext c; (c = server.GetContext()) != null; c.Response.Close())
                    {
                        lock (asked) asked.Add(c.Request.Url.AbsolutePath);
                        // Only /ping answers 200, so the status URL counts as not reachable.
                        c.Response.StatusCode = c.Request.Url.AbsolutePath == "/ping" ? 200 : 404;
                    }
                }
                catch (Exception) { }
            });
            try
            {
                With(new[] { "management" }, (dev, manager, form) =>
                {
                    // Off so that only the Retrieve button below starts a retrieval.
                    manager.Settings.General.WirelessRetrievalOnSelection = false;
                    DeviceWirelessTrackbox box = WirelessScan(dev[0], manager, form,
                        $"1201 channel=2 customer=ACME name=Start pin=1234 apn=web trackpingurl={url}ping? statusurl={url}status? firmwareurl={url}fw").Single();
                    Select(form, box);
                    PropertyListView grid = Ctl<PropertyListView>(form, "plvDeviceDetails");
                    // Retrieval is complete once the URL check has reported the firmware URL.
                    Func<bool> retrieved = () => box.LastError != null && box.LastError.Contains("FirmwareUrl");
                    // A retrieval asked for while the box is still busy with the scan's reads can go unanswered; ask again.
                    for (int i = 0; i < 3 && !retrieved(); i++)
                    {
                        TestEnv.Field<ToolStripButton>(grid, "tsbRetrieve").PerformClick();
                        TestEnv.Pump(retrieved, 15);
                    }
                    WaitFor(retrieved);
                    Assert.Equal(new object[] { "Start", "1234", "web", "ACME" }, new[] { "Name", "Pin", "Apn", "Customer" }.Select(n => grid.Properties.Find(n, false).Value));
                    Assert.Contains("StatusUrl is not reachable", box.LastError);
                    Assert.Contains("FirmwareUrl should end with '?'", box.LastError);
                    // The ping URL answers and ends with '?', so it draws no complaint.
                    Assert.DoesNotContain("TrackPingUrl", box.LastError);
                    // Distinct because retried retrievals may ask the same URLs again.
                    lock (asked) Assert.Equal(new[] { "/ping", "/status" }, asked.Distinct().OrderBy(a => a));

                    grid.Properties.Find("Customer", false).Value = "RUN";
                    grid.ApplyChanges();
                    WaitFor(() => dev[0].Log.Contains("<< @1201:2<Customer=RUN\n") && box.TypedSettings.Customer == "RUN");

                    // Replies without the signal strength are read too.
                    Assert.Equal(int.MinValue, DeviceWireless.GetDbm("@1201:2>SHUTDOWN"));
                    // The next reply for 1201 carries no signal strength.
                    dev[0].Input("trackbox 1201 dbm=");
                    Click(form, "tsbDeviceShutdown");
                    WaitFor(() => dev[0].Log.Contains("<< @1201:2<SHUTDOWN\n") && !box.IsPresent);
                    WaitFor(() => Ctl<OLVColumn>(form, "olcDevicesState").AspectGetter(box).ToString().StartsWith("NotPresent"));
                });
            }
            finally
            {
                server.Close();
            }
        }
    }
}
