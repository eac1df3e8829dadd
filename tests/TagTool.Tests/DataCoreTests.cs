using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;

namespace TagTool.Tests
{
    /// <summary>
    /// Each test gets its own manager, and that manager is stopped when the test ends.
    /// </summary>
    public class DataCoreTests : IDisposable
    {
        Manager m_Manager;

        Manager NewManager()
        {
            return m_Manager = TestEnv.NewManager();
        }

        /// <summary>
        /// Stops the last manager made by NewManager, so its background work does not run into the
        /// next test.
        /// </summary>
        public void Dispose()
        {
            if (m_Manager != null)
                m_Manager.StopAll();
        }

        static string TempDir()
        {
            // A fresh GUID folder under TestEnv.Root, so tests never share or overwrite each
            // other's files.
            string dir = Path.Combine(TestEnv.Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // the participant grid columns as frmMain.Designer.cs sets them up
        static List<OLVColumn> ParticipantColumns()
        {
            // Tag is the key matched against file headers, and Text is the caption shown.
            // DisplayIndex follows the row order, which sets the column order when a file has no
            // header.
            string[,] cols = { { "transponderId", "Transponder ID" }, { "bib", "Bib" }, { "field1", "Field 1" }, { "field2", "Field 2" }, { "field3", "Field 3" }, { "field4", "Field 4" } };
            List<OLVColumn> columns = new List<OLVColumn>();
            for (int i = 0; i < cols.GetLength(0); i++)
                columns.Add(new OLVColumn { Tag = cols[i, 0], Text = cols[i, 1], DisplayIndex = i });
            return columns;
        }

        [Fact]
        public void J14_SaveSettings_ThenLoadSettings_GivesEveryListBack()
        {
            Manager manager = NewManager();
            manager.Settings.General.TagDetectionTimeout = 2500;
            manager.Settings.SelectedTab = "tpgParticipants";
            manager.Settings.WirelessReaderId = "A-4711";
            manager.Participants.Add(new Participant(manager, "AB12345", 17, "Anna"));
            manager.Tags.Add(new TagPassive(manager, "AB12345"));
            manager.Detections.Add(new DetectionPassive(manager, null, new DateTime(2024, 5, 1, 10, 0, 0), 3, "AB12345"));
            manager.Project.Data.OrderId = "ORD-7";
            // Trays are built before saving, so the reloaded tray's first place must point at the
            // reloaded participant.
            manager.Project.UpdateTrays();
            manager.TrayTemplates.Add(new Template("Small") { RowCount = 2 });
            // Kept so the reload can be checked to neither duplicate nor drop the default
            // template's fields.
            int defaultFields = manager.TrayTemplates.Find("Default").TrayFields.Count;
            manager.Outputs[0].Settings.Name = "My File";
            OutputHttp http = new OutputHttp();
            http.TypedSettings.OutputUrl = "http://localhost/tags.php";
            manager.Outputs.Add(http);
            // Kept to prove LoadSettings replaces the tag list instead of refilling the old one.
            TagList oldTags = manager.Tags;

            // Any message box during save and load is answered with OK; the returned list must be
            // empty for a clean round trip.
            List<string> boxes = TestEnv.Answering(DialogResult.OK, () =>
            {
                manager.SaveSettings();
                manager.LoadSettings();
            });

            Assert.Empty(boxes);
            Assert.NotSame(oldTags, manager.Tags);
            Assert.Equal(2500, manager.Settings.General.TagDetectionTimeout);
            Assert.Equal("tpgParticipants", manager.Settings.SelectedTab);
            Assert.Equal("A-4711", manager.Settings.WirelessReaderId);

            Participant p = Assert.Single(manager.Participants);
            Assert.Equal(new object[] { 17, "AB12345", "Anna" }, new object[] { p.Bib, p.TransponderId, p.Field1 });

            Detection d = Assert.Single(manager.Detections);
            Assert.IsType<DetectionPassive>(d);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), d.DetectionTime);
            Assert.Equal(3, d.HitCount);

            Tag t = Assert.Single(manager.Tags);
            Assert.IsType<TagPassive>(t);
            // After loading, links between tag, participant and detection resolve to the loaded
            // instances, not to copies.
            Assert.Same(p, t.Participant);
            Assert.Same(d, t.LatestDetection);

            Assert.Equal("ORD-7", manager.Project.Data.OrderId);
            Tray tray = Assert.Single(manager.Project.Trays);
            Assert.Same(p, tray.TagPlaces[0].BibNum);
            Assert.Same(manager.Project, tray.Project);

            Assert.Equal(2, manager.TrayTemplates.Find("Small").RowCount);
            Assert.Equal(defaultFields, manager.TrayTemplates.Find("Default").TrayFields.Count);

            Assert.Equal(3, manager.Outputs.Count);
            // The two default outputs keep their order, and the added HTTP output comes third.
            Assert.Equal(new[] { "My File", "Keyboard Output" }, manager.Outputs.Take(2).Select(o => o.Settings.Name));
            Assert.Equal("http://localhost/tags.php", Assert.IsType<OutputHttp>(manager.Outputs[2]).TypedSettings.OutputUrl);
        }

        [Fact]
        public void J14_MissingFiles_GiveDefaults()
        {
            Manager manager = NewManager();
            manager.Settings.General.TagDetectionTimeout = 2500;
            manager.Participants.Add(new Participant(manager, "AB12345", 17));
            // With the whole data folder gone, every list falls back to its default. The timeout
            // is then 1000, not the 2500 held in memory.
            Directory.Delete(Manager.DATA_PATH, true);

            List<string> boxes = TestEnv.Answering(DialogResult.OK, manager.LoadSettings);

            Assert.Empty(boxes);
            Assert.Equal(1000, manager.Settings.General.TagDetectionTimeout);
            Assert.Equal(new[] { "Management", "Advanced" }, manager.Settings.Views.Select(v => v.Name));
            Assert.Empty(manager.Participants);
            Assert.Empty(manager.Tags);
            Assert.Empty(manager.Detections);
            Assert.Equal(20, manager.Project.Data.TransponderCount);
            Assert.True(manager.Project.DoScan);
            Template template = Assert.Single(manager.TrayTemplates);
            Assert.Equal("Default", template.Name);
            Assert.NotEmpty(template.TrayFields);
            Assert.Equal(new[] { "File Output", "Keyboard Output" }, manager.Outputs.Select(o => o.Settings.Name));
            Assert.IsType<OutputFile>(manager.Outputs[0]);
            Assert.IsType<OutputKeyboard>(manager.Outputs[1]);
            Assert.All(manager.Outputs, o => Assert.False(o.Settings.Enabled));
        }

        [Fact]
        public void J34_ParticipantsLoadFromCsvAndTsv_SkipsRowsWithoutNumericBib()
        {
            Manager manager = NewManager();
            string dir = TempDir();
            string csv = Path.Combine(dir, "participants.csv");
            // The file is written with a UTF-8 BOM. The row with bib "x9" is dropped, the quotes
            // around "Ben" are stripped, and Field 3, absent from the header, comes out as "".
            File.WriteAllText(csv, "Bib,Transponder ID,Field 1,Field 2\r\n17,AB12345,J\u00fcrgen,W35\r\nx9,AB99999,Bad,\r\n18,AB12346,\"Ben\",M40\r\n", new UTF8Encoding(true));
            string tsv = Path.Combine(dir, "participants.tsv");
            // This header uses column tags instead of captions, in another order. Loading replaces
            // the earlier list, so only Carl remains.
            File.WriteAllText(tsv, "field1\ttransponderId\tbib\nCarl\tCD00001\t21\n");

            manager.Participants.LoadFromFile(csv, ParticipantColumns(), true, true);

            Assert.Equal(new[] { 17, 18 }, manager.Participants.Select(p => p.Bib));
            Participant first = manager.Participants[0];
            Assert.Equal(new[] { "AB12345", "J\u00fcrgen", "W35", "" }, new[] { first.TransponderId, first.Field1, first.Field2, first.Field3 });
            Assert.Equal("Ben", manager.Participants[1].Field1);

            manager.Participants.LoadFromFile(tsv, ParticipantColumns(), true, true);

            Participant carl = Assert.Single(manager.Participants);
            Assert.Equal(new object[] { 21, "CD00001", "Carl" }, new object[] { carl.Bib, carl.TransponderId, carl.Field1 });
        }

        [Fact]
        public void J21_TagCompareFile_GivesTagsMarkedFromFile()
        {
            Manager manager = NewManager();
            manager.Participants.Add(new Participant(manager, "CD00001", 21));
            Tag seen = new TagActive(manager, "AB12345");
            // Registering a detection is what marks this tag as seen by a reader.
            seen.RegisterDetection(new DetectionPassive(manager, null, DateTime.Now, 1, "AB12345"));
            manager.Tags.Add(seen);
            string file = Path.Combine(TempDir(), "compare.txt");
            // The trailing empty lines must not produce a tag.
            File.WriteAllText(file, "AB12345\r\nCD00001\r\n\r\n");
            List<OLVColumn> columns = new List<OLVColumn> { new OLVColumn { Tag = "transponderId", Text = "Transponder ID", DisplayIndex = 0 }, new OLVColumn { Text = "Bib", DisplayIndex = 1 } };

            TagList tags = new TagList();
            tags.LoadFromFile(file, columns, true, true);
            Assert.Equal(new[] { "AB12345", "CD00001" }, tags.Select(t => t.Id));
            Assert.All(tags, t => Assert.True(t.IsFromFile));
            // Merging keeps the existing tag instance and only flags it as from file. The new tag
            // takes its bib from participant 21.
            manager.ClearCompareTags();
            manager.AddCompareTags(tags);

            Assert.Equal(2, manager.Tags.Count);
            Assert.Same(seen, manager.Tags.Find("AB12345"));
            Assert.True(seen.IsFromFile && seen.IsFromReader);
            Tag fromFile = manager.Tags.Find("CD00001");
            Assert.True(fromFile.IsFromFile && !fromFile.IsFromReader);
            Assert.Equal("21", fromFile.Bib);
        }

        [Fact]
        public void J46_J47_TemplatesRenderTagAndTrayValues()
        {
            Manager manager = NewManager();
            manager.Participants.Add(new Participant(manager, "AB12345", 17));
            manager.Project.Data.OrderId = "ORD-7";
            // Tray index 2 shows up as name "#0003" in the template and as "tray=2" in the HTTP
            // parameters below.
            Tag tag = new TagActive(manager, "AB12345") { ParentTray = new Tray(manager, manager.Project, 2) };

            // Spaces inside the braces and around the name are ignored, and "OrderID" still finds
            // OrderId.
            DataFormat format = new DataFormat("ID {{Transponder ID}};{{ Participant.Bib }};{{ParentTray.Project.Data.OrderID}};{{ParentTray.Name}}");
            Assert.Equal("ID AB12345;17;ORD-7;#0003", format.Process(tag));

            DataFormat unknown = new DataFormat("a{{No Such Field}}b{{TransponderID}}");
            // An unknown field throws by default. Passing true renders it as empty instead.
            Assert.Throws<ArgumentException>(() => unknown.Process(tag));
            Assert.Equal("abAB12345", unknown.Process(tag, true));

            string dir = TempDir();
            // The output file name expands %TAGTOOL_TEST_OUT% and the bib template, and the
            // missing "sub" folder gets created.
            Environment.SetEnvironmentVariable("TAGTOOL_TEST_OUT", dir);
            OutputFile file = new OutputFile();
            file.TypedSettings.OutputFileName = "%TAGTOOL_TEST_OUT%" + Path.DirectorySeparatorChar + "sub" + Path.DirectorySeparatorChar + "bib{{Participant.Bib}}.txt";
            file.TypedSettings.DataLine = "{{Last Seen}}|{{TransponderID}}|{{Unknown}}";
            // Two calls append two lines. "Last Seen" is empty because the tag has no detection.
            file.Process(tag);
            file.Process(tag);
            Assert.Equal(new[] { "|AB12345|", "|AB12345|" }, File.ReadAllLines(Path.Combine(dir, "sub", "bib17.txt")));
            string cwd = Environment.CurrentDirectory;
            // A relative file name resolves against the current directory. The finally block
            // restores it so other tests are unaffected.
            Environment.CurrentDirectory = dir;
            try
            {
                file.TypedSettings.OutputFileName = "bib{{Participant.Bib}}.txt";
                file.Process(tag);
            }
            finally { Environment.CurrentDirectory = cwd; }
            Assert.Equal(new[] { "|AB12345|" }, File.ReadAllLines(Path.Combine(dir, "bib17.txt")));

            OutputHttp http = new OutputHttp();
            string ip;
            // Without a usable network address the call may throw; the expected string then has an
            // empty ip.
            try { ip = Utils.GetLocalIPAddress(); } catch (Exception) { ip = ""; }
            Assert.Equal("ip=" + ip + "&id=AB12345&bib=17&order=ORD-7&tray=2", http.GetData(http.TypedSettings.GetParameters, tag));
        }

        [Fact]
        public void J54_PackFirmware_ReadsBackAndRefusesWrongChecksum()
        {
            string dir = TempDir();
            byte[] data = new byte[3000];
            new Random(7).NextBytes(data);
            // Both bytes are set to 100 so that the later +1 and -1 (101 and 99) keep the byte sum
            // unchanged while the MD5 changes.
            data[0] = data[1] = 100;
            // The byte sum reaches at most 3000 * 255 = 765000, well inside uint.
            uint sum = 0;
            foreach (byte b in data)
                sum += b;
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(data)).Replace("-", "");
            File.WriteAllBytes(Path.Combine(dir, "box.bin"), data);
            // The .md5 file lines are the size, the hex MD5 and the byte sum, then "23" and "101",
            // which give version 2.3.101.
            File.WriteAllLines(Path.Combine(dir, "box.bin.md5"), new[] { "3000", md5, sum.ToString(), "23", "101" });

            // as frmMain.tsbDevicePackFirmware_Click: the picked .bin gives the stem of both files
            string stem = Path.Combine(dir, Path.GetFileNameWithoutExtension(Path.Combine(dir, "box.bin")));
            FirmwareActiveReader fw = new FirmwareActiveReader(stem + FirmwareActiveReader.EXT_MD5, stem + FirmwareActiveReader.EXT_BIN);
            string packed = Path.Combine(dir, FirmwareActiveReader.GenerateFilename(fw.Version));
            fw.SavePacked(packed);

            Assert.Equal("ActiveBox FW 2.3.101.rrfw", Path.GetFileName(packed));
            FirmwareActiveReader back = new FirmwareActiveReader(packed);
            Assert.Equal(new Version(2, 3, 101), back.Version);
            Assert.Equal(3000, back.Size);
            Assert.Equal(sum, back.Checksum);
            Assert.Equal(data, back.Data);
            Assert.Equal(FirmwareActiveReader.DEVICE_NAME, back.DeviceName);

            // Only the byte sum is off by one here, so the checksum error is raised, not the MD5
            // one.
            File.WriteAllLines(Path.Combine(dir, "box.bin.md5"), new[] { "3000", md5, (sum + 1).ToString(), "23", "101" });
            Exception e = Assert.ThrowsAny<Exception>(() => new FirmwareActiveReader(stem + FirmwareActiveReader.EXT_MD5, stem + FirmwareActiveReader.EXT_BIN));
            Assert.Equal("Firmware checksum incorrect", e.Message);
            data[0]++;
            data[1]--;
            e = Assert.ThrowsAny<Exception>(() => new FirmwareActiveReader(new[] { "3000", md5, sum.ToString(), "23", "101" }, data));
            Assert.Equal("Firmware MD5 checksum incorrect", e.Message);
        }

        [Fact]
        public void AddParticipants_TakesTheTagsParticipantsAndSkipsTagsWithoutOne()
        {
            Manager manager = NewManager();
            // The first tag has no participant and must be skipped.
            TagList tags = new TagList(manager) { new TagPassive(manager, "AB12345"), new TagPassive(manager, "CD00001") { Participant = new Participant(manager, "CD00001", 5) } };

            manager.AddParticipants(tags);

            Participant p = Assert.Single(manager.Participants);
            Assert.Equal(new object[] { 5, "CD00001" }, new object[] { p.Bib, p.TransponderId });
        }

        [Fact]
        public void FileFormat_ParseNamesEachVariableAndGetRegExCapturesThem()
        {
            // Spaces inside the braces are trimmed from variable names, which become the regex
            // group names.
            FileFormat format = new FileFormat { Format = "{{Bib}};{{ TagId }}" };
            format.Parse();
            Assert.Equal(new[] { "Bib", "TagId" }, format.Variables);

            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match("17;AB12345", format.GetRegEx());
            Assert.Equal(new[] { "17", "AB12345" }, new[] { match.Groups["Bib"].Value, match.Groups["TagId"].Value });
        }

        [Fact]
        public void FilePreview_NamesColumnsFromTheHeaderAndTakesColumnZeroEditsBeforeAFileAndALineBeyondIt()
        {
            string file = Path.Combine(TempDir(), "people.csv");
            File.WriteAllText(file, "Bib;Transponder ID\r\n17;AB12345\r\n");
            using (FilePreview preview = new FilePreview())
            {
                preview.Show();
                ObjectListView columns = TestEnv.Field<ObjectListView>(preview, "olvColumns");
                TestEnv.Call(preview, "LoadProfile", (object)new[] { new FileColumn("Transponder", 1, 0), new FileColumn("Bib", 0, 1) });
                // column number 0 entered before any file is loaded
                columns.StartCellEdit((OLVListItem)columns.Items[1], 1);
                columns.Controls.OfType<NumericUpDown>().Single().Value = 0;
                columns.FinishCellEdit();

                TestEnv.Field<TextBox>(preview, "tbxFileName").Text = file;
                // Index 1 has to pick the semicolon that this file uses.
                TestEnv.Field<ComboBox>(preview, "cbxColumnSeperator").SelectedIndex = 1;
                TestEnv.Field<NumericUpDown>(preview, "nudFileFirstLine").Value = 2;
                TestEnv.Field<Button>(preview, "btnFileReload").PerformClick();
                Assert.Equal(new[] { "Column 1 (Bib)", "Column 2 (Transponder ID)" }, TestEnv.Field<string[]>(preview, "m_SourceColumnNames"));
                string[][] rows = TestEnv.Field<string[][]>(preview, "m_TargetData");
                // Transponder maps to column 2, giving "AB12345". Bib was set to column 0 and
                // comes out as "".
                Assert.Equal(new[] { "AB12345", "" }, Assert.Single(rows));

                // A first line beyond the end of the file leaves the previous data array in place.
                TestEnv.Field<NumericUpDown>(preview, "nudFileFirstLine").Value = 3;
                TestEnv.Field<Button>(preview, "btnFileReload").PerformClick();
                Assert.Same(rows, TestEnv.Field<string[][]>(preview, "m_TargetData"));
            }
        }

        [Fact]
        public void ListImport_WithoutHeader_FollowsVisibleGridColumnOrder()
        {
            Manager manager = NewManager();
            List<OLVColumn> columns = ParticipantColumns();
            // With no header, values fill the visible columns in display order: transponder ID,
            // bib, Field 2. Field 1 is hidden and stays empty.
            columns[2].IsVisible = false;

            manager.Participants.LoadFromString("AB1;17;W35\nAB2;18\nAB3;17;M40\nlonely\n", columns);

            // "AB3;17;M40" replaces the earlier bib 17, and "lonely" has no bib, so it is skipped.
            // Bibs 17 and 18 form a single range.
            Assert.Equal(new[] { 17, 18 }, manager.Participants.Select(p => p.Bib));
            Participant p17 = manager.Participants[0];
            Assert.Equal(new[] { "AB3", "", "M40" }, new[] { p17.TransponderId, p17.Field1, p17.Field2 });
            Assert.Single(manager.Participants.Ranges);

            // Without columns, the default order is bib first, then transponder ID.
            manager.Participants.LoadFromString("5;EF1\n");
            Participant p5 = Assert.Single(manager.Participants);
            Assert.Equal(new object[] { 5, "EF1" }, new object[] { p5.Bib, p5.TransponderId });
        }

        [Fact]
        public void GridProperty_MarksOnlyANewValueChanged_ButAnyValueForObjectsThatDiffer()
        {
            TrayProjectSettings a = new TrayProjectSettings { TrayScanPower = 50 }, b = new TrayProjectSettings { TrayScanPower = 70 };
            System.Reflection.PropertyInfo info = typeof(TrayProjectSettings).GetProperty("TrayScanPower");
            Property one = new Property(info, new SettingsBase[] { a });
            // On a single object, setting the value it already has is not a change.
            one.Value = 50;
            Assert.False(one.IsChanged);
            Property both = new Property(info, new SettingsBase[] { a, b });
            // The two objects differ (50 and 70), so any value counts as changed, and the commit
            // writes 50 to both.
            both.Value = 50;
            both.CommitChanges();
            Assert.Equal(50, b.TrayScanPower);
        }
    }
}
