using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace TagTool
{
    /// <summary>
    /// The browsable properties of one or more objects, one Property per name.
    /// </summary>
    public class MultiPropertyList : List<Property>
    {
        public bool IsChanged
        {
            get { return Exists((p) => p.IsChanged); }
        }

        /// <summary>
        /// Each name is taken from the first object that has it, in that order. Indexers and
        /// properties marked not browsable are left out. Every Property gets all the objects, not
        /// only the one it was found on.
        /// </summary>
        public MultiPropertyList(SettingsBase[] objects)
        {
            foreach (SettingsBase obj in objects)
            {
                foreach (PropertyInfo info in obj.GetType().GetProperties())
                {
                    if (info.GetIndexParameters().Length > 0 || Find(info.Name, false) != null)
                        continue;
                    BrowsableAttribute browsable = Attribute.GetCustomAttribute(info, typeof(BrowsableAttribute), true) as BrowsableAttribute;
                    if (browsable != null && !browsable.Browsable)
                        continue;
                    Add(new Property(info, objects));
                }
            }
        }

        public Property Find(string name, bool ignoreCase)
        {
            // Without ignoreCase the match is exact and ordinal.
            return Find((p) => string.Equals(p.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        public void CommitChanges()
        {
            ForEach((p) => p.CommitChanges());
        }

        public void RejectChanges()
        {
            ForEach((p) => p.RejectChanges());
        }

        public void UpdateValues()
        {
            ForEach((p) => p.UpdateValue());
        }
    }
}
