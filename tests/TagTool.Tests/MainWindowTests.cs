using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;

namespace TagTool.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Closes in finally so a failing assert still shuts down the manager and the form.
        /// </summary>
        static void WithMainWindow(Action<Manager, frmMain> action)
        {
            Manager manager = TestEnv.NewManager();
            frmMain form = new frmMain(manager);
            try
            {
                action(manager, form);
            }
            finally
            {
                TestEnv.Close(manager, form);
            }
        }

        [Fact]
        public void StartShowsSevenTabsEachWithItsPageAndIcon()
        {
            WithMainWindow((manager, form) =>
            {
                TabControl tabs = TestEnv.Field<TabControl>(form, "tctTabs");
                Assert.Equal(new[] { "Detections", "Tags", "Participants", "Trays", "Output", "Devices", "Settings" },
                    tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                // The page at an enum's numeric value must carry that tab's icon, so View.Tabs
                // must follow the tab order.
                foreach (View.Tabs id in Enum.GetValues(typeof(View.Tabs)))
                    Assert.Equal(new View().TabList.First(t => t.Id == id).Icon, tabs.TabPages[(int)id].ImageKey);
                Assert.True(TestEnv.Field<FastObjectListView>(form, "olvDetections").Columns.Count > 0);
            });
        }

        [Fact]
        public void SettingChangedInGridIsSavedWhenLeavingTheTab()
        {
            WithMainWindow((manager, form) =>
            {
                TabControl tabs = TestEnv.Field<TabControl>(form, "tctTabs");
                PropertyListView grid = TestEnv.Field<PropertyListView>(form, "plvSettings");
                tabs.SelectedTab = TestEnv.Field<TabPage>(form, "tpgSettings");
                Assert.Contains(grid.Properties, p => p.Name == "DetectionTimeFormat" && p.Category != null);

                // ApplyChanges writes the value into the settings object. The file only changes on
                // leaving the tab.
                grid.Properties.Find("DetectionTimeFormat", false).Value = "HH:mm";
                grid.ApplyChanges();
                Assert.Equal("HH:mm", manager.Settings.General.DetectionTimeFormat);

                tabs.SelectedIndex = 0;
                Assert.Contains("<DetectionTimeFormat>HH:mm</DetectionTimeFormat>", File.ReadAllText(Manager.SETTINGS_FILE));
            });
        }

        [Fact]
        public void ExitAsksThenWritesEveryDataFileWhichTheNextStartLoads()
        {
            WithMainWindow((manager, form) =>
            {
                form.Show();
                ToolStripMenuItem exit = TestEnv.Field<ToolStripMenuItem>(form, "tmiFileExit");
                manager.Participants.Add(new Participant(manager, "ABC123", 42));

                // No cancels the exit, and nothing is written yet.
                Assert.Single(TestEnv.Answering(DialogResult.No, () => exit.PerformClick()));
                Assert.False(File.Exists(Manager.PARTICIPANT_FILE));

                // Yes writes all eight data files.
                Assert.Single(TestEnv.Answering(DialogResult.Yes, () => exit.PerformClick()));
                foreach (string file in new[] { "Settings", "Outputs", "Devices", "Trays", "TrayTemplates", "Participants", "Tags", "Detections" })
                    Assert.True(File.Exists(Path.Combine(Manager.DATA_PATH, file + ".xml")), file);
            });
            // Loaded from disk after the window has closed, as the next start would load it.
            Assert.Equal("ABC123", ParticipantList.Load(Manager.PARTICIPANT_FILE, null).Single(p => p.Bib == 42).TransponderId);
        }

        [Fact]
        public void RetrieveShowsTheValuesTheHostReloaded()
        {
            SettingsGeneral general = new SettingsGeneral { DetectionTimeFormat = "HH:mm:ss" };
            using (PropertyListView grid = new PropertyListView { SelectedObject = general })
            {
                // Retrieve raises ChangesRetrieving before it rereads the values, so the grid
                // shows what the handler set.
                grid.ChangesRetrieving += (s, e) => general.DetectionTimeFormat = "HH:mm";
                TestEnv.Field<ToolStripButton>(grid, "tsbRetrieve").PerformClick();
                Assert.Equal("HH:mm", grid.Properties.Find("DetectionTimeFormat", false).Value);
            }
        }

        [Fact]
        public void WindowsShutdownClosesWithoutAskingAndSaves()
        {
            WithMainWindow((manager, form) =>
            {
                form.Show();
                // Answering No would cancel the close if a box appeared; Empty proves a shutdown
                // asks nothing.
                FormClosingEventArgs closing = new FormClosingEventArgs(CloseReason.WindowsShutDown, false);
                Assert.Empty(TestEnv.Answering(DialogResult.No, () => TestEnv.Call(form, "frmMain_FormClosing", form, closing)));
                Assert.False(closing.Cancel);
                Assert.True(File.Exists(Manager.DETECTION_FILE));
            });
        }

        [Fact]
        public void ExceptionOnUiThreadShowsErrorBoxAndIsLogged()
        {
            WithMainWindow((manager, form) =>
            {
                // Nothing is logged below the set level, so the test sets one that writes errors.
                Dbg.LogLevel = Dbg.Level.Error; // the Log Level setting; it is off by default
                var texts = TestEnv.Answering(DialogResult.OK, () => Application.OnThreadException(new InvalidOperationException("boom 4711")));
                Assert.Contains("boom 4711", Assert.Single(texts));
                Assert.Contains("boom 4711", File.ReadAllText(Dbg.LogFile));
            });
        }

        [Fact]
        public void ResetListLayoutsRestoresDesignerColumnsAndUndoesASort()
        {
            WithMainWindow((manager, form) =>
            {
                FastObjectListView list = TestEnv.Field<FastObjectListView>(form, "olvDetections");
                int width = list.Columns[0].Width;
                list.Columns[0].Width = width + 77;
                // Clicking column 1 sorts the list by it.
                TestEnv.Call(list, "OnColumnClick", new ColumnClickEventArgs(1));
                Assert.NotNull(list.PrimarySortColumn);
                TestEnv.Field<ToolStripMenuItem>(form, "tmiHelpResetListLayouts").PerformClick();
                Assert.Equal(width, list.Columns[0].Width);
                Assert.Null(list.PrimarySortColumn);
            });
        }
    }
}
