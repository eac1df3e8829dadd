/*
 * Holds a tray job: order data, settings that name a template, the generated trays and the tray
 * currently in work, plus flags for scanning, printing and checking. UpdateTrays splits the
 * manager's participant list into trays of TagCount places, reusing existing trays and trimming
 * surplus ones. SelectNextTray moves the current tray forward. Load sets the manager and project
 * links on each tray and looks up each place's participant and tag again from its stored bib text
 * and transponder id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

namespace TagTool
{
    public class TrayProject : SettingsBase
    {
        //**************************
        // Properties
        //**************************
        [XmlIgnore]
        public Manager Manager { get; set; }

        public TrayProjectData Data { get; set; }
        public TrayProjectSettings Settings { get; set; }

        /// <summary>
        /// Null when there is no manager or no template matches the name in the settings;
        /// UpdateTrays then clears all trays.
        /// </summary>
        public Template TrayTemplate { get { return Manager == null ? null : Manager.TrayTemplates.Find(Settings.TemplateName); } }

        protected List<Tray> m_Trays;
        public List<Tray> Trays { get { return m_Trays; } }
        private Tray m_CurrentTray;
        public Tray CurrentTray { get { return m_CurrentTray; } set { m_CurrentTray = value; } }
        public bool DoScan { get; set; }
        public bool DoPrint { get; set; }
        public bool DoCheck { get; set; }

        //**************************
        // Constructors
        //**************************
        public TrayProject() : base() { }
        public TrayProject(Manager manager, TrayProjectData data, TrayProjectSettings settings) : this()
        {
            Manager = manager;
            // Keeps the results of Clone() rather than the passed objects.
            Data = data.Clone() as TrayProjectData;
            Settings = settings.Clone() as TrayProjectSettings;
        }

        //**************************
        // Methods: SettingsBase
        //**************************
        public override void LoadDefaults()
        {
            // m_Trays is created only here, and UpdateTrays, SelectNextTray and Load all expect it
            // to exist.
            m_Trays = new List<Tray>();
            Data = new TrayProjectData();
            Settings = new TrayProjectSettings();
            DoScan = true;
            DoPrint = true;
            DoCheck = true;
        }

        //**************************
        // Methods
        //**************************
        public void SetManager(Manager manager)
        {
            Manager = manager;
        }

        public void UpdateTrays()
        {
            if (Manager == null || Manager.Participants == null)
            {
                return;
            }
            int participantsCount = Manager.Participants.Count;
            // Trays needed, rounded up: 45 participants at 20 places per tray give 3 trays, the
            // last holding participants 40 to 44 in its first five places and null in the other
            // 15.
            int trayCount = TrayTemplate == null ? 0 : Convert.ToInt32(Math.Ceiling(Convert.ToDouble(participantsCount) / TrayTemplate.TagCount));
            if (trayCount == 0)
            {
                m_Trays.Clear();
                m_CurrentTray = null;
                return;
            }
            int participantIndex = 0;
            for (int trayIndex = 0; trayIndex < trayCount; trayIndex++)
            {
                Tray tray;
                if (trayIndex < m_Trays.Count)
                {
                    // Existing trays keep their places and their scan state; only their index and
                    // name are renewed before the participants are reassigned.
                    tray = m_Trays[trayIndex];
                    tray.SetIndex(trayIndex);
                }
                else
                {
                    tray = new Tray(Manager, this, trayIndex);
                    m_Trays.Add(tray);
                }

                foreach (TagPlace place in tray.TagPlaces)
                {
                    // Participants are taken in list order across all trays, filling each tray in
                    // its place order.
                    place.SetBibNum(participantIndex < Manager.Participants.Count ? Manager.Participants[participantIndex++] : null);
                }
            }

            // If the list of trays is too long, remove solely the end of the list
            if (m_Trays.Count > trayCount)
            {
                m_Trays.RemoveRange(trayCount, m_Trays.Count - trayCount);
            }

            // If the current tray was removed, or none was chosen, the first tray becomes current.
            if (!m_Trays.Contains(m_CurrentTray))
            {
                m_CurrentTray = m_Trays.Count > 0 ? m_Trays[0] : null;
            }
        }

        public Tray SelectNextTray()
        {
            // IndexOf gives -1 when there is no current tray, so the first tray is selected in
            // that case; at the last tray this returns null and leaves CurrentTray unchanged.
            int trayIndex = m_Trays.IndexOf(m_CurrentTray) + 1;
            if (m_Trays.Count == 0 || trayIndex >= m_Trays.Count)
            {
                return null;
            }

            m_CurrentTray = m_Trays[trayIndex];
            return m_CurrentTray;
        }

        //**************************
        // Methods
        //**************************
        //*****
        // IO
        //*****
        public virtual void Save(string filename)
        {
            Save(filename, KNOWN_TYPES);
        }

        public static TrayProject Load(string filename, Manager manager)
        {
            TrayProject trayProject = Load(typeof(TrayProject), filename, KNOWN_TYPES) as TrayProject;
            trayProject.Manager = manager;
            foreach (Tray tray in trayProject.Trays)
            {
                tray.Manager = manager;
                tray.Project = trayProject;
                foreach (TagPlace tagPlace in tray.TagPlaces)
                {
                    // Participants are matched by their ToString text against the stored bib
                    // number, and tags by the stored transponder id.
                    tagPlace.SetBibNum(manager.Participants.Find(delegate(Participant b) { return b.ToString() == tagPlace.BibNumber; }));
                    tagPlace.Tag = manager.Tags.Find(tagPlace.TransponderId);
                }
            }
            return trayProject;
        }
        private static Type[] KNOWN_TYPES = new Type[] { typeof(Tray)};
   }

    public class TrayProjectData : SettingsBase
    {
        /// <summary>
        /// The leading spaces in these category and display names are part of the text, so they
        /// affect where the names land when a property list sorts them.
        /// </summary>
        [DisplayName("Transponder Count"), Category("   Transponders")]
        public int TransponderCount { get; set; }
        [DisplayName("Start Bib Number"), Category("   Transponders")]
        public int StartBibNum { get; set; }
        [DisplayName("   Order ID"), Category("  Data")]
        public string OrderId { get; set; }
        [DisplayName(" Project Name"), Category("  Data")]
        public string ProjectName { get; set; }

        public TrayProjectData() : base() { }

        public override void LoadDefaults()
        {
            base.LoadDefaults();
            TransponderCount = 20;
            StartBibNum = 1;
            OrderId = "";
            ProjectName = "";
        }
    }

}
