using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;
using ZXing;

namespace TagTool.Tests
{
    public class TrayTests
    {
        // start.sh's stand-in printer: a CUPS queue writing each job as PostScript to this file.
        const string QUEUE = "TagToolFile", QUEUE_FILE = "/var/spool/tagtool/TagToolFile.ps";

        static void WithMainWindow(Manager manager, Action<frmMain> action)
        {
            frmMain form = new frmMain(manager);
            try
            {
                // Shown so controls get handles and their laid-out bounds.
                form.Show();
                Application.DoEvents(); // messages left by earlier tests' windows
                Ctl<TabControl>(form, "tctTabs").SelectedTab = Ctl<TabPage>(form, "tpgTray");
                action(form);
            }
            finally
            {
                TestEnv.Close(manager, form);
            }
        }

        static T Ctl<T>(object form, string name) => TestEnv.Field<T>(form, name);

        static void Click(frmMain form, string button) => Ctl<ToolStripButton>(form, button).PerformClick();

        // Clicks the button; fill(dialog) sets the modal dialog T it opens and presses a button there.
        static void Dialog<T>(frmMain form, string button, Action<T> fill) where T : Form
        {
            Exception error = null;
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
            timer.Tick += delegate
            {
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault();
                try
                {
                    // ticks grows only while the dialog is open: fill runs on the first such tick,
                    // and after 100 more ticks (about 5 s) it fails.
                    if (dlg != null && ticks++ == 0)
                        fill(dlg);
                    else if (ticks > 100)
                        throw new Exception(typeof(T).Name + " stayed open");
                }
                catch (Exception ex)
                {
                    // The first error is kept.
                    error = error ?? ex;
                    // Abort ends the modal dialog so the click returns and the error can be
                    // raised.
                    dlg.DialogResult = DialogResult.Abort;
                }
            };
            try { Click(form, button); } finally { timer.Dispose(); }
            // ticks is still 0 if the dialog never showed up.
            Assert.True(ticks > 0, typeof(T).Name + " did not open");
            if (error != null) throw error;
        }

        static void Press(Form dlg, string text)
        {
            Button b = Descendants(dlg).OfType<Button>().Single(x => x.Text == text);
            // Fails on a button laid out outside the dialog's client area.
            Assert.True(dlg.ClientRectangle.Contains(dlg.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))), text + " lies outside");
            b.PerformClick();
        }

        /// <summary>
        /// Children come before their parent, at every depth.
        /// </summary>
        static IEnumerable<Control> Descendants(Control c) => c.Controls.Cast<Control>().SelectMany(x => Descendants(x).Append(x));

        static void Set(object dlg, string grid, string property, object value) =>
            Ctl<PropertyListView>(dlg, grid).Properties.Find(property, false).Value = value;

        // Trays > New: count transponders from bib 100, OK in the dialog and at the warning.
        static List<string> NewProject(frmMain form, int count, DialogResult answer = DialogResult.OK) =>
            TestEnv.Answering(answer, () => Dialog<frmTrayProject>(form, "tsbTraysNewProject", dlg =>
            {
                Set(dlg, "plvData", "TransponderCount", count);
                Set(dlg, "plvData", "StartBibNum", 100);
                Set(dlg, "plvData", "OrderId", "A-17");
                Press(dlg, "OK");
            }));

        // What a successful scan leaves (Tray.ProcessDetections): a tag on each place with a bib.
        static void Scanned(Manager manager, Tray tray)
        {
            foreach (TagPlace place in tray.TagPlaces.Where(p => p.BibNum != null))
            {
                place.Tag = new TagActive(manager, "TT" + place.BibNumber.PadLeft(5, '0'));
                place.Tags.Add(place.Tag);
                place.IsValid = true;
                place.TransponderId = place.Tag.Id;
                place.Tag.AssignBibNumber(place.BibNum);
            }
            tray.ScanState = Tray.ScanStates.Successful;
            tray.ScanTime = DateTime.Now;
            tray.UpdateTrayData();
        }

        static FastObjectListView TrayList(frmMain form) => Ctl<FastObjectListView>(form, "olvTrayList");

        static string[] TrayNames(frmMain form) => TrayList(form).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        static Bitmap Preview(frmMain form) => (Bitmap)Ctl<PictureBox>(form, "pbxTraysTrayPreview").Image;

        // Reads the template's DataMatrix field from a tray image of the given resolution, magnified 2-4 times as a camera zooms.
        static string DecodeDataMatrix(Bitmap img, Template template, float dpi)
        {
            Field f = template.TrayFields.Single(x => x.Type == Field.FieldType.DataMatrix);
            // Pixels per millimetre, e.g. 300 dpi gives about 11.8; m is a 4 mm margin around the
            // code.
            float px = dpi / 25.4f, m = 4;
            SizeF tray = template.TraySize;
            // Field positions are measured from the tray centre.
            Rectangle src = Rectangle.Round(new RectangleF((tray.Width / 2 + f.X - f.Width / 2 - m) * px,
                (tray.Height / 2 + f.Y - f.Height / 2 - m) * px, (f.Width + 2 * m) * px, (f.Height + 2 * m) * px));
            var reader = new BarcodeReader { Options = { TryHarder = true, PossibleFormats = new[] { BarcodeFormat.DATA_MATRIX } } };
            // Tries 2, 3 and 4 times magnification; the first read that works wins.
            return Enumerable.Range(2, 3).Select(k => reader.Decode(new Bitmap(img.Clone(src, img.PixelFormat), src.Width * k, src.Height * k))?.Text)
                .FirstOrDefault(text => text != null);
        }

        // The tray name sits in the top tenth of the tray.
        static bool HasRed(Bitmap img) => Enumerable.Range(0, img.Height / 20).Any(y => Enumerable.Range(0, img.Width / 2)
            .Select(x => img.GetPixel(2 * x, 2 * y)).Any(c => c.R > 200 && c.G < 80 && c.B < 80));

        [Fact]
        public void NewProjectMakesParticipantsAndTraysAfterWarning()
        {
            Manager manager = TestEnv.NewManager();
            WithMainWindow(manager, form =>
            {
                Dialog<frmTrayProject>(form, "tsbTraysNewProject", dlg => Press(dlg, "Cancel"));
                Assert.Empty(manager.Participants);

                NewProject(form, 45);
                Assert.Equal(Enumerable.Range(100, 45), manager.Participants.Select(p => p.Bib));
                Assert.All(manager.Participants, p => Assert.True(string.IsNullOrEmpty(p.TransponderId)));
                Assert.Equal("A-17", manager.Project.Data.OrderId);
                // 45 participants fill three trays of 20 places.
                Assert.Equal(new[] { "#0001", "#0002", "#0003" }, TrayNames(form));

                // A second new project warns about overwriting; Cancel keeps the first one's
                // participants.
                Assert.Contains("overwrite", Assert.Single(NewProject(form, 5, DialogResult.Cancel)));
                Assert.Equal(45, manager.Participants.Count);
            });
        }

        [Fact]
        public void EditProjectKeepsSettingsRedrawsAndLocksData()
        {
            Manager manager = TestEnv.NewManager();
            WithMainWindow(manager, form =>
            {
                NewProject(form, 20);
                Bitmap before = Preview(form);
                bool[] editable = null;
                Dialog<frmTrayProject>(form, "tsbTraysEditProject", dlg =>
                {
                    // Project data is read-only when editing; settings stay editable.
                    editable = new[] { "plvData", "plvSettings" }.Select(g => Ctl<PropertyListView>(dlg, g).Editable).ToArray();
                    Set(dlg, "plvSettings", "TrayScanPower", 55);
                    // A digit typed into the number editor of a cell holding 0.
                    ObjectListView rows = TestEnv.EditCell(Ctl<PropertyListView>(dlg, "plvSettings"), "TrayScanRepetitions");
                    rows.Controls.OfType<NumericUpDown>().Single().Controls.OfType<TextBox>().Single().Text = "3";
                    rows.FinishCellEdit();
                    Press(dlg, "OK");
                });
                Assert.Equal(new[] { false, true }, editable);
                Assert.Equal(55, manager.Project.Settings.TrayScanPower);
                Assert.Equal(3, manager.Project.Settings.TrayScanRepetitions);
                Assert.NotSame(before, Preview(form));

                // Cancel throws away the change.
                Dialog<frmTrayProject>(form, "tsbTraysEditProject", dlg => { Set(dlg, "plvSettings", "TrayScanPower", 70); Press(dlg, "Cancel"); });
                Assert.Equal(55, manager.Project.Settings.TrayScanPower);
            });
        }

        [Fact]
        public void TemplateEditorChangeIsSavedAndUsedByNextPreview()
        {
            Manager manager = TestEnv.NewManager();
            WithMainWindow(manager, form =>
            {
                NewProject(form, 40);
                Assert.False(HasRed(Preview(form)));
                Dialog<frmTemplateEditor>(form, "tsbTrayTemplateEditor", dlg =>
                {
                    TreeView tree = Ctl<TreeView>(dlg, "tvwTemplates");
                    tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Tray Name Top");
                    Set(dlg, "plvProperties", "FontColor", (XmlColor)Color.Red);
                    Press(dlg, "OK");
                });
                // Read back from the file to show the change was saved.
                Field saved = TemplateList.Load(Manager.TEMPLATE_FILE, manager)[0].TrayFields.Single(f => f.Name == "Tray Name Top");
                Assert.Equal(Color.Red.ToArgb(), ((Color)saved.FontColor).ToArgb());

                // Another tray is selected so a new preview is drawn.
                TrayList(form).SelectedObject = manager.Project.Trays[1];
                Assert.True(HasRed(Preview(form)));
            });
        }

        [Fact]
        public void PreviewShowsTrayCodeAsDataMatrixAndRecreateRebuildsList()
        {
            Manager manager = TestEnv.NewManager();
            WithMainWindow(manager, form =>
            {
                NewProject(form, 30);
                Tray second = manager.Project.Trays[1];
                Scanned(manager, second);

                TrayList(form).SelectedObject = second;
                Assert.Same(second, manager.Project.CurrentTray);
                string code = DecodeDataMatrix(Preview(form), manager.DefaultTrayTemplate, manager.DefaultTrayTemplate.DPI);
                Assert.Equal(second.TrayCode, code);
                // The code read back is what the Check scan compares.
                Assert.True(second.IsTrayIdentical(code));
                // The tray index in the code is 1-based: the second tray gives 2.
                Assert.Equal(2, Tray.GetTrayIndexFromTrayCode(code));

                // More participants give more trays; a scanned tray keeps its state.
                for (int bib = 130; bib < 150; bib++)
                    manager.Participants.Add(new Participant(manager, "", bib));
                Click(form, "tsbTrayInit");
                Assert.Equal(new[] { "#0001", "#0002", "#0003" }, TrayNames(form));
                Assert.Equal(Tray.ScanStates.Successful, manager.Project.Trays[1].ScanState);
                // Bibs 140-159 go on tray 3, so bib 149 sits at place index 9; 50 participants
                // still need only three trays.
                Assert.Equal("149", manager.Project.Trays[2].TagPlaces[9].BibNumber);
            });
        }

        [Fact]
        public void PreviewDrawsTheLogoWithItsOwnAspectRatio()
        {
            // A 2:1 logo in the default template's 17 x 17 mm tray logo field is drawn 17 x 8.5 mm, centred.
            string logo = Path.Combine(TestEnv.Root, "logo.png");
            using (Bitmap b = new Bitmap(200, 100))
            {
                using (Graphics g = Graphics.FromImage(b))
                    g.Clear(Color.Red);
                b.Save(logo, System.Drawing.Imaging.ImageFormat.Png);
            }
            Manager manager = TestEnv.NewManager();
            try
            {
                manager.Project.Settings.LogoImagePath = logo;
                manager.Participants.Add(new Participant(manager, "", 1));
                manager.Project.UpdateTrays();
                Template template = manager.DefaultTrayTemplate;
                Field f = template.TrayFields.Single(x => x.Name == "Tray Logo");
                float px = template.DPI / 25.4f;
                using (Bitmap img = manager.Project.Trays[0].GetImage())
                {
                    // The drawn logo is 8.5 mm high, so red shows 3 mm above and below the field
                    // centre but not 6 mm away.
                    Func<float, bool> redAt = dy => img.GetPixel((int)((template.TraySize.Width / 2 + f.X) * px),
                        (int)((template.TraySize.Height / 2 + f.Y + dy) * px)).ToArgb() == Color.Red.ToArgb();
                    Assert.Equal(new[] { false, true, true, false }, new[] { -6f, -3f, 3f, 6f }.Select(redAt));
                }
            }
            finally
            {
                manager.StopAll();
            }
        }

        [Fact]
        public void ModeSwitchesAreKeptAndRestoredAtStart()
        {
            WithMainWindow(TestEnv.NewManager(), form =>
            {
                Click(form, "tsbTraysModePrint");
                Click(form, "tsbTraysModeCheck");
                TestEnv.Call(form, "SaveSettings", false);
            });
            // A new Manager reads the settings saved by the first window.
            WithMainWindow(new Manager(), form => Assert.Equal(new[] { true, false, false },
                new[] { "Scan", "Print", "Check" }.Select(m => Ctl<ToolStripButton>(form, "tsbTraysMode" + m).Checked)));
        }

        [Fact]
        public void ResetCurrentTrayClearsStatesAndIds()
        {
            Manager manager = TestEnv.NewManager();
            WithMainWindow(manager, form =>
            {
                NewProject(form, 20);
                Tray tray = manager.Project.CurrentTray;
                Scanned(manager, tray);
                // Set so the reset can be shown to clear it.
                tray.IsPrinted = true;
                Assert.All(manager.Participants, p => Assert.StartsWith("TT", p.TransponderId));

                Click(form, "tsbTrayResetCurrent");
                Assert.Equal(Tray.ScanStates.None, tray.ScanState);
                Assert.False(tray.IsPrinted);
                Assert.Equal("", tray.TrayCode);
                Assert.All(tray.TagPlaces, p => Assert.Null(p.Tag));
                Assert.All(manager.Participants, p => Assert.True(string.IsNullOrEmpty(p.TransponderId)));
            });
        }

        [Fact]
        public void PrintSendsTrayToQueueAndMissingPrinterShowsError()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(QUEUE_FILE));
            RunOk("lpadmin", $"-p {QUEUE} -E -v file://{QUEUE_FILE} -m drv:///sample.drv/generic.ppd");
            // Reading the list also renews Mono's cached one, which may predate the queue.
            Assert.Contains(QUEUE, PrinterSettings.InstalledPrinters.Cast<string>());
            Manager manager = TestEnv.NewManager();
            WithMainWindow(manager, form =>
            {
                NewProject(form, 20);
                Tray tray = manager.Project.CurrentTray;
                Scanned(manager, tray);
                manager.Settings.General.PrinterName = QUEUE;
                // Deleted so the wait below sees only this print.
                File.Delete(QUEUE_FILE);

                // A successful print shows no message.
                Assert.Empty(TestEnv.Answering(DialogResult.OK, () => Click(form, "tsbTrayPrint")));
                Assert.True(tray.IsPrinted);
                string ps = "";
                // Up to 300 tries 100 ms apart: 30 seconds.
                for (int i = 0; i < 300 && !ps.Contains("%%EOF"); i++, Thread.Sleep(100))
                    ps = File.Exists(QUEUE_FILE) ? File.ReadAllText(QUEUE_FILE) : "";
                Assert.StartsWith("%!PS", ps);
                Assert.Contains("%%Pages: 1", ps);
                string png = Path.Combine(TestEnv.Root, "printed.png");
                // The PostScript is rendered at 300 dpi, the resolution it is decoded at below.
                RunOk("gs", $"-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=pnggray -r300 -sOutputFile={png} {QUEUE_FILE}");
                using (Bitmap page = new Bitmap(png))
                    Assert.Equal(tray.TrayCode, DecodeDataMatrix(page, manager.DefaultTrayTemplate, 300));

                manager.Settings.General.PrinterName = "NoSuchPrinter";
                tray.IsPrinted = false;
                // With no such printer the tray stays unprinted.
                Assert.StartsWith("Error while printing!", Assert.Single(TestEnv.Answering(DialogResult.OK, () => Click(form, "tsbTrayPrint"))));
                Assert.False(tray.IsPrinted);
            });
        }

        static void RunOk(string file, string args)
        {
            // Runs the program directly; the command line goes into the failure message.
            Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, $"{file} {args}");
        }
    }
}
