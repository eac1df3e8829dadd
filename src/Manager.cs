/*
 * Coordinates a desktop tool for transponder readers: the constructor shows a splash screen,
 * creates empty collections, loads settings, devices, participants, tags, detections, tray
 * project, templates and outputs from XML files in the per-user data folder, and then starts the
 * output workers. UpdateDevices runs a background worker that matches enumerated USB devices to
 * known reader objects or creates new ones, then raises DeviceListChanged. Each ProcessDetections
 * call pulls detections from connected readers, merges duplicates, updates tags and bib numbers,
 * queues new tags to outputs and advances tray and barcode scans. Shared lists are locked on the
 * list objects themselves, and StopAll or Dispose stops every worker.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.IO;
using System.Management;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace TagTool
{
    /// <summary>
    /// Owns every shared list, and most lists receive this instance in their constructor or Load
    /// call, so they can reach each other through it.
    /// </summary>
    public class Manager : IDisposable
    {
        public enum StatusType
        {
            Ready,
            Connected,
            Waiting,
            Error
        }

        // custom constants
        public static string PATH_COMPANY_NAME = "Northwind Timing";
        /// <summary>
        /// Static initializers run in textual order, so DATA_PATH and the file paths below depend
        /// on these two fields being declared first; if the order changes, Path.Combine receives
        /// null and the type initializer throws.
        /// </summary>
        public static string PATH_APP_NAME = Application.ProductName; 
        public static string APPLCIATION_PATH = Path.GetDirectoryName(Application.ExecutablePath);
        /// <summary>
        /// Resolves to the roaming application data folder plus a company folder and a product
        /// folder, and every XML file below is placed directly in it.
        /// </summary>
        public static string DATA_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(PATH_COMPANY_NAME, PATH_APP_NAME));
        public static string SETTINGS_FILE = Path.Combine(DATA_PATH, "Settings.xml");
        public static string DETECTION_FILE = Path.Combine(DATA_PATH, "Detections.xml");
        public static string TAG_FILE = Path.Combine(DATA_PATH, "Tags.xml");
        public static string TAG_COMPAREFILE = Path.Combine(DATA_PATH, "CompareTags.xml");
        public static string PARTICIPANT_FILE = Path.Combine(DATA_PATH, "Participants.xml");
        public static string TRAY_FILE = Path.Combine(DATA_PATH, "Trays.xml");
        public static string TEMPLATE_FILE = Path.Combine(DATA_PATH, "TrayTemplates.xml");
        public static string OUTPUTS_FILE = Path.Combine(DATA_PATH, "Outputs.xml");
        public static string DEVICES_FILE = Path.Combine(DATA_PATH, "Devices.xml");
        /// <summary>
        /// Uses the file dialog filter format of description and pattern pairs separated by '|';
        /// the first of the four entries offers all three extensions at once.
        /// </summary>
        public const string TAGFILE_FILTER = "All Files (*.csv, *.txt, *.tsv)|*.csv;*.txt;*.tsv|"
            + "Tab Separated Values (*.tsv, *.txt)|*.tsv;*.txt|"
            + "Semicolon Separated Values (*.csv, *.txt)|*.csv;*.txt|"
            + "Comma Separated Values (*.csv, *.txt)|*.csv;*.txt";
        public const string FIRMWAREFILE_FILTER = "Fimware Files (*.rrfw; *.bin)|*.rrfw;*.bin";
        public static string DRIVERS_PATH = Path.Combine(APPLCIATION_PATH, "Drivers");
        public static string DEFAULT_FIRMWARE_PATH = Path.Combine(Manager.DATA_PATH, "Firmware");
        /// <summary>
        /// Holds the same folder as DEFAULT_FIRMWARE_PATH, so the VersionManager is given one
        /// folder for both of its path arguments.
        /// </summary>
        public static string DELIVERED_FIRMWARE_PATH = Manager.DEFAULT_FIRMWARE_PATH; 
        public static string DEFAULT_FILE_PATH = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        public static string CHIPFILE_PATH = Path.Combine(Manager.DATA_PATH, "ChipFile.txt");
        /// <summary>
        /// Mixes brace notation for special keys with literal single characters, offered as keys
        /// sent before or after a value.
        /// </summary>
        public static string[] PREPOSTFIX_KEYS = new string[] { "", "{ENTER}", "{TAB}", " ", ";", "," };

        // general members
        protected Settings m_Settings;
        /// <summary>
        /// Holds the USB devices already handled by the device check; each run compares a new
        /// enumeration against it to find added and removed devices, and it is passed to
        /// UsbDevice.Enumerate.
        /// </summary>
        protected List<UsbDevice> m_UsbDevices;
        protected DeviceList m_Devices;
        /// <summary>
        /// This is a plain public delegate field, not an event, so assigning to it replaces all
        /// handlers; ProcessDetections invokes it with null arguments when the tray scanner reports
        /// Finished or Error.
        /// </summary>
        public EventHandler TrayScanFinished;

        // tag/ detection members
        protected DetectionList m_Detections;
        protected TagList m_Tags;
        protected TagList m_TagSendQueue;

        // tray scan members
        protected TrayProject m_Project;
        protected ParticipantList m_Participants;
        protected Timing m_Timing;
        protected OutputList m_Outputs;
        protected TemplateList m_TrayTemplates;

        // util members
        protected VersionManager m_VersionManager;
        protected BufferedUrlCheck m_UrlChecker;

        // wireless
        protected DateTime m_LastWirelessScanTime;

        // stopwatch members
        protected bool m_InternalMode;
        protected int m_DetectionsUniqueCount;

        // global options
        protected float m_LowBatteryThreshold;

        // working threads
        protected BackgroundWorker m_DeviceCheckWorker;
        /// <summary>
        /// Created on demand by ShowSplash and set back to null by HideSplash; SetStatus only
        /// refreshes it while it exists and is visible.
        /// </summary>
        protected frmSplash m_SplashForm;

        // global properties
        public Settings Settings
        {
            get { return m_Settings; }
        }
        /// <summary>
        /// This getter and the similar ones below build a fresh list with FindAll on every read, so
        /// callers can change the result freely, but reading one inside a loop repeats the whole
        /// scan.
        /// </summary>
        public List<Device> ChangedDevices
        {
            get
            {
                return m_Devices.FindAll(delegate(Device e) { return e.HasChanged; });
            }
        }
        public List<DeviceReader> ConnectedReaders
        {
            get
            {
                // ConvertAll with 'as' cannot produce null entries here, because FindAll has
                // already kept only DeviceReader instances.
                return m_Devices.FindAll(delegate(Device e) { return (e is DeviceReader && e.IsConnected); }).ConvertAll(delegate(Device d) { return d as DeviceReader; });;
            }
        }
        public List<DeviceReader> ReaderDevices
        {
            get 
            { 
                return m_Devices.FindAll(delegate(Device e) { return (e is DeviceReader); }).ConvertAll(delegate(Device d) { return d as DeviceReader; });; 
            }
        }
        public List<DeviceWireless> WirelessDevices
        {
            get
            {
                return m_Devices.FindAll(delegate(Device e) { return (e is DeviceWireless); }).ConvertAll(delegate(Device d) { return d as DeviceWireless; });
            }
        }
        public DeviceList Devices
        {
            get { return m_Devices; }
        }
        /// <summary>
        /// Unlike ConnectedReaders, this also lists active readers that are not connected, as long
        /// as they report a wireless interface.
        /// </summary>
        public List<DeviceReaderActive> AvailableWirelessReaders
        {
            get 
            { 
                return Devices.FindAll(delegate(Device e) 
                                        { return (e is DeviceReaderActive && (e as DeviceReaderActive).SupportsWirelessInterface); })
                                .ConvertAll(delegate(Device x) { return x as DeviceReaderActive; }); 
            }
        }

        public DeviceReaderActive WirelessReader { get; set; }
        public DeviceReaderActive TrayScanner { get; set; }
        public DeviceReaderBarcode BarcodeReader { get; set; }
        public Tray TrayScanTray { get; set; }

        public bool IsTrayScanRunning { get; set; }
        public bool AbortingTrayScan { get; set; }
        public bool IsBarcodeScanRunning { get; set; }
        // Keyboard emulation is off while the main window is starting or paused (frmMain.IsKeyboardActive).
        public bool IsKeyboardActive { get; set; }

        public List<Detection> ActiveDetections
        {
            get
            {
                return m_Detections.FindAll(delegate(Detection e) { return e.IsDetecting; });
            }
        }
        public List<Detection> ChangedDetections
        {
            get
            {
                return m_Detections.FindAll(delegate(Detection e) { return e.HasChanged; });
            }
        }
        public DetectionList Detections
        {
            get { return m_Detections; }
        }
        public List<Tag> ActiveTags
        {
            get
            {
                return m_Tags.FindAll(delegate(Tag e) { return e.IsDetecting; });
            }
        }
        public List<Tag> ChangedTags
        {
            get
            {
                return m_Tags.FindAll(delegate(Tag e) { return e.HasChanged; });
            }
        }
        public TagList Tags
        {
            get { return m_Tags; }
        }

        /// <summary>
        /// Sums the current rate of each connected reader; with no connected readers the result is
        /// 0.
        /// </summary>
        public float TotalDetectionRate
        {
            get
            {
                float ret = 0.0f;
                foreach(DeviceReader r in ConnectedReaders)
                {
                    ret += r.CurrentDetectionRate;
                }
                return ret;
            }
        }
        
        public TrayProject Project
        {
            get { return m_Project; }
            set { m_Project = value; }
        }
        public ParticipantList Participants
        {
            get { return m_Participants; }
            set { m_Participants = value; }
        }
        public List<Participant> ChangedParticipants
        {
            get
            {
                return m_Participants.FindAll(delegate(Participant e) { return e.HasChanged; });
            }
        }

        public Participant SelectedBibNum { get; set; }
        public bool AssignBibNumberAtDetection { get; set; }
        public Timing Timing
        {
            get { return m_Timing; }
        }
        public OutputList Outputs
        {
            get { return m_Outputs; }
        }
        public TemplateList TrayTemplates
        {
            get { return m_TrayTemplates; }
        }
        /// <summary>
        /// Treats the first template in the list as the default and returns null when the list is
        /// missing or empty.
        /// </summary>
        public Template DefaultTrayTemplate
        {
            get 
            {
                if (m_TrayTemplates != null && m_TrayTemplates.Count > 0)
                    return m_TrayTemplates[0];
                else
                    return null;
            }
        }
        public VersionManager VersionManager
        {
            get { return m_VersionManager; }
        }
        public BufferedUrlCheck UrlChecker
        {
            get { return m_UrlChecker; }
        }
        /// <summary>
        /// Is true as soon as one connected reader is an active reader whose own wireless scan flag
        /// is set; other reader kinds count as not scanning.
        /// </summary>
        public bool IsWirelessScanRunning
        {
            get { return (ConnectedReaders.Find(delegate(DeviceReader d) { return (d is DeviceReaderActive) ? (d as DeviceReaderActive).IsWirelessScanRunning : false; }) != null); }
        }

        public bool InternalMode
        {
            get { return m_InternalMode; }
        }

        public string Status { get; set; }
        
        public string VersionInfo
        {
            get { return m_VersionInfo; }
        }
        /// <summary>
        /// Backing value for VersionInfo, filled once by setVersionInfo at the start of the
        /// constructor.
        /// </summary>
        protected string m_VersionInfo { get; set; }

        // events
        public event EventHandler<EventArgs> DeviceListChanged;

        // initialization
        protected int m_CurrentBibNumber = 1;

        /// <summary>
        /// Every collection gets an empty instance before LoadSettings runs. LoadSettings catches
        /// its own errors and replaces the fields one at a time, so if loading fails partway, the
        /// fields not yet reached still hold these empty objects.
        /// </summary>
        public Manager()
        {
            setVersionInfo();

            ShowSplash();
            SetStatus("Initializing...");

            // create stuff
            m_Settings = new Settings();
            m_UsbDevices = new List<UsbDevice>();
            m_Devices = new DeviceList(this);
            m_Tags = new TagList(this);
            m_Detections = new DetectionList(this);
            m_Participants = new ParticipantList(this);
            m_Outputs = new OutputList(this);
            m_Project = new TrayProject();
            m_Timing = new Timing();
            m_TrayTemplates = new TemplateList();
            m_TagSendQueue = new TagList();

            // check for internal mode cmd
            string[] args = Environment.GetCommandLineArgs();
            // Matches the exact, case-sensitive argument "-i" anywhere in the command line;
            // GetCommandLineArgs also returns the executable path, which does not match.
            m_InternalMode = Array.Exists(args, delegate(string e) { return e == "-i"; });

            // The worker checks CancellationPending only once, right after USB enumeration, so
            // cancelling cannot interrupt the later matching steps.
            m_DeviceCheckWorker = new BackgroundWorker();
            m_DeviceCheckWorker.WorkerSupportsCancellation = true;
            m_DeviceCheckWorker.WorkerReportsProgress = false;
            m_DeviceCheckWorker.DoWork += new DoWorkEventHandler(M_DeviceCheckWorker_DoWork);

            m_LastWirelessScanTime = DateTime.MinValue;

            m_VersionManager = new VersionManager(DEFAULT_FIRMWARE_PATH, DELIVERED_FIRMWARE_PATH);
            m_VersionManager.NewFirmwareDownloaded += M_VersionManager_NewFirmwareDownloaded;
            m_UrlChecker = new BufferedUrlCheck();

            // load settings
            LoadSettings();

            // The offline version check always runs; the online check runs only when the loaded
            // general settings enable it, which is why it comes after LoadSettings.
            SetStatus("Checking program version...");
            m_VersionManager.Init();
            m_VersionManager.CheckLatestOfflineVersion();
            if (Settings.General.OnlineVersionCheck)
                m_VersionManager.CheckLatestOnlineVersion();

            // update outputs
            foreach (Output o in m_Outputs)
            {
                o.StartWorker();
            }

            // finally:
            SetStatus();
        }

        private void M_VersionManager_NewFirmwareDownloaded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calling it with no argument clears Status to null; the splash redraws only while it is
        /// visible, and after HideSplash only the property changes.
        /// </summary>
        public void SetStatus(string newStatus = null)
        {
            Status = newStatus;
            if(m_SplashForm != null)
            {
                if (m_SplashForm.Visible)
                    m_SplashForm.UpdateStatus();
            }
        }

        /// <summary>
        /// Reuses an existing splash form. Update forces an immediate repaint because the
        /// constructor keeps the UI thread busy loading files, so no paint messages would be
        /// handled until loading ends.
        /// </summary>
        public void ShowSplash()
        {
            if(m_SplashForm == null)
                m_SplashForm = new frmSplash(this);
            // show splash
            m_SplashForm.Show();
            m_SplashForm.Update();
        }

        /// <summary>
        /// Setting the field to null makes a later ShowSplash create a fresh form instead of
        /// touching the disposed one.
        /// </summary>
        public void HideSplash()
        {
            if(m_SplashForm != null)
            {
                m_SplashForm.Close();
                m_SplashForm.Dispose();
                m_SplashForm = null;
            }
        }

        /// <summary>
        /// Directory.CreateDirectory creates any missing parent folders and does nothing for
        /// folders that already exist, so this is safe to call before every load and save.
        /// </summary>
        public void CheckDirectories()
        {
            Directory.CreateDirectory(DATA_PATH);
            Directory.CreateDirectory(DEFAULT_FIRMWARE_PATH);
        }

        /// <summary>
        /// Loads the settings first so the debug log level is known before anything is logged, then
        /// loads each other list from its own file. Stored detections are replayed into tags only
        /// after both lists exist, and bib assignments run last. Any exception stops the remaining
        /// loads, shows one message box and leaves the later fields at their previous values.
        /// </summary>
        public void LoadSettings()
        {
            try
            {
                SetStatus("Loading settings...");

                // check directories
                CheckDirectories();

                // load settings
                m_Settings = Settings.Load(SETTINGS_FILE);
                m_Settings.Filename = SETTINGS_FILE;
                Dbg.LogLevel = (Dbg.Level)m_Settings.General.LogLevel;

                Dbg.Log(Dbg.Level.Detail, this, "Loading settings");

				// load other stuff
                m_Devices = DeviceList.Load(DEVICES_FILE, this);
                m_Participants = ParticipantList.Load(PARTICIPANT_FILE, this);
                m_Tags = TagList.Load(TAG_FILE, this);
                m_Detections = DetectionList.Load(DETECTION_FILE, this);

                m_Project = TrayProject.Load(TRAY_FILE, this);
                m_TrayTemplates = TemplateList.Load(TEMPLATE_FILE, this);
                m_Outputs = OutputList.Load(OUTPUTS_FILE, this);

                // determine latest detections
                SetStatus("Loading detections...");
                // Links each stored detection to the tag whose Id equals its TransponderId; tags
                // without an Id are skipped, and detections with no matching tag are left
                // unregistered.
                foreach (Detection d in m_Detections)
                {
                    Tag tag = m_Tags.Find(delegate(Tag e) { return e != null && e.Id != null && e.Id.Equals(d.TransponderId); });
                    if (tag != null)
                    {
                        tag.RegisterDetection(d);
                    }
                }

                // update participants with detected transponders
                UpdateBibAssignments();
            }
            catch (Exception ex)
            {
                // Builds the message from the outer message and then, for each inner exception, a
                // ">>" line with its message and stack trace; the outer exception's stack trace is
                // not shown.
                string msg = ex.Message;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    msg += "\n\n>> " + ex.Message + "\n" + ex.StackTrace;
                }
                MessageBox.Show("Error loading settings!\n\n" + msg);
            }
            finally
            {
                SetStatus();
            }
        }

        /// <summary>
        /// With generalSettingsOnly set, only Settings.xml is written. The selected wireless
        /// reader's serial number is copied into the settings first, so CheckWirelessReader can
        /// pick the same reader again after a restart.
        /// </summary>
        public void SaveSettings(bool generalSettingsOnly = false)
        {
            try
            {
                Dbg.LogLevel = (Dbg.Level)m_Settings.General.LogLevel;
                Dbg.Log(Dbg.Level.Info, this, "Saving settings");

                // check directories
                CheckDirectories();

                if(WirelessReader != null)
                    Settings.WirelessReaderId = WirelessReader.Settings.Serialnumber;

                m_Settings.Save(SETTINGS_FILE);

                if (!generalSettingsOnly)
                {
                    m_Detections.Save(DETECTION_FILE);
                    m_Tags.Save(TAG_FILE);
                    m_Participants.Save(PARTICIPANT_FILE);
                    m_Project.Save(TRAY_FILE);
                    // SaveTrayTemplates catches its own errors, so a failing template file shows
                    // its own message and does not stop devices and outputs from being saved.
                    SaveTrayTemplates();
                    m_Devices.Save(DEVICES_FILE);
                    m_Outputs.Save(OUTPUTS_FILE);
                }
                Dbg.Log(Dbg.Level.Detail, this, "Finished saving settings");
            }
            catch (Exception ex)
            {
                // Each deeper inner exception gets one more '>' as prefix: the outer message has
                // none, the first inner one '>', the next '>>'.
                string msg = "";
                string prefix = "";
                while (ex != null)
                {
                    msg += prefix + ex.Message + "\n";
                    ex = ex.InnerException;
                    prefix += ">";
                }
                MessageBox.Show("Could not save settings!\n\n" + msg);
             }
        }

        public void SaveTrayTemplates()
        {
            try
            {
                m_TrayTemplates.Save(TEMPLATE_FILE);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not save tray templates!\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Connects only readers that are present and not yet connected, iterating over a copied
        /// list so that Connect can change reader state without affecting the loop.
        /// </summary>
        public void ConnectAll()
        {
            List<DeviceReader> devices = new List<DeviceReader>(ReaderDevices.FindAll(delegate(DeviceReader r) { return r.IsPresent && !r.IsConnected; }));
            foreach (DeviceReader reader in devices)
                reader.Connect();
        }

        /// <summary>
        /// Clears all scan flags before disconnecting, so ProcessDetections no longer treats a tray
        /// or barcode scan as running once the readers are gone.
        /// </summary>
        public void DisconnectAll()
        {
            AbortingTrayScan = false;
            IsTrayScanRunning = false;
            IsBarcodeScanRunning = false;

            List<DeviceReader> devicesToDisconnect = new List<DeviceReader>(ConnectedReaders);
            foreach (DeviceReader reader in devicesToDisconnect)
                reader.Disconnect();
        }

        /// <summary>
        /// Order matters: readers are disconnected, the device check is asked to cancel, output
        /// workers are stopped, and then each device worker and finally the device check worker are
        /// awaited. DoEvents keeps pumping messages because BackgroundWorker posts its completion
        /// to the thread that started it, and IsBusy stays true until that message is handled.
        /// </summary>
        public void StopAll()
        {
            DisconnectAll();

            m_DeviceCheckWorker.CancelAsync();

            foreach (Output o in m_Outputs)
                o.StopWorker();

            // Iterates a copy of the device list, so the device check worker can add devices while
            // this loop waits.
            foreach (Device d in m_Devices.ToArray())
                d.WaitForWorkerIsReady();
            while (m_DeviceCheckWorker.IsBusy)
                Application.DoEvents();
        }

        /// <summary>
        /// Only stops workers and readers; it does not close the splash form, so HideSplash remains
        /// a separate step.
        /// </summary>
        public void Dispose()
        {
            StopAll();
        }

        // edit
        public void ClearDetections()
        {
            // Locks the list object itself; any code touching these lists from another thread must
            // lock the same instance.
            lock (m_Detections)
            {
                m_Detections.Clear();
            }
        }

        public void ClearTags()
        {
            lock (m_Tags)
            {
                m_Tags.Clear();
            }
        }

        /// <summary>
        /// Keeps tags that came from a reader and only clears their file flag; tags known only from
        /// a compare file are removed. For example, a tag seen by a reader and also listed in the
        /// file stays, with IsFromFile set to false.
        /// </summary>
        public void ClearCompareTags()
        {
            lock (m_Tags)
            {
                m_Tags.RemoveAll(delegate(Tag e) { return !e.IsFromReader; });
                m_Tags.ForEach(delegate(Tag e) { e.IsFromFile = false; });
            }
        }

        /// <summary>
        /// Matches incoming tags by Id. A known tag only gets its file flag set, while an unknown
        /// tag object is added to m_Tags after being bound to this manager and assigned a bib.
        /// </summary>
        public void AddCompareTags(TagList tags)
        {
            lock (m_Tags)
            {
                foreach(Tag t in tags)
                {
                    Tag foundTag = m_Tags.Find(t.Id);
                    if (foundTag != null)
                        foundTag.IsFromFile = true;
                    else
                    {
                        t.Manager = this;
                        t.IsFromFile = true;
                        t.AssignBibNumber();
                        m_Tags.Add(t);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up participants by the bib of each tag's participant. An existing participant
        /// takes the tag's Id as transponder, otherwise the tag's participant object itself is
        /// added. UpdateBibAssignments then takes the m_Tags lock while m_Participants is still
        /// held.
        /// </summary>
        public void AddParticipants(TagList sourceTags)
        {
            lock (m_Participants)
            {
                foreach(Tag t in sourceTags)
                {
                    Participant p = null;
                    // A tag with no participant adds nothing.
                    if (t.Participant != null)
                    {
                        p = Participants.Find(t.Participant.Bib);
                    }
                    if(p != null)
                    {
                        // set transponder to existing participant
                        if (t.Id != null)
                            p.SetTransponderId(t.Id);
                    }
                    else if (t.Participant != null)
                    {
                        // add participant from tag to participant list
                        t.Participant.Manager = this;
                        m_Participants.Add(t.Participant);
                    }
                }
                UpdateBibAssignments();
            }
        }

        /// <summary>
        /// SelectedBibNum points into the participant list, so it is cleared before the list is
        /// emptied.
        /// </summary>
        public void ClearParticipants()
        {
            lock (m_Participants)
            {
                SelectedBibNum = null;
                m_Participants.Clear();
                UpdateBibAssignments();
            }
        }

        /// <summary>
        /// Removes only devices that are not present; connected or present readers and null entries
        /// stay in the list.
        /// </summary>
        public void ClearDevices()
        {
            lock (m_Devices)
            {
                m_Devices.RemoveAll(delegate(Device e) { return e != null && !e.IsPresent; });
            }
        }

        /// <summary>
        /// DateTime.MinValue stands for "no time" and gives an empty string, and so does a format
        /// string from the settings that ToString rejects.
        /// </summary>
        public string FormatDetectionTime(DateTime d)
        {
            try
            {
                return (d == DateTime.MinValue) ? "" : d.ToString(Settings.General.DetectionTimeFormat);
            }
            catch
            {
                return "";
            }
        }
        public void UpdateBibAssignments()
        {
            lock (m_Tags)
            {
                foreach(Tag tag in m_Tags)
                {
                    tag.AssignBibNumber();
                }
            }
        }

        /// <summary>
        /// Without the dialog, a project with default data and settings is created once the user
        /// confirms the warning. The participant list is then rebuilt with one entry per
        /// transponder and consecutive bibs; for example, StartBibNum 101 and TransponderCount 3
        /// give bibs 101, 102 and 103.
        /// </summary>
        public bool CreateNewTrayProject(bool showDialog = false)
        {
            TrayProjectData data = new TrayProjectData();
            TrayProjectSettings settings = new TrayProjectSettings();

            if (showDialog && !ShowProjectSettingsDialog(data, settings))
                return false;

            DialogResult res = MessageBox.Show("You are about to create a new tray project.\n\n"
                                    + "CAUTION: This will overwrite the current participants list.",
                                    Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            if (res != DialogResult.OK)
                return false;

            Project = new TrayProject(this, data, settings);

            ClearParticipants();
            lock (m_Participants)
            {
                int curBibNum = Project.Data.StartBibNum;
                for (int i = 0; i < Project.Data.TransponderCount; i++)
                {
                    m_Participants.Add(new Participant(this, "", curBibNum++));
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the user closes the dialog with OK; every other result counts as
        /// cancelled.
        /// </summary>
        public bool ShowProjectSettingsDialog(TrayProjectData data, TrayProjectSettings settings, bool readOnly = false)
        {
            frmTrayProject dlg = new frmTrayProject(data, settings, readOnly);
            return dlg.ShowDialog() == DialogResult.OK;
        }

		// tags/ detections
        public TagList ProcessDetections()
        {
            List<DeviceReader> conReaders = ConnectedReaders;

            if (conReaders.Count == 0)
                return null;

            DetectionList newDetections = new DetectionList();

            // detections
            // read current data from devices
            foreach (DeviceReader r in conReaders)
            {
                // retrieve detection data from reader object
                DetectionList dts = r.GetDetections();
                if (dts != null)
                {
                    // check detections for duplicates
                    foreach (Detection d in dts)
                    {
                        // if we have no duplicate detection -> add
                        if (m_Detections.FindDuplicate(d) == null)
                        {
                            Detection similarD = null;
                            // Tray scan detections are never merged with similar ones, so each of
                            // them stays a separate entry.
                            if (!d.IsFromTrayScan)
                            {
                                // find similar detection in collected detections
                                similarD = m_Detections.FindSimilar(d);

                                // if none found -> find similar detection in new detections
                                if (similarD == null)
                                {
                                    // Also looks in the current batch, so two readers reporting
                                    // the same passing in one call produce one detection with a
                                    // second reader registered on it.
                                    similarD = newDetections.FindSimilar(d);
                                }
                            }

                            // add new detection if none found, otherwise register second reader
                            if (similarD == null)
                            {
                                newDetections.Add(d);
                            }
                            else
                            {
                                similarD.RegisterDetection(d);
                            }
                        }
                    }
                }

            }

            // new tags
            newDetections.Sort();
            // New detections are sorted before being appended, so each batch lands in the stored
            // list in sorted order.
            m_Detections.AddRange(newDetections);

            TagList newTags = new TagList();
            List<DeviceReader> doChecks = new List<DeviceReader>();

            foreach (Detection d in newDetections)
            {
                // Marker passings are stored as detections but never create or update a tag.
                if (d.IsMarkerPassing)
                    continue;

                Tag t = m_Tags.Find(d);
                bool isNew = (t == null);

                if (t == null)
                {
                    if (d is DetectionActive)
                        t = new TagActive(this, d.TransponderId);
                    else if (d is DetectionPassive)
                        t = new TagPassive(this, d.TransponderId, d.OrderId);
                    m_Tags.Add(t);
                }

                // Reports a tag as new when it was just created, or when it is not currently
                // detecting and the detection is not from a tray scan. RegisterDetection runs
                // after this test, so IsDetecting still reflects the state before this detection.
                if (isNew || (!t.IsDetecting && !d.IsFromTrayScan))
                {
                    newTags.Add(t);
                    // Collects each reader at most once, so NotifyDetection fires once per reader
                    // however many new tags it produced.
                    if (!doChecks.Contains(d.Reader))
                        doChecks.Add(d.Reader);
                }

                t.RegisterDetection(d);
                
            }

            // do checks with connected readers
            if (newTags.Count > 0)
            {
                foreach (DeviceReader r in doChecks)
                {
                    r.NotifyDetection();
                }

                // assign bib if the option is switched on
                if (AssignBibNumberAtDetection && SelectedBibNum != null)
                {
                    lock (m_Participants)
                    {
                        foreach (Tag t in newTags)
                        {
                            if (SelectedBibNum == null)
                                break;
                            t.AssignBibNumber(SelectedBibNum);
                            int idx = m_Participants.IndexOf(SelectedBibNum) + 1;
                            if (idx > 0 && idx < m_Participants.Count)
                                SelectedBibNum = m_Participants[idx];
                            else
                                SelectedBibNum = null;
                        }
                    }
                }

                // enqueue in send queue
                EnqueueForOutputs(newTags.ToArray());
            }

            // process tray scan
            if (IsTrayScanRunning && TrayScanner != null)
            {
                // A barcode check counts as finished once the barcode reader reports that its scan
                // is no longer running; its last scan data is then taken as the tray code.
                if (IsBarcodeScanRunning && BarcodeReader != null && !BarcodeReader.ScanRunning)
                {
                    IsBarcodeScanRunning = false;

                    // finish barcode scan
                    string trayCode = BarcodeReader.LastScanData;
                    if (Project.DoCheck)
                    {
                        int trayIdx = Tray.GetTrayIndexFromTrayCode(trayCode);
                        // Only a non-empty code with a positive tray index is accepted, and the
                        // tray is found by DisplayIndex. A tray that already has a scan state
                        // keeps it and is only marked for checking.
                        if (!string.IsNullOrEmpty(trayCode) && trayIdx > 0)
                        {
                            TrayScanTray = Project.Trays.Find(delegate (Tray t) { return t.DisplayIndex == trayIdx; });
                            if (TrayScanTray != null)
                            {
                                if (Project.DoScan && TrayScanTray.ScanState == Tray.ScanStates.None)
                                {
                                    TrayScanTray.Reset();
                                    TrayScanTray.ScanState = Tray.ScanStates.Processing;
                                }

                                TrayScanTray.CheckState = Tray.ScanStates.Processing;
                                Project.CurrentTray = TrayScanTray;
                            }
                        }
                        else if (Project.DoScan) // on error select next tray
                        {
                            SelectNextTrayToScan();
                        }
                    }
                    else
                    {
                        // When the project no longer requests a check, the current tray's check
                        // state is set to Error.
                        if (TrayScanTray != null)
                            TrayScanTray.CheckState = Tray.ScanStates.Error;
                    }
                }

                // if scan finished
                if (TrayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Finished
                    || TrayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Error)
                {
                    // The tray evaluates its collected detections before the flags are cleared and
                    // handlers are called, so handlers see the final tray state.
                    if (TrayScanTray != null)
                        TrayScanTray.ProcessDetections();
                    IsTrayScanRunning = false;
                    AbortingTrayScan = false;

                    // tray scan finished event handling
                    if (TrayScanFinished != null)
                        TrayScanFinished(this, null);
                }
            }

            return newTags;
        }

        /// <summary>
        /// Keyboard outputs are skipped while keyboard emulation is inactive, and every other
        /// output receives the same array. The output list is copied first so outputs can be
        /// changed during the loop.
        /// </summary>
        public void EnqueueForOutputs(SettingsBase[] items)
        {
            foreach(Output o in m_Outputs.ToArray())
            {
                if (o is OutputKeyboard && !IsKeyboardActive)
                    continue;
                o.EnqueueItem(items);
            }
        }

        // device handling
        public void UpdateDevices()
        {
            // Calls made while a check is still running are ignored rather than queued, so rapid
            // calls collapse into one run.
            if (!m_DeviceCheckWorker.IsBusy)
                m_DeviceCheckWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Returns the first connected active reader whose box type is TrayScanner, or null when
        /// there is none.
        /// </summary>
        public DeviceReaderActive GetTrayScanner()
        {
            return ConnectedReaders.Find(delegate(DeviceReader e) { return e is DeviceReaderActive && (e as DeviceReaderActive).BoxType == DeviceReaderRr.BoxTypes.TrayScanner && e.IsConnected; }) as DeviceReaderActive;
        }

        public DeviceReaderBarcode GetBarcodeReader()
        {
            return ConnectedReaders.Find(delegate(DeviceReader e) { return e is DeviceReaderBarcode && e.IsConnected; }) as DeviceReaderBarcode;
        }

        /// <summary>
        /// Refuses when a scan is already running, no tray scanner is connected, or the project has
        /// no trays; otherwise it starts the scan.
        /// </summary>
        public bool RequestTrayScan()
        {
            if (IsTrayScanRunning || GetTrayScanner() == null || Project.Trays.Count == 0)
                return false;

            return PerformTrayScan();
        }

        /// <summary>
        /// Only raises AbortingTrayScan; ProcessDetections clears it when the scanner reports
        /// Finished or Error. When no scan is running or the scanner is gone, both flags are reset
        /// at once and false is returned.
        /// </summary>
        public bool AbortTrayScan()
        {
            if (IsTrayScanRunning && GetTrayScanner() != null)
            {
                AbortingTrayScan = true;
                return true;
            }
            else
            {
                IsTrayScanRunning = false;
                AbortingTrayScan = false;
                return false;
            }
        }

        /// <summary>
        /// Throws when no tray scanner is connected and returns false while the scanner is still
        /// Started or Scanning. The tray is chosen first and the barcode check started next, which
        /// throws without a barcode reader after the tray state may already have changed. The
        /// project's scan parameters are then copied to the scanner before the command is queued.
        /// </summary>
        public bool PerformTrayScan()
        {
            TrayScanner = GetTrayScanner();
            if (TrayScanner == null)
                throw new Exception("No TrayScanner connected");

            if (TrayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Started
                    || TrayScanner.TrayScanState == DeviceReaderActive.TrayScanStates.Scanning)
                return false;

            TrayScanTray = null;
            if (Project.DoScan && !Project.DoCheck)
                SelectNextTrayToScan();

            // check barcode
            if (Project.DoCheck)
                StartBarcodeScan();

            // param settings
            TrayScanner.TrayScanSettings.Repetitions = Project.Settings.TrayScanRepetitions;
            TrayScanner.TrayScanSettings.Power = Project.Settings.TrayScanPower;
            TrayScanner.TrayScanSettings.PowerRampUpTime = Project.Settings.TrayScanPowerRampUpTime;
            TrayScanner.TrayScanSettings.ScanInterval = Project.Settings.TrayScanInterval;
            TrayScanner.TrayScanSettings.RowColSwitchDelay = Project.Settings.TrayScanRowColDelay;

            // reset flag to monitor the work process of the TrayScanner
            TrayScanner.TrayScanState = DeviceReaderActive.TrayScanStates.Started;

            // request TrayScan from TrayScanner
            AbortingTrayScan = false;
            IsTrayScanRunning = true;
            TrayScanner.EnqueueCommand(new CmdRrTrayScan(0));
            return true;
        }

        /// <summary>
        /// Requires at least one tray or an already selected tray; otherwise CurrentTray stays null
        /// and reading its state throws. The selection moves on only after a successful scan, so a
        /// tray whose scan failed is scanned again.
        /// </summary>
        public void SelectNextTrayToScan()
        {
            if (Project.CurrentTray == null && Project.Trays.Count != 0)
                Project.CurrentTray = Project.Trays[0];

            // next tray in current tray if the last scan has been successful
            if (Project.CurrentTray.ScanState == Tray.ScanStates.Successful)
                Project.SelectNextTray();

            TrayScanTray = Project.CurrentTray;
            if (TrayScanTray != null)
            {
                TrayScanTray.Reset();
                TrayScanTray.ScanState = Tray.ScanStates.Processing;
            }
        }

        /// <summary>
        /// Throws when no barcode reader is connected and returns false while the reader is already
        /// scanning; otherwise the running flag is set before StartScan is called.
        /// </summary>
        public bool StartBarcodeScan()
        {
            BarcodeReader = GetBarcodeReader();
            if (BarcodeReader == null)
                throw new Exception("No Barcode Reader connected");

            if (BarcodeReader.ScanRunning)
                return false;

            IsBarcodeScanRunning = true;
            BarcodeReader.StartScan();

            return true;
        }

        public void PerformWirelessScan()
        {
            if (WirelessReader == null)
                throw new Exception("No wireless device interface selected");

            // The timestamp is taken before the scan starts, so every device that answers during
            // this scan has a LastSeenTime at or after it.
            m_LastWirelessScanTime = DateTime.Now;
            WirelessReader.StartWirelessScan();
        }

        /// <summary>
        /// Does nothing once a reader is selected. It first looks for the device with the saved
        /// serial number that is a management box; the null-conditional makes other device kinds
        /// fail that test. Otherwise it falls back to the first available wireless-capable reader.
        /// </summary>
        public void CheckWirelessReader()
        {
            if (WirelessReader == null)
            {
                WirelessReader = m_Devices.Find(delegate(Device d) { return d.Settings.Serialnumber == Settings.WirelessReaderId && (d as DeviceReaderActive)?.BoxType == DeviceReaderRr.BoxTypes.ManagementBox; }) as DeviceReaderActive;
                if (WirelessReader == null && AvailableWirelessReaders.Count > 0)
                    WirelessReader = AvailableWirelessReaders[0];
            }
        }

        public DeviceWireless GetWirelessDevice(int address)
        {
            lock (m_Devices)
            {
                return m_Devices.Find(delegate(Device e) { return e is DeviceWireless && (e as DeviceWireless).Address == address; }) as DeviceWireless;
            }
        }

        public void AbortWirelessCommunication()
        {
            if (WirelessReader != null)
                WirelessReader.AbortWirelessCommunication();
        }

        /// <summary>
        /// Merges the wireless devices reported by each connected active reader into the known ones
        /// by address. Known devices are updated and unknown ones are added to m_Devices. Each
        /// reader's report is cleared after merging, so a report is processed only once. Devices
        /// last seen before the scan start are marked absent; for example, one last seen a minute
        /// before the latest scan started becomes absent.
        /// </summary>
        public void UpdateWirelessDevices()
        {
            List<Device> newDevices = new List<Device>();
            // WirelessDevices builds a fresh list, so adding to oldDevList does not change
            // m_Devices; new devices are added there separately under the lock below.
            List<DeviceWireless> oldDevList = WirelessDevices;

            // for all active readers
            foreach (DeviceReader r in ConnectedReaders.ToArray())
            {
                // if reader supports wireless interface and has some devices
                DeviceReaderActive reader = r as DeviceReaderActive;
                if (reader != null && reader.WirelessDevices.Count > 0)
                {
                    // for all speaking devices
                    lock (reader.WirelessDevices)
                    {
                        foreach (DeviceWireless speakingDev in reader.WirelessDevices)
                        {
                            // Devices in a report that are not marked present are ignored and do
                            // not refresh any known device.
                            if (speakingDev.IsPresent)
                            {
                                // find match in exiting device list
                                DeviceWireless existingDevice = oldDevList.Find(delegate(DeviceWireless d)
                                {
                                    return d.Address.Equals(speakingDev.Address);
                                });

                                // if a matching device has been found in existing device list 
                                if (existingDevice != null)
                                {
                                    bool wasPresent = existingDevice.IsPresent;
                                    existingDevice.Update(speakingDev);
                                }
                                // if no existing device has been found
                                else
                                {
                                    // add new device
                                    oldDevList.Add(speakingDev);
                                    newDevices.Add(speakingDev); // inform about detected devices (e.g: for DeviceNotification)
                                }
                            }
                        }
                        reader.WirelessDevices.Clear();
                    }
                }
            }

            // set old devices which have not been seen in this scan as not present
            foreach (DeviceWireless d in oldDevList)
            {
                if (d.LastSeenTime < m_LastWirelessScanTime)
                {
                    d.SetPresence(false);
                }
            }

            // add new devices to global device list and give feedback
            if (newDevices.Count > 0)
            {
                lock (m_Devices)
                {
                    foreach (Device d in newDevices)
                    {
                        m_Devices.Add(d);
                    }
                }
                DoDeviceListChanged();
            }
        }

        /// <summary>
        /// Runs on a worker thread. The current USB devices are enumerated against a fixed list of
        /// id strings. Removed devices are found by comparing with m_UsbDevices, and CheckPresence
        /// is called on every known reader with the new enumeration. New devices are then bound to
        /// readers, and present readers of one type are renumbered.
        /// </summary>
        private void M_DeviceCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<DeviceReader> unmatchedReaders = new List<DeviceReader>(ReaderDevices);
            List<UsbDevice> usbDevices = new List<UsbDevice>(UsbDevice.Enumerate(new string[] {
                "FTDIBUS\\VID_0403+PID_6001",
                "USB\\VID_0E6A&PID_0350&MI_00",
                "USB\\VID_10C4&PID_EA60",       // hub-1137  -  P030  Readerbox
                "USB\\VID_10C4&PID_EA60",    // hub-2157  -  P030  Readerbox
                "USB\\VID_0C2E&PID_0B6A&MI_00",
                "USB\\VID_0C2E&PID_0ECA&MI_00" }, m_UsbDevices));

            if (m_DeviceCheckWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // check removed or unmatched
            List<UsbDevice> addedUsbDevices = new List<UsbDevice>();
            List<Device> addedDevices = new List<Device>();

            List<UsbDevice> removedUsbDevices = m_UsbDevices.FindAll(delegate(UsbDevice d) { return !usbDevices.Contains(d); });
            // CheckPresence is called on every known reader with the new enumeration, whatever the
            // outcome.
            List<DeviceReader> absentReaders = unmatchedReaders.FindAll(delegate(DeviceReader r) { return !r.CheckPresence(usbDevices); });

            // check new
            foreach (UsbDevice d in usbDevices)
            {
                if (!m_UsbDevices.Contains(d))
                {
                    Dbg.Log(Dbg.Level.Info, this, "New USB device found: " + d.ToString());
                    // A returning device is matched to its reader by USB device equality, so an
                    // existing reader object keeps its identity and settings when replugged.
                    DeviceReader r = m_Devices.Find(delegate(Device dev) { return dev is DeviceReader && (dev as DeviceReader).UsbDevice.Equals(d); }) as DeviceReader;
                    
                    // add existing reader
                    if (r != null)
                    { // if we already know the reader, update it
                        Dbg.Log(Dbg.Level.Info, this, "> Assigned USB device to existing reader: " + r.ToString());
                        r.SetUsbDevice(d);
                    }
                    // or add new one
                    else
                    {
                        // The else-if chain creates the reader type of the first id string the
                        // device matches; a device matching none leaves r null.
                        if (d.Matches("FTDIBUS\\VID_0403+PID_6001"))
                        {
                            r = new DeviceReaderActiveAscii(this, d);
                        }
                        else if (d.Matches("USB\\VID_0E6A&PID_0350&MI_00"))
                        {
                            r = new DeviceReaderPassiveRD200(this, d);
                        }
                        else if (d.Matches("USB\\VID_10C4&PID_EA60"))       // hub-1137  -  P030  Readerbox
                        {
                            r = new DeviceReaderPassiveHTWR01(this, d);
                        }
                        else if (d.Matches("USB\\VID_10C4&PID_EA60")) // hub-2157  -  P030  Readerbox
                        {
                            r = new DeviceReaderPassiveM6e(this, d);
                        }
                        else if (d.Matches("USB\\VID_10C4&PID_EA60")) // P030  USB
                        {
                            r = new DeviceReaderPassiveM6e(this, d);
                        }
                        else if (d.Matches("USB\\VID_0C2E&PID_0B6A&MI_00") || d.Matches("USB\\VID_0C2E&PID_0ECA&MI_00"))
                        {
                            r = new DeviceReaderBarcode(this, d);
                        }
                        if (r != null)
                            Dbg.Log(Dbg.Level.Info, this, "> Assigned USB device to new reader: " + r.ToString());
                    }

                    // Only devices that produced a reader are recorded as known, so an unmatched
                    // device is reported as new again on every run.
                    if (r != null)
                    {
                        r.SetPresence(true);
                        addedDevices.Add(r);
                        addedUsbDevices.Add(d);
                    }
                }
            }

            // remove removed
            if (removedUsbDevices.Count > 0)
            {
                lock (m_UsbDevices)
                {
                    foreach (UsbDevice d in removedUsbDevices)
                    {
                        m_UsbDevices.Remove(d);
                    }
                }
            }

            // add new
            if (addedDevices.Count > 0)
            {
                lock (m_UsbDevices)
                {
                    m_UsbDevices.AddRange(addedUsbDevices);
                }
                lock (m_Devices)
                {
                    foreach (Device d in addedDevices)
                    {
                        // The Contains check stops a reattached reader that is already in
                        // m_Devices from being added twice.
                        if (!m_Devices.Contains(d))
                            m_Devices.Add(d);
                    }
                }
                // This runs on the worker thread, so DeviceListChanged handlers that touch
                // controls must marshal to the UI thread themselves.
                DoDeviceListChanged();
            }

            // check wireless device
            CheckWirelessReader();

            // update device numbers
            int i = 0;
            lock (m_Devices)
            {
                // Present RD200 readers are numbered by LastPresence, oldest first; for example,
                // three readers present since 10:00, 10:05 and 10:02 get indices 0, 2 and 1.
                List<Device> orderList = m_Devices.FindAll(delegate(Device d) { return (d is DeviceReaderPassiveRD200) && d.IsPresent; });
                orderList.Sort(delegate(Device d1, Device d2) { return d1.LastPresence.CompareTo(d2.LastPresence); });
                foreach (Device d in orderList)
                {
                    d.DeviceIdx = i++;
                }
            }

        }

        protected void DoDeviceListChanged()
        {
            // Handlers receive null as event arguments, not EventArgs.Empty.
            if (DeviceListChanged != null)
                DeviceListChanged(this, null);
        }
        protected void setVersionInfo()
        {
            m_VersionInfo = Application.ProductVersion;
            m_VersionInfo = "v4.2.8";
            if ("".ToLower() == "beta")
                m_VersionInfo += " BETA";
        }
    }
}
