using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace TagTool.Tests
{
    /// <summary>The list tabs, outputs and tray icon through frmMain's buttons; tags come from the HTWR01 stand-in.</summary>
    public class ListTabTests : IDisposable
    {
        /// <summary>
        /// Epcs is the file whose lines are the tags in range; Plug points the reader at it through
        /// TAGTOOL_HTWR01_EPCS.
        /// </summary>
        static readonly string Dir = TestEnv.Root, Epcs = Dir + "/epcs.txt";

        /// <summary>
        /// xUnit creates a new instance of this class for each fact, so every test starts with its
        /// own Manager.
        /// </summary>
        Manager m_Manager = TestEnv.NewManager();
        frmMain m_Form;

        /// <summary>
        /// RunMinimized must be set before frmMain is constructed; the tray test expects the window
        /// hidden right after Open(true).
        /// </summary>
        void Open(bool runMinimized = false)
        {
            m_Manager.Settings.General.RunMinimized = runMinimized;
            m_Form = new frmMain(m_Manager);
        }

        /// <summary>
        /// Environment variables are process-wide, so they are cleared here or the next test would
        /// inherit this test's reader file, port and foreground window.
        /// </summary>
        public void Dispose()
        {
            TestEnv.Close(m_Manager, m_Form);
            foreach (string variable in new[] { "TAGTOOL_FOREGROUND", "TAGTOOL_HTWR01_EPCS", "TAGTOOL_HTWR01_PORT" })
                Environment.SetEnvironmentVariable(variable, null);
        }

        T Get<T>(string name) => TestEnv.Field<T>(m_Form, name);

        void Click(string name) => Get<ToolStripItem>(name).PerformClick();

        ObjectListView Tab(string page, string list)
        {
            Get<TabControl>("tctTabs").SelectedTab = Get<TabPage>(page);
            return Get<ObjectListView>(list);
        }

        /// <summary>
        /// Columns are found by header text, so a hidden or moved column doesn't shift the cell. An
        /// unknown header gives index -1 and throws. Single throws unless the model is shown
        /// exactly once.
        /// </summary>
        static string Cell(ObjectListView list, object model, string column)
        {
            int index = list.Columns.Cast<OLVColumn>().ToList().FindIndex(c => c.Text == column);
            return list.Items.Cast<OLVListItem>().Single(i => i.RowObject == model).SubItems[index].Text;
        }

        /// <summary>
        /// Fails the test if the condition is still false after 15 seconds.
        /// </summary>
        static void Until(Func<bool> condition) => Assert.True(TestEnv.Pump(condition, 15));

        /// <summary>An HTWR01 on COM7, reading the EPCs in its file; waits out the start-up delay and its balloons.</summary>
        void Plug()
        {
            // The file starts empty so no tag is in range while the reader connects. It also must
            // exist before InRange, whose File.Replace needs a destination.
            File.WriteAllText(Epcs, "");
            // Both variables are read when the reader connects, so they are set before Connect.
            Environment.SetEnvironmentVariable("TAGTOOL_HTWR01_EPCS", Epcs);
            Environment.SetEnvironmentVariable("TAGTOOL_HTWR01_PORT", "7");
            DeviceReader reader = new DeviceReaderPassiveHTWR01(m_Manager, new UsbDevice(@"USB\VID_10C4&PID_EA60\7", "HTWR01", "COM7"));
            m_Manager.Devices.Add(reader);
            reader.Connect();
            // Connected alone is not enough: the keyboard status only turns active after the
            // start-up delay.
            Until(() => reader.IsConnected && Get<ToolStripItem>("tslStatusKeyboard").Text == "Keyboard active");
        }

        /// <summary>The tags stay in the reader's range until the main window's read timer has taken them in.</summary>
        void Read(params string[] epcs)
        {
            // Plugs only once per test; a second call would add a second reader on the same port.
            if (m_Manager.ConnectedReaders.Count == 0)
                Plug();
            InRange(epcs);
            Until(() => epcs.All(id => m_Manager.Tags.Find(id) != null && m_Manager.Tags.Find(id).IsFromReader));
            // Emptying the range keeps these tags from being read again, so the next Read sees
            // only its own EPCs.
            InRange();
            // A fixed 300 ms wait after the range is emptied, done through Until like the other
            // waits here.
            DateTime done = DateTime.Now.AddMilliseconds(300);
            Until(() => DateTime.Now > done);
        }

        /// <summary>A whole new EPC file in place of the one the reader may have open (Mono refuses writing to it then).</summary>
        static void InRange(params string[] epcs)
        {
            File.WriteAllLines(Epcs + ".new", epcs);
            // File.Replace throws if Epcs does not exist yet, so InRange only works after Plug has
            // created it. No backup file is kept.
            File.Replace(Epcs + ".new", Epcs, null);
        }

        /// <summary>Runs the action while each dialog that opens, other than a message box, gets the next answer.</summary>
        static void Answering(Action action, params Action<Form>[] answers)
        {
            // Each dialog is answered once, although the timer keeps ticking while it stays open.
            List<Form> seen = new List<Form>();
            // A Windows Forms timer ticks on the UI thread, including inside the modal loop the
            // action enters, which is how it reaches the dialog.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Message boxes are left to TestEnv.Answering. ToList copies the forms first,
                    // since an answer can close one while the loop runs.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !seen.Contains(f) && !f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        seen.Add(f);
                        // One dialog more than there are answers throws here inside the tick.
                        answers[seen.Count - 1](f);
                    }
                };
                timer.Start();
                action();
            }
            // Fewer dialogs than answers fails here.
            Assert.Equal(answers.Length, seen.Count);
        }

        static Action<Form> Input(string text) => f =>
        {
            // Takes the first TextBox. A dialog without an AcceptButton throws on the cast's use.
            f.Controls.OfType<TextBox>().First().Text = text;
            ((Button)f.AcceptButton).PerformClick();
        };

        static Action<Form> Generate(string firstId, int count) => f =>
        {
            // The count is set before Input, because Input presses the accept button and closes
            // the dialog.
            f.Controls.OfType<NumericUpDown>().First().Value = count;
            Input(firstId)(f);
        };

        /// <summary>In Mono's file dialog: picks the filter, types the name, presses Open or Save.</summary>
        static Action<Form> Choose(string path, int filterIndex = 1) => f =>
        {
            // The form is Mono's file dialog window; its owning FileDialog and its controls are
            // private fields.
            FileDialog dialog = TestEnv.Field<FileDialog>(f, "owner");
            Func<string, object> part = name => typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            ((ComboBox)part("fileTypeComboBox")).SelectedIndex = filterIndex - 1;
            ((ComboBox)part("fileNameComboBox")).Text = path;
            ((Button)part("openSaveButton")).PerformClick();
        };

        [Fact]
        public void ExportWritesVisibleColumnsAsTheFilterSaysAndClearsEmptyLists()
        {
            Open();
            m_Manager.Participants.Add(new Participant(m_Manager, "E2000001", 7, "Anna"));
            Read("E2000001");
            string[] files = { Dir + "/tags.csv", Dir + "/detections.txt", Dir + "/participants.txt" };
            // The filter picks the format. The asserts expect ';' for filter 3 on tags, ',' for
            // filter 4 on detections and tabs for filter 2 on participants.
            Answering(() => Click("tsbTagsSave"), Choose(files[0], 3));
            Answering(() => Click("tsbDetectionsSave"), Choose(files[1], 4));
            Answering(() => Click("tsbChipFileExport"), Choose(files[2], 2));
            string[] tags = File.ReadAllLines(files[0]), detections = File.ReadAllLines(files[1]);
            Assert.Equal("Transponder ID;Bib;Battery;Total Detections;Last Seen", tags[0]);
            // The Battery cell stays empty for this tag.
            Assert.StartsWith("E2000001;7;;", tags[1]);
            Assert.StartsWith("Detection Time,Transponder ID,Bib,", detections[0]);
            Assert.Contains(",E2000001,7,", detections[1]);
            Assert.Equal(new[] { "Transponder ID\tBib\tField 1\tField 2\tField 3\tField 4", "E2000001\t7\tAnna\t\t\t" }, File.ReadAllLines(files[2]));

            Click("tsbDetectionsClear");
            Assert.Empty(Get<ObjectListView>("olvDetections").Items);
            Click("tsbTagsClear");
            Assert.Empty(Get<ObjectListView>("olvTags").Items);
            Read("E2000002");
            // Cancel on the single message box keeps everything, including the tag read after the
            // two list clears.
            Assert.Single(TestEnv.Answering(DialogResult.Cancel, () => Click("tmiFileClearAll")));
            Assert.Single(m_Manager.Tags);
            // OK empties detections, tags and participants together.
            TestEnv.Answering(DialogResult.OK, () => Click("tmiFileClearAll"));
            Assert.Equal(0, m_Manager.Detections.Count + m_Manager.Tags.Count + m_Manager.Participants.Count);
        }

        [Fact]
        public void ReferenceTimeRunsStopwatchAndTakesStartTimeForTimingColumn()
        {
            Open();
            Read("E2000001");
            ToolStripItem startStop = Get<ToolStripItem>("tsbTimingControlStartStop");
            Click("tsbDetectionsStartTime");
            Assert.True(Get<ToolStrip>("tstTiming").Visible);
            Click("tsbTimingControlStartStop");
            Assert.True(m_Manager.Timing.IsRunning);
            Assert.Equal("STOP", startStop.Text);
            Click("tsbTimingControlStartStop");
            Assert.Equal("START", startStop.Text);

            Detection detection = m_Manager.Detections[0];
            // The start lies 90 seconds before the detection, so the Timing column must show
            // 00:01:30.000.
            string start = m_Manager.FormatDetectionTime(detection.DetectionTime.AddSeconds(-90)), prompt = null;
            // "soon" is rejected and the dialog comes back. The second answer records the prompt
            // it now shows, then enters the valid start.
            Answering(() => Click("tsbDetectionsStartTimeSet"), Input("soon"), f =>
            {
                prompt = f.Controls.OfType<Label>().First().Text;
                Input(start)(f);
            });
            Assert.StartsWith("The entered start time was invalid.", prompt);
            Assert.Equal("00:01:30.000", Cell(Get<ObjectListView>("olvDetections"), detection, "Timing"));
        }

        [Fact]
        public void CompareWithFileOrSequenceAndClearComparison()
        {
            Open();
            ObjectListView list = Get<ObjectListView>("olvTags");
            // One "id|In List?|In Compare?" string per tag, sorted by id; a ticked cell reads X.
            Func<string[]> compared = () => m_Manager.Tags.OrderBy(t => t.Id).Select(t => t.Id + "|" + Cell(list, t, "In List?") + "|" + Cell(list, t, "In Compare?")).ToArray();
            Read("E2000001", "E2000002");
            string file = Dir + "/compare.csv";
            // The header line is not taken as an EPC. E2000003 is only in the file, so it becomes
            // a row with an empty In List? cell.
            File.WriteAllLines(file, new[] { "Transponder ID", "E2000002", "E2000003" });
            Answering(() => Click("tsbTagsCompareFile"), Choose(file));
            Assert.Equal(new[] { "E2000001|X|", "E2000002|X|X", "E2000003||X" }, compared());

            // Clearing drops the compare-only tag E2000003 as well as the column.
            Click("tsbTagsCompareClear");
            Assert.Equal(new[] { "E2000001", "E2000002" }, m_Manager.Tags.Select(t => t.Id).OrderBy(id => id));
            Assert.DoesNotContain(list.Columns.Cast<OLVColumn>(), c => c.Text == "In Compare?");

            // Cancelling the sequence dialog adds no tags.
            Answering(() => Click("tsbTagsCompareSequence"), f => ((Button)f.CancelButton).PerformClick());
            Assert.Equal(2, m_Manager.Tags.Count);
            // A sequence of 2 from E2000000 gives E2000000 and E2000001. E2000002 stays listed but
            // is not in the comparison.
            Answering(() => Click("tsbTagsCompareSequence"), Generate("E2000000", 2));
            Assert.Equal(new[] { "E2000000||X", "E2000001|X|X", "E2000002|X|" }, compared());
        }

        [Fact]
        public void ParticipantsLoadGenerateEditRemoveAndClear()
        {
            Open();
            ObjectListView list = Tab("tpgChipFile", "olvParticipants");
            string file = Dir + "/participants.csv";
            // The row with bib "x" is skipped, so E2000009 never becomes a participant.
            File.WriteAllText(file, "Bib;Transponder ID;Field 1\r\n1;E2000001;Anna\r\nx;E2000009;no bib\r\n2;E2000002;Ben\r\n");
            Answering(() => Click("tsbParticipantsLoad"), Choose(file));
            // Three ids from P08 are P08, P09 and P10, with bibs 3 to 5 after the loaded bibs 1
            // and 2.
            Answering(() => Click("tsbChipFileAdd"), Generate("P08", 3));
            Assert.Equal(new[] { "1 E2000001 Anna", "2 E2000002 Ben", "3 P08 ", "4 P09 ", "5 P10 " }, m_Manager.Participants.Select(p => p.Bib + " " + p.TransponderId + " " + p.Field1));
            // The first generated participant ends up selected.
            Assert.Same(m_Manager.Participants[2], list.SelectedObject);

            Click("tsbParticipantsEdit");
            Assert.Equal(ObjectListView.CellEditActivateMode.SingleClick, list.CellEditActivation);
            // Row 1 (bib 2) is changed to bib 1. Both rows with bib 1 turn orange and row 2 keeps
            // the list colour.
            list.StartCellEdit((OLVListItem)list.Items[1], list.Columns.Cast<OLVColumn>().ToList().FindIndex(c => c.Text == "Bib"));
            list.Controls.OfType<NumericUpDown>().Single().Value = 1;
            list.FinishCellEdit();
            Assert.Equal(new[] { Color.Orange, Color.Orange, list.BackColor }, new[] { 0, 1, 2 }.Select(i => list.Items[i].BackColor));

            // Participants[1] is the one just edited to bib 1, which leaves bibs 1, 3, 4, 5.
            list.SelectObject(m_Manager.Participants[1]);
            Click("tsbChipFileRemove");
            Assert.Equal(new[] { 1, 3, 4, 5 }, m_Manager.Participants.Select(p => p.Bib));
            Click("tsbParticipantsClearIds");
            Assert.All(m_Manager.Participants, p => Assert.Equal("", Cell(list, p, "Transponder ID")));
            Click("tsbChipFileClear");
            Assert.Empty(list.Items);

            // A header with none of the known columns gives exactly one message box.
            File.WriteAllText(file, "Name\tClub\r\nAnna\tRC\r\n");
            List<string> texts = TestEnv.Answering(DialogResult.OK, () => Answering(() => Click("tsbParticipantsLoad"), Choose(file)));
            Assert.Contains("Please check if your columns match the file.", Assert.Single(texts));
        }

        /// <summary>Edits a value in the output details grid with the editor that opens.</summary>
        void EditInGrid(string property, Action<Control> edit)
        {
            PropertyListView grid = Get<PropertyListView>("plvOutputDetails");
            ObjectListView rows = TestEnv.Field<ObjectListView>(grid, "olvProperties");
            Func<OLVListItem> row = () => rows.Items.Cast<OLVListItem>().SingleOrDefault(i => ((Property)i.RowObject).Name == property);
            // The grid fills after the selection changes, so the row may not exist yet.
            Until(() => row() != null);
            TestEnv.EditCell(grid, property);
            // While a cell is being edited, the editor is the only control on the list.
            edit(rows.Controls.Cast<Control>().Single());
            rows.FinishCellEdit();
        }

        [Fact]
        public void OutputsAddEditEnableRemoveAndFileOutputAppendsLinePerTag()
        {
            Open();
            ObjectListView list = Tab("tpgOutput", "olvOutputs");
            string path = Dir + "/file output.txt";
            // The file starts empty so only the lines the output appends are counted.
            File.WriteAllText(path, "");
            Click("tmiOutputAddFile");
            OutputFile file = (OutputFile)m_Manager.Outputs.Last();
            // The file name's editor carries a single button, which opens the file dialog.
            EditInGrid("OutputFileName", editor => Answering(() => editor.Controls.OfType<Button>().Single().PerformClick(), Choose(path)));
            Assert.Equal(path, file.TypedSettings.OutputFileName);
            Click("tmiOutputAddHttp");
            EditInGrid("OutputUrl", editor => editor.Text = "http://127.0.0.1:8/tags");
            Assert.Equal("http://127.0.0.1:8/tags", ((OutputHttp)m_Manager.Outputs.Last()).TypedSettings.OutputUrl);
            Click("tmiOutputAddKeyboard");
            Output keyboard = m_Manager.Outputs.Last();
            EditInGrid("DataLine", editor => editor.Text = "{{Bib}}{TAB}");
            Assert.Equal("{{Bib}}{TAB}", Cell(list, keyboard, "Data Format"));

            Func<Color> color = () => list.Items.Cast<OLVListItem>().Single(i => i.RowObject == keyboard).ForeColor;
            // A newly added output is disabled and drawn grey.
            Assert.Equal(Color.Gray, color());
            Click("tsbOutputEnable");
            Assert.NotEqual(Color.Gray, color());
            Click("tsbOutputDisable");
            Assert.Equal(Color.Gray, color());

            // No keeps the output.
            Assert.Single(TestEnv.Answering(DialogResult.No, () => Click("tsbOutputRemove")));
            Assert.Contains(keyboard, m_Manager.Outputs);
            TestEnv.Answering(DialogResult.Yes, () => Click("tsbOutputRemove"));
            Assert.Equal(4, list.Items.Count);

            // Only the file output is enabled, then it receives both tags.
            list.SelectObject(file);
            Click("tsbOutputEnable");
            Read("E2000001", "E2000002");
            Until(() => file.SessionDatasetCounter == 2);
            // Each line is a date, a 12-character time and the EPC. The EPCs are sorted because
            // the read order is not fixed.
            Assert.Equal(new[] { "E2000001", "E2000002" }, File.ReadAllLines(path).Select(l => Regex.Match(l, @"^\d\d\.\d\d\.\d{4} [\d:.]{12} (\w+)$").Groups[1].Value).OrderBy(l => l));
        }

        T AddOutput<T>(string menu, Action<T> settings) where T : Output
        {
            // Opens the form itself, so a test using AddOutput must not call Open as well.
            Open();
            Tab("tpgOutput", "olvOutputs");
            Click(menu);
            T output = (T)m_Manager.Outputs.Last();
            settings(output);
            Click("tsbOutputEnable");
            // Only E2000002 gets a participant (bib 12); other tags give an empty bib.
            m_Manager.Participants.Add(new Participant(m_Manager, "E2000002", 12));
            return output;
        }

        [Fact]
        public void HttpOutputSendsGetPerTagAndShowsUnexpectedResponse()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped again only to hand that
            // port to HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/", reply = "OK";
            probe.Stop();
            List<string> requests = new List<string>();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    // GetContext blocks until a request arrives. After server.Close it throws, and
                    // the empty catch ends the worker.
                    for (HttpListenerContext c; (c = server.GetContext()) != null; c.Response.Close())
                    {
                        // The pool thread adds requests while the test thread counts them.
                        lock (requests) requests.Add(c.Request.HttpMethod + " " + c.Request.RawUrl);
                        // ASCII gives one byte per character, so reply.Length is the byte count.
                        c.Response.OutputStream.Write(System.Text.Encoding.ASCII.GetBytes(reply), 0, reply.Length);
                    }
                }
                catch (Exception) { }
            });

            OutputHttp output = AddOutput<OutputHttp>("tmiOutputAddHttp", o =>
            {
                o.TypedSettings.OutputUrl = url + "tags";
                o.TypedSettings.GetParameters = "id={{TransponderID}}&bib={{Participant.Bib}}";
                o.TypedSettings.ExpectedResponse = "OK";
            });
            Read("E2000001", "E2000002");
            Until(() => output.SessionDatasetCounter == 2 && requests.Count == 2);
            // Sorted because the two requests may arrive in either order. E2000001 has no
            // participant, so its bib is empty.
            Assert.Equal(new[] { "GET /tags?id=E2000001&bib=", "GET /tags?id=E2000002&bib=12" }, requests.OrderBy(r => r));
            Assert.Null(output.LastError);
            // The worker reads reply on each request, so only requests after this point get FAIL.
            reply = "FAIL";
            Read("E2000003");
            Until(() => Cell(Get<ObjectListView>("olvOutputs"), output, "Status") == "Unexpected response: FAIL");
            server.Close();
        }

        // A window manager's part (Xvfb runs none): Mono reads these X properties.
        const string X11 = "libX11.so.6";
        [DllImport(X11)] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport(X11)] static extern int XCloseDisplay(IntPtr d);
        [DllImport(X11)] static extern IntPtr XInternAtom(IntPtr d, string name, bool onlyIfExists);
        [DllImport(X11)] static extern int XQueryTree(IntPtr d, IntPtr w, out IntPtr root, out IntPtr parent, out IntPtr kids, out int n);
        [DllImport(X11)] static extern int XChangeProperty(IntPtr d, IntPtr w, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int n);
        [DllImport(X11)] static extern int XUnmapWindow(IntPtr d, IntPtr w);

        /// <summary>Names the window in front (on the root), or iconifies the form's top-level window.</summary>
        static void SetProperty(Form window, bool onRoot, string name, string atom)
        {
            // value holds the form's window handle when atom is null, otherwise the interned atom.
            IntPtr d = XOpenDisplay(IntPtr.Zero), root, top, value = atom == null ? window.Handle : XInternAtom(d, atom, false);
            // The window's parent is the top-level window that the iconify case marks and unmaps.
            XQueryTree(d, window.Handle, out root, out top, out IntPtr kids, out int n);
            // The property type follows what value holds. Format 32, mode 0 replaces the property,
            // one item.
            XChangeProperty(d, onRoot ? root : top, XInternAtom(d, name, false), (IntPtr)(atom == null ? 33 : 4), 32, 0, ref value, 1);
            if (!onRoot)
                XUnmapWindow(d, top);
            XCloseDisplay(d);
        }

        [Fact]
        public void KeyboardOutputTypesKeysUnlessProgramHasFocusOrKeyboardEmulationIsPaused()
        {
            OutputKeyboard output = AddOutput<OutputKeyboard>("tmiOutputAddKeyboard", o => o.TypedSettings.DataLine = "{{Participant.Bib}} {{TransponderID}}{ENTER}");
            Plug();
            using (Form notepad = new Form { Text = "Notepad" })
            {
                TextBox text = new TextBox { Multiline = true, Dock = DockStyle.Fill };
                notepad.Controls.Add(text);
                notepad.Show();
                // Makes the notepad window the active one as announced on the root window.
                SetProperty(notepad, true, "_NET_ACTIVE_WINDOW", null);
                Until(() => text.Focus());

                // The foreground names this process as TagTool, so the output must not type into
                // its own program.
                Environment.SetEnvironmentVariable("TAGTOOL_FOREGROUND", Process.GetCurrentProcess().Id + ":TagTool");
                Read("E2000001");
                // After the queue empties, a short pause lets any stray key arrive before the
                // empty text is checked.
                Until(() => output.QueuedItemCount == 0);
                Thread.Sleep(200);
                Application.DoEvents();
                Assert.Equal(0, output.SessionDatasetCounter);
                Assert.Equal("", text.Text);

                // Now the foreground is another program, so keys are typed.
                Environment.SetEnvironmentVariable("TAGTOOL_FOREGROUND", "1:Notepad");
                Read("E2000002");
                Until(() => text.Text.Length > 0);
                // E2000002 has bib 12. {ENTER} ends the line, which leaves an empty last line.
                Assert.Equal(new[] { "12 E2000002", "" }, text.Lines);
                Assert.Equal("Notepad", output.LastDestination);

                Click("tmiTrayPauseKeyboard");
                // Read while paused, so E2000003 is never typed.
                Read("E2000003");
                Click("tmiTrayPauseKeyboard");
                // Mono's balloon takes the keyboard focus from the other window; a user clicks back into it.
                Until(() => text.Focus());
                Read("E2000004");
                Until(() => text.Lines.Length > 2);
                // E2000004 has no participant, so its line starts with the empty bib and a space.
                Assert.Equal(new[] { "12 E2000002", " E2000004", "" }, text.Lines);
                Assert.Equal(2, output.SessionDatasetCounter);
            }
        }

        [Fact]
        public void TrayOpensWindowPausesKeyboardAndMinimizeHidesToTray()
        {
            // Starting with RunMinimized leaves the window hidden until the tray's options item
            // opens it.
            Open(true);
            NotifyIcon tray = Get<NotifyIcon>("ntiNotify");
            ToolStripItem status = Get<ToolStripItem>("tslStatusKeyboard");
            Assert.False(m_Form.Visible);
            Click("tmiTrayOptions");
            Assert.True(m_Form.Visible);

            Plug();
            Click("tmiTrayPauseKeyboard");
            Assert.Equal("Keyboard inactive", status.Text);
            Assert.Equal("Keyboard emulation paused.", tray.BalloonTipText);
            Click("tmiTrayPauseKeyboard");
            Assert.Equal("Keyboard active", status.Text);
            Assert.Equal("Keyboard emulation resumed.", tray.BalloonTipText);

            // Deleting the settings file lets its reappearance show that minimizing to the tray
            // saved the settings.
            File.Delete(Manager.SETTINGS_FILE);
            m_Form.WindowState = FormWindowState.Minimized;
            // Without a window manager, nothing sets the hidden state, so the test sets it itself.
            SetProperty(m_Form, false, "_NET_WM_STATE", "_NET_WM_STATE_HIDDEN");
            Until(() => !m_Form.Visible);
            Assert.True(File.Exists(Manager.SETTINGS_FILE));
            Assert.Equal("Minimized to system tray.", tray.BalloonTipText);
        }
    }
}
