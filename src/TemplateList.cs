/*
 * Keeps the serializable collection of tray templates. It supports lookup and sort by name, and
 * XML save and load that register Template as a known type. Its default content is one template
 * with the standard fields. Load attaches the given manager to the freshly loaded list.
 */
using System;
using System.Xml.Serialization;

namespace TagTool
{
    [Serializable]
    public class TemplateList : SerializableList<Template>
    {
        //**************************
        // Properties
        //**************************
        public Manager Manager { get; set; }
        private static Type[] KNOWN_TYPES = new Type[] { typeof(Template) };

        //**************************
        // Constructors
        //**************************
        public TemplateList()
            : base()
        {
        }
        
        /// <summary>
        /// Exact, case-sensitive comparison of Name with the given text; the first matching
        /// template is returned.
        /// </summary>
        public Template Find(string name)
        {
            return base.Find(delegate(Template e)
            {
                return e.Name == name;
            });
        }
        
        public void Sort()
        {
            base.Sort(delegate(Template e1, Template e2)
            {
                // Orders by Name using string.CompareTo, so every template needs a non-null name.
                return e1.Name.CompareTo(e2.Name);
            });
        }
       
        public void ResetChangedFlags()
        {
            foreach (Template e in this)
            {
                e.ResetChangedFlag();
            }
        }

        //**************************
        // Methods
        //**************************
        public virtual void Save(string filename)
        {
            Save(filename, KNOWN_TYPES);
        }

        public static TemplateList Load(string filename, Manager manager)
        {
            // The cast uses as, so a file that does not deserialize to a TemplateList leaves null,
            // and the next line then fails.
            TemplateList templateList = Load(typeof(TemplateList), filename, KNOWN_TYPES) as TemplateList;
            templateList.Manager = manager;
            return templateList;
        }

        public override void LoadDefaults()
        {
            Template template = new Template();
            template.AddDefaultFields();
            Add(template);
        }

        //**************************
        // Methods: SettingsBase
        //**************************
        protected override void AddItemFromData(string[] mappedItems)
        {
        }

    }
}
