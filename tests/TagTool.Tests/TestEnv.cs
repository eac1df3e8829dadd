using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TagTool.Tests
{
    /// <summary>
    /// One data folder for the whole test run (Manager's paths are static), the registry key every
    /// Windows has, and answers for the program's message boxes.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "tagtool-tests-" + Guid.NewGuid().ToString("N"));

        static TestEnv()
        {
            Directory.CreateDirectory(Root);
            // Device and output workers, and the tests' own local servers, hold pool threads for long;
            // Mono adds threads slowly, which starved later tests in a full run.
            System.Threading.ThreadPool.SetMinThreads(64, 64);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            Directory.CreateDirectory(Path.Combine(home, ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"));
        }

        public static string DataPath => Manager.DATA_PATH;

        /// <summary>A Manager on an empty data folder, with no online version check.</summary>
        public static Manager NewManager()
        {
            if (Directory.Exists(Manager.DATA_PATH))
                Directory.Delete(Manager.DATA_PATH, true);
            Settings settings = new Settings();
            settings.General.OnlineVersionCheck = false;
            Directory.CreateDirectory(Manager.DATA_PATH);
            settings.Save(Manager.SETTINGS_FILE);
            Manager manager = new Manager();
            typeof(Manager).Assembly.GetType("TagTool.Program").GetProperty("Manager").SetValue(null, manager);
            return manager;
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        /// <summary>Opens the grid's editor on the property's value cell; returns the list holding it (its FinishCellEdit ends the edit).</summary>
        public static BrightIdeasSoftware.ObjectListView EditCell(PropertyListView grid, string property)
        {
            BrightIdeasSoftware.ObjectListView rows = Field<BrightIdeasSoftware.ObjectListView>(grid, "olvProperties");
            rows.StartCellEdit(rows.Items.Cast<BrightIdeasSoftware.OLVListItem>().Single(i => ((Property)i.RowObject).Name == property),
                rows.Columns.IndexOf(Field<BrightIdeasSoftware.OLVColumn>(grid, "olcPropertiesValue")));
            return rows;
        }

        /// <summary>Pumps the window's messages (its timers drive the Manager) until the condition holds.</summary>
        public static bool Pump(Func<bool> condition, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Ends a test's main window: stops the devices, unhooks its error handler (frmMain lives as long as the
        /// program; here the next test's window takes over) and disposes it.
        /// </summary>
        public static void Close(Manager manager, frmMain form)
        {
            manager.StopAll();
            Application.ThreadException -= (System.Threading.ThreadExceptionEventHandler)Delegate.CreateDelegate(
                typeof(System.Threading.ThreadExceptionEventHandler), form, "Application_ThreadException");
            form.Dispose();
        }

        /// <summary>
        /// Runs the action while every message box that opens is answered; returns their texts.
        /// </summary>
        public static List<string> Answering(DialogResult answer, Action action)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.GetType().Name.Contains("MessageBox"))
                        continue;
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    texts.Add(text != null ? (string)text.GetValue(f) : f.Text);
                    f.DialogResult = answer;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }
    }
}
