// Stand-in for the ObjectListView list control library (BrightIdeasSoftware), written from TagTool's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A details list view that shows a collection of objects, one row each, with the cells taken
    /// from its OLVColumns. Sorting, grouping, cell formatting and cell editing work on the objects.
    /// </summary>
    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum CellEditActivateMode
        {
            None,
            SingleClick
        }

        private const int STATE_MAGIC = 0x4F4C5653;

        private static EditorRegistry m_EditorRegistry = new EditorRegistry();
        private static Comparer<object> m_Comparer = Comparer<object>.Create(CompareValues);

        private IEnumerable m_Objects;
        private SortOrder m_SortOrder = SortOrder.Ascending;
        private CellEditEventArgs m_Edit;
        private bool m_Updating;
        private bool m_SelectionPending;

        public event EventHandler<CreateGroupsEventArgs> AboutToCreateGroups;
        public event EventHandler<BeforeSortingEventArgs> BeforeSorting;
        public event CellEditEventHandler CellEditStarting;
        public event CellEditEventHandler CellEditFinishing;
        public event CellEditEventHandler CellEditFinished;
        public event EventHandler<FormatCellEventArgs> FormatCell;
        public event EventHandler<FormatRowEventArgs> FormatRow;
        public event EventHandler<GroupTaskClickedEventArgs> GroupTaskClicked;
        public event EventHandler SelectionChanged;

        public ObjectListView()
        {
            View = View.Details;
        }

        #region Properties

        public static EditorRegistry EditorRegistry
        {
            get { return m_EditorRegistry; }
        }

        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();
        /// <summary>
        /// RowHeight, the selection colours, filtering, hot controls, sort-column tint, group
        /// spacing, EmptyListMsg, CellEditEnterChangesRows and CellEditTabChangesRows are only
        /// stored in this stub; the real list acts on each.
        /// </summary>
        public Color AlternateRowBackColor { get; set; }
        public OLVColumn AlwaysGroupByColumn { get; set; }
        public SortOrder AlwaysGroupBySortOrder { get; set; }
        public CellEditActivateMode CellEditActivation { get; set; }
        public bool CellEditEnterChangesRows { get; set; }
        public bool CellEditTabChangesRows { get; set; }
        public bool CellEditUseWholeCell { get; set; }
        public string CheckedAspectName { get; set; }
        public string EmptyListMsg { get; set; }
        public bool HasCollapsibleGroups { get; set; }
        public OLVColumn PrimarySortColumn { get; set; }
        public int RowHeight { get; set; }
        public Color SelectedBackColor { get; set; }
        public Color SelectedForeColor { get; set; }
        public bool ShowFilterMenuOnRightClick { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool ShowItemCountOnGroups { get; set; }
        public bool SortGroupItemsByPrimaryColumn { get; set; }
        public int SpaceBetweenGroups { get; set; }
        public bool TintSortColumn { get; set; }
        public bool UseAlternatingBackColors { get; set; }
        public bool UseCellFormatEvents { get; set; }
        public bool UseCustomSelectionColors { get; set; }
        public bool UseFilterIndicator { get; set; }
        public bool UseFiltering { get; set; }
        public bool UseHotControls { get; set; }
        // Rows are real items, so the list never runs in the base list's virtual mode.
        public new bool VirtualMode { get; set; }

        public bool IsCellEditing
        {
            get { return m_Edit != null; }
        }

        #endregion

        #region Selection

        public OLVListItem SelectedItem
        {
            get { return SelectedItems.Count > 0 ? SelectedItems[0] as OLVListItem : null; }
        }

        public int SelectedIndex
        {
            get { return SelectedIndices.Count > 0 ? SelectedIndices[0] : -1; }
            set { SelectItem((value >= 0 && value < Items.Count) ? Items[value] : null); }
        }

        public object SelectedObject
        {
            get { return SelectedItem == null ? null : SelectedItem.RowObject; }
            set { SelectObject(value); }
        }

        public IList SelectedObjects
        {
            get
            {
                ArrayList objects = new ArrayList();
                foreach (OLVListItem item in SelectedItems)
                    objects.Add(item.RowObject);
                return objects;
            }
        }

        public void SelectObject(object modelObject)
        {
            SelectItem(modelObject == null ? null : Items.Cast<OLVListItem>().FirstOrDefault(i => Equals(i.RowObject, modelObject)));
        }

        public void DeselectAll()
        {
            SelectedItems.Clear();
        }

        private void SelectItem(ListViewItem item)
        {
            foreach (ListViewItem other in SelectedItems.Cast<ListViewItem>().ToList())
                if (other != item)
                    other.Selected = false;
            if (item == null)
                return;
            item.Selected = true;
            item.Focused = true;
            item.EnsureVisible();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (m_Updating)
                return;
            base.OnSelectedIndexChanged(e);
            // SelectionChanged comes once, after the burst of index changes has been handled.
            if (!m_SelectionPending)
            {
                m_SelectionPending = true;
                if (IsHandleCreated)
                    BeginInvoke(new MethodInvoker(RaiseSelectionChanged));
                else
                    RaiseSelectionChanged();
            }
        }

        private void RaiseSelectionChanged()
        {
            m_SelectionPending = false;
            if (!IsDisposed && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Objects and rows

        public void SetObjects(IEnumerable collection)
        {
            m_Objects = collection;
            BuildList();
        }

        public void ClearObjects()
        {
            SetObjects(null);
        }

        /// <summary>
        /// Rebuilds all rows from the objects, sorted and grouped, keeping the selected objects
        /// selected.
        /// </summary>
        public void BuildList()
        {
            IList selection = SelectedObjects;
            ArrayList objects = new ArrayList();
            if (m_Objects is ICollection)
                objects.AddRange((ICollection)m_Objects);
            else if (m_Objects != null)
                foreach (object model in m_Objects)
                    objects.Add(model);

            IEnumerable<object> rows = objects.Cast<object>();
            if (PrimarySortColumn != null)
                rows = (m_SortOrder == SortOrder.Descending) ? rows.OrderByDescending(PrimarySortColumn.GetValue, m_Comparer) : rows.OrderBy(PrimarySortColumn.GetValue, m_Comparer);

            List<OLVGroup> groups = null;
            OLVColumn groupColumn = AlwaysGroupByColumn ?? PrimarySortColumn ?? (Columns.Count > 0 ? (OLVColumn)Columns[0] : null);
            if (ShowGroups && groupColumn != null)
            {
                SortOrder order = (AlwaysGroupBySortOrder != SortOrder.None) ? AlwaysGroupBySortOrder : m_SortOrder;
                IEnumerable<IGrouping<object, object>> grouped = rows.GroupBy(groupColumn.GetGroupKey);
                grouped = (order == SortOrder.Descending) ? grouped.OrderByDescending(g => g.Key, m_Comparer) : grouped.OrderBy(g => g.Key, m_Comparer);
                groups = grouped.Select(g => new OLVGroup(g.Key, groupColumn.GetGroupTitle(g.Key), g.ToList())).ToList();
                if (AboutToCreateGroups != null)
                    AboutToCreateGroups(this, new CreateGroupsEventArgs(groups));
            }

            m_Updating = true;
            BeginUpdate();
            try
            {
                Items.Clear();
                Groups.Clear();
                List<OLVListItem> items = new List<OLVListItem>();
                if (groups == null)
                {
                    foreach (object model in rows)
                        items.Add(MakeItem(model, items.Count, null));
                }
                else
                {
                    foreach (OLVGroup group in groups)
                    {
                        string header = group.Header + (ShowItemCountOnGroups ? string.Format(" ({0})", group.m_Objects.Count) : "");
                        group.m_Group = new ListViewGroup(string.IsNullOrEmpty(group.Task) ? header : header + "    " + group.Task);
                        group.m_Group.Tag = group;
                        Groups.Add(group.m_Group);
                        foreach (object model in group.m_Objects)
                            items.Add(MakeItem(model, items.Count, group.m_Group));
                    }
                }
                Items.AddRange(items.ToArray());
                if (selection.Count > 0)
                    foreach (OLVListItem item in items)
                        if (selection.Contains(item.RowObject))
                            item.Selected = true;
            }
            finally
            {
                EndUpdate();
                m_Updating = false;
            }
            if (SelectedIndices.Count != selection.Count)
                OnSelectedIndexChanged(EventArgs.Empty);
        }

        public void RefreshObjects(IList modelObjects)
        {
            BeginUpdate();
            foreach (OLVListItem item in Items)
                if (modelObjects.Contains(item.RowObject))
                    FillItem(item, item.Index);
            EndUpdate();
        }

        private OLVListItem MakeItem(object model, int row, ListViewGroup group)
        {
            OLVListItem item = new OLVListItem(model, Math.Max(1, Columns.Count));
            item.Group = group;
            FillItem(item, row);
            return item;
        }

        private void FillItem(OLVListItem item, int row)
        {
            object model = item.RowObject;
            object[] values = new object[Columns.Count];
            item.UseItemStyleForSubItems = !UseCellFormatEvents;
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = (OLVColumn)Columns[i];
                values[i] = column.GetValue(model);
                item.SubItems[i].ResetStyle();
                item.SubItems[i].Text = column.ValueToString(values[i]);
            }
            if (Columns.Count > 0 && ((OLVColumn)Columns[0]).ImageGetter != null)
            {
                object image = ((OLVColumn)Columns[0]).ImageGetter(model);
                if (image is int)
                    item.ImageIndex = (int)image;
                else
                    item.ImageKey = Convert.ToString(image);
            }
            if (CheckBoxes && !string.IsNullOrEmpty(CheckedAspectName))
                item.Checked = Convert.ToBoolean(model.GetType().GetProperty(CheckedAspectName).GetValue(model, null));
            if (UseAlternatingBackColors && row % 2 == 1)
                item.BackColor = AlternateRowBackColor;

            if (FormatRow != null)
                FormatRow(this, new FormatRowEventArgs(this, item));
            if (UseCellFormatEvents)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    // Cells start in the row's colours, as set so far by the row and earlier cells.
                    if (i > 0)
                    {
                        item.SubItems[i].ForeColor = item.ForeColor;
                        item.SubItems[i].BackColor = item.BackColor;
                        item.SubItems[i].Font = Font;
                    }
                    if (FormatCell != null)
                        FormatCell(this, new FormatCellEventArgs(this, item, (OLVColumn)Columns[i], i, values[i]));
                }
                // Mono draws the first cell in the row's font, not in that cell's own font.
                if (Columns.Count > 0)
                    item.Font = item.SubItems[0].Font;
            }
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            OLVListItem item = e.Item as OLVListItem;
            if (!m_Updating && item != null && !string.IsNullOrEmpty(CheckedAspectName))
                item.RowObject.GetType().GetProperty(CheckedAspectName).SetValue(item.RowObject, item.Checked, null);
        }

        private static int CompareValues(object x, object y)
        {
            if (x == null || y == null)
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            if (x.GetType() == y.GetType() && x is IComparable)
                return ((IComparable)x).CompareTo(y);
            return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
        }

        #endregion

        #region Sorting and groups

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            OLVColumn column = (OLVColumn)Columns[e.Column];
            if (!column.Sortable)
                return;
            // A second click on the sort column turns the order round.
            SortOrder order = (column == PrimarySortColumn && m_SortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            if (BeforeSorting != null)
                BeforeSorting(this, new BeforeSortingEventArgs(column));
            PrimarySortColumn = column;
            m_SortOrder = order;
            BuildList();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            FinishCellEdit();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Mono raises MouseClick only over the first column unless FullRowSelect is set.
            if (e.Button == MouseButtons.Left && CellEditActivation == CellEditActivateMode.SingleClick)
                StartCellEditAt(e.Location);
            // The base list has no group task links; a click on a group's header line, just above
            // its first row, counts as a click on the group's task.
            if (GroupTaskClicked == null || !ShowGroups || Items.Count == 0 || HitTest(e.Location).Item != null)
                return;
            for (int y = e.Y; y < e.Y + 40; y += 2)
            {
                ListViewItem item = HitTest(Items[0].Bounds.Left + 2, y).Item;
                if (item == null)
                    continue;
                OLVGroup group = (item.Group == null) ? null : item.Group.Tag as OLVGroup;
                // Raised after the list has handled the click, which clears the selection.
                if (group != null && !string.IsNullOrEmpty(group.Task) && item.Group.Items[0] == item)
                    BeginInvoke(new MethodInvoker(() => GroupTaskClicked(this, new GroupTaskClickedEventArgs(group))));
                break;
            }
        }

        #endregion

        #region Columns and state

        public void RebuildColumns()
        {
            RebuildColumns(false);
        }

        /// <summary>
        /// Shows the columns of AllColumns whose IsVisible is set, in their last display order.
        /// </summary>
        private void RebuildColumns(bool restored)
        {
            if (!restored)
                foreach (OLVColumn column in AllColumns)
                    DisplayPosition(column);
            OLVColumn[] visible = AllColumns.Where(c => c.IsVisible).OrderBy(c => c.m_LastDisplayIndex).ToArray();
            BeginUpdate();
            Columns.Clear();
            Columns.AddRange(visible);
            EndUpdate();
            ResizeFreeSpaceFillingColumns();
            BuildList();
        }

        private int DisplayPosition(OLVColumn column)
        {
            if (column.ListView == this)
                column.m_LastDisplayIndex = column.DisplayIndex;
            else if (column.m_LastDisplayIndex < 0)
                column.m_LastDisplayIndex = (column.DisplayIndex >= 0) ? column.DisplayIndex : AllColumns.IndexOf(column);
            return column.m_LastDisplayIndex;
        }

        public byte[] SaveState()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(STATE_MAGIC);
            writer.Write(AllColumns.IndexOf(PrimarySortColumn));
            writer.Write((int)m_SortOrder);
            writer.Write(AllColumns.Count);
            foreach (OLVColumn column in AllColumns)
            {
                writer.Write(column.IsVisible);
                writer.Write(column.Width);
                writer.Write(DisplayPosition(column));
            }
            return stream.ToArray();
        }

        public bool RestoreState(byte[] state)
        {
            int sortColumn;
            SortOrder sortOrder;
            int[] values = new int[AllColumns.Count * 3];
            try
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(state));
                if (reader.ReadInt32() != STATE_MAGIC)
                    return false;
                sortColumn = reader.ReadInt32();
                sortOrder = (SortOrder)reader.ReadInt32();
                if (reader.ReadInt32() != AllColumns.Count)
                    return false;
                for (int i = 0; i < values.Length; i += 3)
                {
                    values[i] = reader.ReadBoolean() ? 1 : 0;
                    values[i + 1] = reader.ReadInt32();
                    values[i + 2] = reader.ReadInt32();
                }
            }
            catch
            {
                return false;
            }
            for (int i = 0; i < AllColumns.Count; i++)
            {
                AllColumns[i].IsVisible = values[3 * i] != 0;
                AllColumns[i].Width = values[3 * i + 1];
                AllColumns[i].m_LastDisplayIndex = values[3 * i + 2];
            }
            PrimarySortColumn = (sortColumn >= 0 && sortColumn < AllColumns.Count) ? AllColumns[sortColumn] : null;
            m_SortOrder = sortOrder;
            RebuildColumns(true);
            return true;
        }

        public void AutoResizeColumns()
        {
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            foreach (OLVColumn column in Columns)
                column.Width = Math.Max(column.Width, column.MinimumWidth);
            ResizeFreeSpaceFillingColumns();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeFreeSpaceFillingColumns();
        }

        private void ResizeFreeSpaceFillingColumns()
        {
            List<OLVColumn> filling = Columns.Cast<OLVColumn>().Where(c => c.FillsFreeSpace).ToList();
            if (filling.Count == 0)
                return;
            // A scroll bar's width is kept free, so a vertical scroll bar never adds a horizontal one.
            int free = ClientSize.Width - SystemInformation.VerticalScrollBarWidth - Columns.Cast<OLVColumn>().Where(c => !c.FillsFreeSpace).Sum(c => c.Width);
            // This stub gives every filling column an equal share; the real list splits free space
            // by each column's FreeSpaceProportion.
            foreach (OLVColumn column in filling)
                column.Width = Math.Max(column.MinimumWidth, free / filling.Count);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        #endregion

        #region Cell editing

        /// <summary>
        /// Opens an editor over the cell, chosen by the EditorRegistry from the cell value's type.
        /// CellEditStarting may cancel or replace it.
        /// </summary>
        public void StartCellEdit(OLVListItem item, int subItemIndex)
        {
            FinishCellEdit();
            if (item == null)
                return;
            item.EnsureVisible();
            OLVColumn column = (OLVColumn)Columns[subItemIndex];
            object value = column.GetValue(item.RowObject);
            Control control = EditorRegistry.GetEditor(value);
            control.Bounds = GetCellBounds(item, subItemIndex);
            // Added before the value is set, so data-bound editors have a binding context.
            Controls.Add(control);
            SetEditorValue(control, value);

            CellEditEventArgs e = new CellEditEventArgs(column, control, control.Bounds, item, subItemIndex, value);
            if (CellEditStarting != null)
                CellEditStarting(this, e);
            if (e.Cancel || e.Control != control)
            {
                Controls.Remove(control);
                control.Dispose();
                if (e.Cancel)
                    return;
                Controls.Add(e.Control);
            }
            e.Control.KeyDown += EditControl_KeyDown;
            e.Control.Leave += EditControl_Leave;
            e.Control.BringToFront();
            e.Control.Focus();
            m_Edit = e;
        }

        public void FinishCellEdit()
        {
            FinishCellEdit(false);
        }

        /// <summary>
        /// Ends the current edit. Unless cancelled, the editor's value goes to CellEditFinishing as
        /// NewValue and then to the column's AspectPutter, and CellEditFinished follows.
        /// </summary>
        public void FinishCellEdit(bool cancel)
        {
            CellEditEventArgs e = m_Edit;
            if (e == null)
                return;
            m_Edit = null;
            if (!cancel)
            {
                e.NewValue = GetEditorValue(e.Control, e.Value);
                if (CellEditFinishing != null)
                    CellEditFinishing(this, e);
                // Without an AspectPutter nothing is written in this stub; the real list then sets
                // the value through the column's AspectName.
                if (!e.Cancel && e.Column.AspectPutter != null)
                    e.Column.AspectPutter(e.RowObject, e.NewValue);
            }
            bool refocus = e.Control.ContainsFocus;
            e.Control.KeyDown -= EditControl_KeyDown;
            e.Control.Leave -= EditControl_Leave;
            Controls.Remove(e.Control);
            e.Control.Dispose();
            if (refocus)
                Focus();
            if (cancel)
                return;
            RefreshObjects(new object[] { e.RowObject });
            if (CellEditFinished != null)
                CellEditFinished(this, e);
        }

        private void EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                FinishCellEdit(e.KeyCode == Keys.Escape);
            }
        }

        private void EditControl_Leave(object sender, EventArgs e)
        {
            FinishCellEdit();
        }

        private void StartCellEditAt(Point point)
        {
            OLVListItem item = HitTest(point).Item as OLVListItem;
            if (item == null)
                return;
            for (int i = 0; i < Columns.Count; i++)
            {
                Rectangle bounds = GetCellBounds(item, i);
                if (point.X >= bounds.Left && point.X < bounds.Right)
                {
                    if (((OLVColumn)Columns[i]).IsEditable)
                        StartCellEdit(item, i);
                    return;
                }
            }
        }

        private Rectangle GetCellBounds(OLVListItem item, int subItemIndex)
        {
            Rectangle row = item.GetBounds(ItemBoundsPortion.Entire);
            int x = row.Left;
            foreach (ColumnHeader column in Columns)
                if (column.DisplayIndex < Columns[subItemIndex].DisplayIndex)
                    x += column.Width;
            return new Rectangle(x, row.Top, Columns[subItemIndex].Width, row.Height);
        }

        private static void SetEditorValue(Control control, object value)
        {
            try
            {
                PropertyInfo property = control.GetType().GetProperty("Value");
                if (control is CheckBox)
                    ((CheckBox)control).Checked = value is bool && (bool)value;
                else if (control is ComboBox && !string.IsNullOrEmpty(((ComboBox)control).ValueMember))
                    ((ComboBox)control).SelectedValue = value;
                else if (control is ComboBox)
                    ((ComboBox)control).SelectedItem = value;
                else if (control is NumericUpDown)
                    ((NumericUpDown)control).Value = Convert.ToDecimal(value);
                else if (property != null && property.CanWrite && (value == null || property.PropertyType.IsInstanceOfType(value)))
                    property.SetValue(control, value, null);
                else
                    control.Text = Convert.ToString(value);
            }
            catch
            {
            }
        }

        private static object GetEditorValue(Control control, object oldValue)
        {
            object value;
            PropertyInfo property = control.GetType().GetProperty("Value");
            // Mono's number box misses the first typed text after its text was set to the one it showed (0);
            // validating takes the typed text in.
            if (control is NumericUpDown)
                typeof(UpDownBase).GetMethod("ValidateEditText", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);
            if (control is CheckBox)
                value = ((CheckBox)control).Checked;
            else if (control is ComboBox)
                value = ((ComboBox)control).SelectedValue ?? ((ComboBox)control).SelectedItem;
            else if (property != null)
                value = property.GetValue(control, null);
            else
                value = control.Text;
            // A number box gives a decimal and a text box a string; both go back as the cell's
            // own type when they convert.
            try
            {
                if (oldValue is IConvertible && !(oldValue is string) && value is IConvertible)
                    value = Convert.ChangeType(value, oldValue.GetType());
            }
            catch
            {
            }
            return value;
        }

        #endregion
    }

    /// <summary>
    /// Adds nothing in this stub, so it is not virtual; the real FastObjectListView runs the list
    /// in virtual mode.
    /// </summary>
    public class FastObjectListView : ObjectListView
    {
    }
}
