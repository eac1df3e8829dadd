/*
 * Provides the base settings for devices shown in a property grid. Serial number, hardware version
 * and firmware version appear as read-only Info entries, and Properties wraps the object in a
 * MultiPropertyList that is created on first use. Category names carry different numbers of
 * leading spaces; spaces sort before letters, so under alphabetical sorting Info comes first and
 * Advanced and Tray Scanner come last.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using TagTool.Properties;

namespace TagTool
{
    public abstract class SettingsDevice : SettingsBase
    {
        protected const string NAME_INFO = "   Info";
        protected const string NAME_GENERAL = "  General";
        protected const string NAME_LOOP = "  Loop";
        protected const string NAME_SIM = "  SIM";
        protected const string NAME_BATTERY = " Battery";
        protected const string NAME_MODEM = " Modem";
        protected const string NAME_SETTINGS = " Settings";
        protected const string NAME_ADVANCED = "Advanced";
        protected const string NAME_TRAYSCAN = "Tray Scanner";
        protected string m_Serialnumber;
        protected string m_HardwareVersion;
        protected string m_FirmwareVersion;

        [ReadOnly(true)]
        [DisplayName("  Serial Number")]
        [Category(NAME_INFO)]
        [Description("...")]
        public virtual string Serialnumber { get { return m_Serialnumber; } set { m_Serialnumber = value; } }

        [ReadOnly(true)]
        [DisplayName("Hardware Version")]
        [Category(NAME_INFO)]
        [Description("...")]
        public virtual string HardwareVersion { get { return m_HardwareVersion; } set { m_HardwareVersion = value; } }

        [ReadOnly(true)]
        [DisplayName("Firmware Version")]
        [Category(NAME_INFO)]
        [Description("...")]
        public virtual string FirmwareVersion { get { return m_FirmwareVersion; } set { m_FirmwareVersion = value; } }

        [Browsable(false)]
        public bool LockUpdates { get; set; }

        protected MultiPropertyList m_Properties;

        /// <summary>
        /// Created on first access and then reused. It wraps only this settings object.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public MultiPropertyList Properties
        {
            get
            {
                if (m_Properties == null)
                    m_Properties = new MultiPropertyList(new SettingsBase[] { this });
                return m_Properties;
            }
        }

        /// <summary>
        /// "1.0" remains the shown version until a device reports its own.
        /// </summary>
        public SettingsDevice()
        {
            m_HardwareVersion = "1.0";
            m_FirmwareVersion = "1.0";
        }
    }

    /// <summary>
    /// Adds the reader's port. Unlike the Info properties above, its setter raises PropertyChanged.
    /// </summary>
    public class SettingsDeviceReader : SettingsDevice
    {
        protected string m_PortName;

        [ReadOnly(true)]
        [DisplayName(" Port")]
        [Category(NAME_INFO)]
        public virtual string PortName { get { return m_PortName; } set { m_PortName = value; OnPropertyChanged("PortName"); } }
    }
}
