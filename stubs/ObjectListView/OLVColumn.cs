// Stand-in for the ObjectListView list control library (BrightIdeasSoftware), written from TagTool's calls.
using System;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A column whose cells are read from the row objects by AspectGetter and shown through
    /// AspectToStringConverter or AspectToStringFormat.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
        internal int m_LastDisplayIndex = -1;

        public Func<object, object> AspectGetter { get; set; }
        public Action<object, object> AspectPutter { get; set; }
        public Func<object, string> AspectToStringConverter { get; set; }
        public string AspectToStringFormat { get; set; }
        public bool AutoCompleteEditor { get; set; }
        public AutoCompleteMode AutoCompleteEditorMode { get; set; }
        public bool? CellEditUseWholeCell { get; set; }
        public bool CheckBoxes { get; set; }
        public bool FillsFreeSpace { get; set; }
        public Func<object, object> GroupKeyGetter { get; set; }
        public Func<object, string> GroupKeyToTitleConverter { get; set; }
        public bool Groupable { get; set; } = true;
        public Func<object, object> ImageGetter { get; set; }
        public bool IsEditable { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public int MinimumWidth { get; set; }
        public bool Sortable { get; set; } = true;
        public bool UseInitialLetterForGroup { get; set; }
        public bool WordWrap { get; set; }

        internal object GetValue(object model)
        {
            return AspectGetter == null ? null : AspectGetter(model);
        }

        internal string ValueToString(object value)
        {
            if (AspectToStringConverter != null)
                return AspectToStringConverter(value);
            // Check box cells have no box to draw here, so a set flag shows as "X".
            if (CheckBoxes && value is bool)
                return (bool)value ? "X" : "";
            if (!string.IsNullOrEmpty(AspectToStringFormat))
                return string.Format(AspectToStringFormat, value);
            return Convert.ToString(value);
        }

        internal string GetStringValue(object model)
        {
            return ValueToString(GetValue(model));
        }

        internal object GetGroupKey(object model)
        {
            if (GroupKeyGetter != null)
                return GroupKeyGetter(model);
            if (!UseInitialLetterForGroup)
                return GetValue(model);
            string text = GetStringValue(model) ?? "";
            return text.Length > 0 ? char.ToUpper(text[0]).ToString() : "";
        }

        internal string GetGroupTitle(object key)
        {
            if (GroupKeyToTitleConverter != null)
                return GroupKeyToTitleConverter(key);
            // Keys from a key getter or initial letters are not aspect values, so the aspect
            // converter is not applied to them.
            return (GroupKeyGetter == null && !UseInitialLetterForGroup) ? ValueToString(key) : Convert.ToString(key);
        }
    }
}
