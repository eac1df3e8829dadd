using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TagTool
{
    /// <summary>
    /// Base of everything stored as XML: defaults on construction, save and load through
    /// XmlSerializer, deep copies, and property lookup by name for the data templates.
    /// </summary>
    public class SettingsBase : PropertyChangedBase
    {
        protected string m_Filename;

        [XmlIgnore]
        [Browsable(false)]
        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool MuteChangeEvents
        {
            get { return m_MuteChangeEvents; }
            set { m_MuteChangeEvents = value; }
        }

        public SettingsBase()
        {
            LoadDefaults();
        }

        public virtual void LoadDefaults()
        {
        }

        public virtual void AfterLoad()
        {
        }

        public object Clone()
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                stream.Position = 0;
                return serializer.Deserialize(stream);
            }
        }

        public void Save(string filename, Type[] extraTypes)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(GetType(), extraTypes).Serialize(stream, this);
                File.WriteAllBytes(filename, stream.ToArray());
            }
        }

        /// <summary>
        /// A missing file gives a new instance with its defaults.
        /// </summary>
        public static object Load(Type type, string filename, Type[] extraTypes)
        {
            try
            {
                SettingsBase settings;
                if (File.Exists(filename))
                {
                    using (FileStream stream = File.OpenRead(filename))
                        settings = (SettingsBase)new XmlSerializer(type, extraTypes).Deserialize(stream);
                }
                else
                    settings = (SettingsBase)Activator.CreateInstance(type);

                settings.m_Filename = filename;
                settings.AfterLoad();
                return settings;
            }
            catch (Exception e)
            {
                throw new Exception("Could not load " + filename + ".", e);
            }
        }

        /// <summary>
        /// Reads a value by a dotted path such as "Participant.Bib". Each part is a property name or,
        /// with useDisplayName, a [DisplayName] compared without spaces ("Last Seen", "LastSeen").
        /// A null object on the way gives null; an unknown name throws.
        /// </summary>
        public object GetPropertyValue(string name, bool ignoreCase, bool useDisplayName)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            object value = this;
            foreach (string part in name.Split('.'))
            {
                PropertyInfo[] infos = value.GetType().GetProperties();
                PropertyInfo info = Array.Find(infos, (p) => string.Equals(p.Name, part, comparison));
                if (info == null && useDisplayName)
                    info = Array.Find(infos, (p) => string.Equals(GetDisplayName(p).Replace(" ", ""), part.Replace(" ", ""), comparison));
                if (info == null)
                    throw new ArgumentException("Unknown property \"" + name + "\".");

                value = info.GetValue(value, null);
                if (value == null)
                    return null;
            }
            return value;
        }

        private static string GetDisplayName(PropertyInfo info)
        {
            DisplayNameAttribute displayName = Attribute.GetCustomAttribute(info, typeof(DisplayNameAttribute), true) as DisplayNameAttribute;
            return displayName != null ? displayName.DisplayName : "";
        }
    }
}
