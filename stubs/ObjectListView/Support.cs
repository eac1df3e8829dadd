// Stand-in for the ObjectListView list control library (BrightIdeasSoftware), written from TagTool's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// The library's OLVListItem is built from the row object alone and gets its cells from the
    /// list's columns; this stub makes the caller pass the cell count.
    /// </summary>
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject, int cellCount)
            : base(Enumerable.Range(0, cellCount).Select(i => new OLVListSubItem()).ToArray<ListViewItem.ListViewSubItem>(), -1)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; set; }
    }

    public class OLVListSubItem : ListViewItem.ListViewSubItem
    {
    }

    public class OLVGroup
    {
        internal List<object> m_Objects;
        internal ListViewGroup m_Group;

        internal OLVGroup(object key, string header, List<object> objects)
        {
            Key = key;
            Header = header;
            m_Objects = objects;
        }

        public object Key { get; }
        public string Header { get; set; }
        public string Task { get; set; }

        public bool Selected
        {
            get { return m_Group != null && m_Group.Items.Cast<ListViewItem>().All(i => i.Selected); }
            set
            {
                if (m_Group != null)
                    foreach (ListViewItem item in m_Group.Items)
                        item.Selected = value;
            }
        }
    }

    /// <summary>
    /// Cell editor controls by the type of the value being edited. Types not registered get a
    /// check box (bool), date picker, drop-down (enums), number box (numbers) or text box.
    /// </summary>
    public class EditorRegistry
    {
        private Dictionary<Type, Type> m_Editors = new Dictionary<Type, Type>();

        public void Register(Type type, Type controlType)
        {
            m_Editors[type] = controlType;
        }

        internal Control GetEditor(object value)
        {
            Type type = (value == null) ? null : value.GetType();
            Type controlType;
            if (type != null && m_Editors.TryGetValue(type, out controlType))
                return (Control)Activator.CreateInstance(controlType, true);
            if (type == typeof(bool))
                return new CheckBox();
            if (type == typeof(DateTime))
                return new DateTimePicker();
            if (type != null && type.IsEnum)
            {
                ComboBox comboBox = new ComboBox();
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // Bound to the values, so SelectedValue gives the chosen one.
                comboBox.DataSource = Enum.GetValues(type);
                return comboBox;
            }
            TypeCode code = Type.GetTypeCode(type);
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
            {
                NumericUpDown numericUpDown = new NumericUpDown();
                numericUpDown.Minimum = int.MinValue;
                numericUpDown.Maximum = int.MaxValue;
                numericUpDown.DecimalPlaces = (code >= TypeCode.Single) ? 3 : 0;
                return numericUpDown;
            }
            return new TextBox();
        }
    }

    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);

    public class CellEditEventArgs : EventArgs
    {
        public CellEditEventArgs(OLVColumn column, Control control, Rectangle cellBounds, OLVListItem item, int subItemIndex, object value)
        {
            Column = column;
            Control = control;
            CellBounds = cellBounds;
            ListViewItem = item;
            RowObject = item.RowObject;
            SubItemIndex = subItemIndex;
            Value = value;
        }

        public bool Cancel { get; set; }
        public Rectangle CellBounds { get; }
        public OLVColumn Column { get; }
        public Control Control { get; set; }
        public OLVListItem ListViewItem { get; }
        public object NewValue { get; set; }
        public object RowObject { get; }
        public int SubItemIndex { get; }
        public object Value { get; }
    }

    public class FormatRowEventArgs : EventArgs
    {
        public FormatRowEventArgs(ObjectListView listView, OLVListItem item)
        {
            ListView = listView;
            Item = item;
        }

        public OLVListItem Item { get; }
        public ObjectListView ListView { get; }
        public object Model { get { return Item.RowObject; } }
    }

    public class FormatCellEventArgs : FormatRowEventArgs
    {
        public FormatCellEventArgs(ObjectListView listView, OLVListItem item, OLVColumn column, int columnIndex, object cellValue)
            : base(listView, item)
        {
            Column = column;
            ColumnIndex = columnIndex;
            CellValue = cellValue;
        }

        public object CellValue { get; }
        public OLVColumn Column { get; }
        public int ColumnIndex { get; }
        public OLVListSubItem SubItem { get { return (OLVListSubItem)Item.SubItems[ColumnIndex]; } }
    }

    public class BeforeSortingEventArgs : EventArgs
    {
        public BeforeSortingEventArgs(OLVColumn columnToSort)
        {
            ColumnToSort = columnToSort;
        }

        public OLVColumn ColumnToSort { get; }
    }

    public class CreateGroupsEventArgs : EventArgs
    {
        public CreateGroupsEventArgs(IList<OLVGroup> groups)
        {
            Groups = groups;
        }

        public IList<OLVGroup> Groups { get; }
    }

    public class GroupTaskClickedEventArgs : EventArgs
    {
        public GroupTaskClickedEventArgs(OLVGroup group)
        {
            Group = group;
        }

        public OLVGroup Group { get; }
    }

    /// <summary>
    /// Empty here, so it draws nothing; the library's ImageRenderer draws the cell's image.
    /// </summary>
    public class ImageRenderer
    {
    }

    /// <summary>
    /// Empty here; the library's DescribedTaskRenderer draws a title with a description below it.
    /// </summary>
    public class DescribedTaskRenderer
    {
    }

    public class ColumnButtonRenderer
    {
        public Size? ButtonPadding { get; set; }
    }

    /// <summary>
    /// Writes the rows of a list in their shown order, one line each, with the cells as shown.
    /// </summary>
    public class OLVExporter
    {
        public enum ExportFormat
        {
            TabSeparated
        }

        private ObjectListView m_ListView;

        public OLVExporter(ObjectListView listView)
        {
            m_ListView = listView;
        }

        public bool IncludeColumnHeaders { get; set; }
        public bool IncludeHiddenColumns { get; set; }

        public string ExportTo(ExportFormat format)
        {
            List<OLVColumn> columns = IncludeHiddenColumns ? m_ListView.AllColumns : m_ListView.Columns.Cast<OLVColumn>().OrderBy(c => c.DisplayIndex).ToList();
            StringBuilder text = new StringBuilder();
            if (IncludeColumnHeaders)
                text.AppendLine(string.Join("\t", columns.Select(c => c.Text)));
            foreach (OLVListItem item in m_ListView.Items)
                text.AppendLine(string.Join("\t", columns.Select(c => c.GetStringValue(item.RowObject))));
            return text.ToString();
        }
    }
}
