using System;
using System.ComponentModel;
using System.Reflection;

namespace TagTool
{
    /// <summary>
    /// One property of the grid, shared by all the objects that are edited together. A new value
    /// stays pending until CommitChanges writes it into every object.
    /// </summary>
    public class Property
    {
        public enum Scopes
        {
            Standard,
            Extended
        }

        protected SettingsBase[] m_Objects;
        protected object m_Value;

        public string Name { get; protected set; }
        public string DisplayName { get; protected set; }
        public string Category { get; protected set; }
        public string Description { get; protected set; }
        public Scopes Scope { get; protected set; }
        public bool Readonly { get; protected set; }
        public bool IsChanged { get; protected set; }
        public bool IsSame { get; protected set; }
        public bool IsCommon { get; protected set; }
        public float MinValue { get; protected set; }
        public float MaxValue { get; protected set; }
        public EditorAttribute Editor { get; protected set; }

        public object Value
        {
            get { return m_Value; }
            set
            {
                // Only a new value is written on commit; with differing values any value is new.
                if (!IsSame || !Equals(m_Value, value))
                    IsChanged = true;
                // Assigning the same value again leaves IsChanged as it was. Only commit or reject
                // clear it.
                m_Value = value;
            }
        }

        public Property(PropertyInfo info, SettingsBase[] objects)
        {
            m_Objects = objects;
            Name = info.Name;

            DisplayNameAttribute displayName = GetAttribute<DisplayNameAttribute>(info);
            CategoryAttribute category = GetAttribute<CategoryAttribute>(info);
            DescriptionAttribute description = GetAttribute<DescriptionAttribute>(info);
            ReadOnlyAttribute readOnly = GetAttribute<ReadOnlyAttribute>(info);
            ScopeAttribute scope = GetAttribute<ScopeAttribute>(info);
            RangeAttribute range = GetAttribute<RangeAttribute>(info);

            DisplayName = (displayName != null) ? displayName.DisplayName : Name;
            Category = (category != null) ? category.Category : "Misc";
            Description = (description != null) ? description.Description : "";
            // A property without a public setter is read-only even without the attribute.
            Readonly = (readOnly != null && readOnly.IsReadOnly) || info.GetSetMethod() == null;
            Scope = (scope != null) ? scope.Scope : Scopes.Standard;
            // Without a RangeAttribute the range is the whole float range.
            MinValue = (range != null) ? range.Min : float.MinValue;
            MaxValue = (range != null) ? range.Max : float.MaxValue;
            Editor = GetAttribute<EditorAttribute>(info);

            UpdateValue();
        }

        protected static T GetAttribute<T>(PropertyInfo info) where T : Attribute
        {
            return Attribute.GetCustomAttribute(info, typeof(T), true) as T;
        }

        protected PropertyInfo GetInfo(object obj)
        {
            // Looked up per object by name, so objects of different types share one Property when
            // their property names match.
            return Array.Find(obj.GetType().GetProperties(), (p) => p.Name == Name && p.GetIndexParameters().Length == 0);
        }

        /// <summary>
        /// Re-reads the value from the objects; a pending value is kept.
        /// </summary>
        public void UpdateValue()
        {
            // IsSame compares only the objects that have the property. If none has it, the value
            // is null, IsSame stays true and IsCommon is false.
            bool first = true;
            object value = null;
            IsSame = true;
            IsCommon = true;
            foreach (SettingsBase obj in m_Objects)
            {
                PropertyInfo info = GetInfo(obj);
                if (info == null)
                {
                    IsCommon = false;
                    continue;
                }
                object objValue = info.GetValue(obj, null);
                if (first)
                    value = objValue;
                else if (!Equals(value, objValue))
                    IsSame = false;
                first = false;
            }
            if (!IsChanged)
                m_Value = value;
        }

        public void CommitChanges()
        {
            if (!IsChanged)
                return;

            foreach (SettingsBase obj in m_Objects)
            {
                PropertyInfo info = GetInfo(obj);
                // Objects lacking the property are skipped.
                if (info != null)
                    info.SetValue(obj, ConvertValue(m_Value, info.PropertyType), null);
            }
            // Cleared before UpdateValue, which otherwise keeps the pending value instead of
            // re-reading what was written.
            IsChanged = false;
            UpdateValue();
        }

        public void RejectChanges()
        {
            IsChanged = false;
            UpdateValue();
        }

        /// <summary>
        /// Converts a pending value to a property's type. Strings go through the type's
        /// TypeConverter, numbers become enums, and others go through Convert.ChangeType, which
        /// throws when no conversion exists. Nullable types convert to their underlying type.
        /// </summary>
        protected static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;

            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string)
                return TypeDescriptor.GetConverter(type).ConvertFromString((string)value);
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            return Convert.ChangeType(value, type);
        }
    }
}
