using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BrightIdeasSoftware;
using ReaderB;
using Xunit;

namespace TagTool.Tests
{
    /// <summary>
    /// The main window with the vendor library stand-ins playing passive readers listed in the PnP file: an HTWR01
    /// (CP210x, its COM port from the PnP name) and an RD200 (HID). Tags in range are the lines of an EPC file per
    /// reader; what reaches the readers is logged to TAGTOOL_PASSIVE_LOG.
    /// </summary>
    public class PassiveReaderTests
    {
        /// <summary>
        /// A PnP line is "instance id|name"; the HTWR01's COM port is taken from the name.
        /// </summary>
        const string HTWR01 = @"USB\VID_10C4&PID_EA60\0001|Silicon Labs CP210x USB to UART Bridge (COM3)";
        const string RD200 = @"USB\VID_0E6A&PID_0350&MI_00\7&2F1A&0&0000|USB Input Device";
        static readonly string[] Variables = { "TAGTOOL_PNP_FILE", "TAGTOOL_HTWR01_EPCS", "TAGTOOL_RD200_EPCS", "TAGTOOL_PASSIVE_LOG" };

        class Readers
        {
            public string Dir;

            /// <summary>
            /// FileShare.ReadWrite because the readers keep writing the log. OpenOrCreate makes an
            /// unwritten log read as "".
            /// </summary>
            public string Log
            {
                get
                {
                    using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(Dir, "TAGTOOL_PASSIVE_LOG"), FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite)))
                        return reader.ReadToEnd();
                }
            }

            /// <summary>Puts these tags in the reader's range (a whole new file, so the reader never sees half of it).</summary>
            public void InRange(string variable, params string[] epcs)
            {
                File.WriteAllLines(Path.Combine(Dir, "new"), epcs);
                // File.Move throws if the target already exists, so InRange works once per
                // variable in each test.
                File.Move(Path.Combine(Dir, "new"), Path.Combine(Dir, variable));
            }
        }

        /// <summary>Plugs in the readers of the PnP lines, starts the main window (which finds and auto-connects them), runs the test.</summary>
        static void WithReaders(Action<Readers, Manager, frmMain> action, params string[] pnp)
        {
            // A new directory per run keeps logs and EPC files from carrying over between tests.
            Readers readers = new Readers { Dir = Path.Combine(TestEnv.Root, "passive-" + Guid.NewGuid().ToString("N")) };
            Directory.CreateDirectory(readers.Dir);
            File.WriteAllLines(Path.Combine(readers.Dir, "TAGTOOL_PNP_FILE"), pnp);
            foreach (string variable in Variables)
                Environment.SetEnvironmentVariable(variable, Path.Combine(readers.Dir, variable));
            Environment.SetEnvironmentVariable("TAGTOOL_HTWR01_PORT", "3,12");
            Environment.SetEnvironmentVariable("TAGTOOL_RD200_COUNT", "1");
            Manager manager = TestEnv.NewManager();
            frmMain form = new frmMain(manager);
            try
            {
                action(readers, manager, form);
            }
            finally
            {
                TestEnv.Close(manager, form);
                foreach (string variable in Variables)
                    Environment.SetEnvironmentVariable(variable, null);
            }
        }

        /// <summary>
        /// CallerLineNumber puts the caller's line into the failure message.
        /// </summary>
        static void WaitFor(Func<bool> condition, int seconds = 20, [CallerLineNumber] int line = 0) => Assert.True(TestEnv.Pump(condition, seconds), "PassiveReaderTests.cs line " + line);

        static T Connected<T>(Manager manager, string port, [CallerLineNumber] int line = 0) where T : DeviceReader
        {
            T reader = null;
            // The assignment inside the condition keeps the reader it found.
            WaitFor(() => (reader = manager.Devices.OfType<T>().FirstOrDefault(d => d.TypedSettings.PortName == port && d.State == Device.DeviceState.Connected)) != null, 20, line);
            return reader;
        }

        static PropertyListView Select(frmMain form, Device device, bool editable = true)
        {
            TestEnv.Field<TabControl>(form, "tctTabs").SelectedTab = TestEnv.Field<TabPage>(form, "tpgDevices");
            TestEnv.Field<FastObjectListView>(form, "olvDevices").SelectObject(device);
            PropertyListView grid = TestEnv.Field<PropertyListView>(form, "plvDeviceDetails");
            // The grid follows the selection later, so the wait also covers the device's settings
            // and whether they are editable.
            WaitFor(() => grid.SelectedObjects?.Length == 1 && grid.SelectedObjects[0] == device.Settings && grid.Editable == editable);
            return grid;
        }

        /// <summary>
        /// Values come from the columns' AspectGetters, as the list shows them.
        /// </summary>
        static object[] Row(frmMain form, Device device) => new[] { "olcDevicesName", "olcDevicesFirmware", "olcDeviceId" }.Select(c => TestEnv.Field<OLVColumn>(form, c).AspectGetter(device)).ToArray();

        static void Edit(PropertyListView grid, string name, object value)
        {
            grid.Properties.Find(name, false).Value = value;
            grid.ApplyChanges();
        }

        [Fact]
        public void J08_J49_ReadersAppearAndConnectWithFirmwareAndSerialAndComAbove9ShowsTheMessage()
        {
            WithReaders((readers, manager, form) =>
            {
                DeviceReaderPassiveHTWR01 htwr01 = Connected<DeviceReaderPassiveHTWR01>(manager, "COM3");
                DeviceReaderPassiveRD200 rd200 = Connected<DeviceReaderPassiveRD200>(manager, "HID1");
                // The HTWR01 has no serial, so its Device ID cell is null.
                Assert.Equal(new object[] { "Passive Reader", "2.4", null }, Row(form, htwr01));
                Assert.Equal(new object[] { "Passive Reader MK2", "1.92", "RD200000001" }, Row(form, rd200));
                byte type = 0, power = 0;
                // The power the reader reports must equal the one in its settings.
                StaticClassReaderB.Getpower(ref type, ref power, htwr01.PortIdx);
                Assert.Equal(power, htwr01.TypedSettings.ReadPower);

                DeviceReaderPassiveHTWR01 com12 = manager.Devices.OfType<DeviceReaderPassiveHTWR01>().Single(d => d.TypedSettings.PortName == "COM12");
                // COM12 is above 9, so its connection fails and its grid stays read-only.
                Select(form, com12, false);
                WaitFor(() => TestEnv.Field<TextBox>(form, "tbxDeviceStatus").Text == "Error: Cannot connect. Please use a COM port between COM1 and 9!");
                Assert.Equal(Device.DeviceState.Error, com12.State);
                // Three devices are listed, but the status counts 2.
                WaitFor(() => TestEnv.Field<ToolStripStatusLabel>(form, "tslStatusDevices").Text == "Devices: 2");
            }, HTWR01, HTWR01.Replace("0001", "0002").Replace("COM3", "COM12"), RD200);
        }

        [Fact]
        public void J10_EpcsInRangeBecomeDetectionsAndTagsAndTheRd200SignalsThem()
        {
            WithReaders((readers, manager, form) =>
            {
                DeviceReaderPassiveHTWR01 htwr01 = Connected<DeviceReaderPassiveHTWR01>(manager, "COM3");
                DeviceReaderPassiveRD200 rd200 = Connected<DeviceReaderPassiveRD200>(manager, "HID1");
                // A second's pumping, so an early detection or light signal would show up before
                // the asserts.
                TestEnv.Pump(() => false, 1);
                Assert.Empty(manager.Detections);
                Assert.DoesNotContain("GreenLightOnLong", readers.Log);

                readers.InRange("TAGTOOL_HTWR01_EPCS", "E20000112233445566778899");
                readers.InRange("TAGTOOL_RD200_EPCS", "3000AABBCCDD", "300011223344");
                WaitFor(() => TestEnv.Field<ToolStripStatusLabel>(form, "tslStatusDetections").Text == "Detections: 3"
                              && TestEnv.Field<ToolStripStatusLabel>(form, "tslStatusTags").Text == "Tags: 3");
                Assert.Equal(new[] { "300011223344", "3000AABBCCDD", "E20000112233445566778899" }, manager.Tags.Select(t => t.Id).OrderBy(i => i));
                Assert.Same(htwr01, manager.Detections.Single(d => d.TransponderId == "E20000112233445566778899").Reader);
                Assert.Same(rd200, manager.Detections.Single(d => d.TransponderId == "3000AABBCCDD").Reader);
                WaitFor(() => readers.Log.Split('\n').Count(l => l == "RD200 1: GreenLightOnLong") >= 3);
                Assert.Single(readers.Log.Split('\n'), "RD200 1: BeepShort");
            }, HTWR01, RD200);
        }

        [Fact]
        public void J50_GridEditsReachTheReadersAndTheRd200ValuesAreReadBackAtConnect()
        {
            WithReaders((readers, manager, form) =>
            {
                DeviceReaderPassiveHTWR01 htwr01 = Connected<DeviceReaderPassiveHTWR01>(manager, "COM3");
                DeviceReaderPassiveRD200 rd200 = Connected<DeviceReaderPassiveRD200>(manager, "HID1");
                Edit(Select(form, htwr01), "ReadPower", 55);
                WaitFor(() => readers.Log.Contains("HTWR01 COM3: power 55\n"));

                PropertyListView grid = Select(form, rd200);
                Edit(grid, "ReadPower", 73);
                // The region's drop-down: opening it writes nothing, choosing a band writes it once.
                ObjectListView rows = TestEnv.EditCell(grid, "FrequencyBand");
                ComboBox region = rows.Controls.OfType<ComboBox>().Single();
                // The drop-down stays open 1.5 s to show that opening it writes no band.
                TestEnv.Pump(() => false, 1.5);
                Assert.DoesNotContain("frequency", readers.Log);
                region.SelectedItem = SettingsDeviceReaderPassiveRD200.FreqBand.US;
                rows.FinishCellEdit();
                Edit(grid, "DetectionBeep", false);
                WaitFor(() => readers.Log.Contains("RD200 1: power 12\nRD200 1: frequency US\nRD200 1: beep False\n"));
                // Another 1.5 s, to make sure the band is written only once.
                TestEnv.Pump(() => false, 1.5);
                Assert.Single(readers.Log.Split('\n'), l => l.StartsWith("RD200 1: frequency"));

                // Reconnected, the RD200 shows what it holds: 73 % became 12 on the reader, which reads back as 70 %.
                ToolStripButton connect = TestEnv.Field<ToolStripButton>(form, "tsbDeviceConnect");
                connect.PerformClick();
                WaitFor(() => rd200.State == Device.DeviceState.Disconnected);
                connect.PerformClick();
                WaitFor(() => rd200.IsConnected && Equals(grid.Properties.Find("ReadPower", false).Value, 70));
                Assert.Equal(SettingsDeviceReaderPassiveRD200.FreqBand.US, grid.Properties.Find("FrequencyBand", false).Value);
                Assert.Equal(false, grid.Properties.Find("DetectionBeep", false).Value);
            }, HTWR01, RD200);
        }
    }
}
