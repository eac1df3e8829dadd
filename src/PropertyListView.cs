/*
 * Shows the properties of one or more SettingsBase objects as a grouped, editable grid built on
 * ObjectListView, with optional Changed and Description columns and a Retrieve/Apply/Discard
 * toolbar. Setting SelectedObject or SelectedObjects wraps the objects in a MultiPropertyList and
 * filters it by PropertyScope into the list the grid shows. Cell formatting colours values by
 * whether they are changed, read-only or differ between objects. An edit runs through
 * CellEditStarting, which picks or adjusts the editor control and caches the property and control,
 * then CellEditFinishing, which writes the value back and clears both caches, then
 * CellEditFinished, which may commit. Changes stay pending until ApplyChanges or DiscardChanges
 * commits or rejects them, each raising a cancellable event first and a notification after.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using BrightIdeasSoftware;

namespace TagTool
{
    public class PropertyListView : UserControl
    {

        #region Variables

        /// <summary>
        /// The objects being shown; null when nothing is selected. Only SetObjects replaces this
        /// array, and it rebuilds m_Properties from it at the same time.
        /// </summary>
        protected SettingsBase[] m_SelectedObjects { get; set; }
        protected Property.Scopes m_PropertyScope;
        /// <summary>
        /// Combined property list for every selected object, built in SetObjects; it holds pending
        /// changes until they are committed or rejected.
        /// </summary>
        protected MultiPropertyList m_Properties { get; set; }
        /// <summary>
        /// Subset of m_Properties whose scope passes PropertyScope; this is the exact list handed
        /// to the grid, so a refresh must reuse it rather than m_Properties.
        /// </summary>
        protected List<Property> m_FilteredProperties { get; set; }

        #endregion

        /// <summary>
        /// Property and control of the cell edit in progress, set in CellEditStarting and cleared
        /// in CellEditFinishing; the value-changed and button handlers read them, so they are only
        /// meaningful while an editor is open.
        /// </summary>
        protected Property m_EditProperty;
        protected Control m_EditControl;
        /// <summary>
        /// Bold copy of the name column font, created on first use in FormatCell and disposed in
        /// Dispose.
        /// </summary>
        protected Font m_BoldFont;

        #region Controls

        private IContainer components;
        private FastObjectListView olvProperties;
        private OLVColumn olcPropertiesField;
        private OLVColumn olcPropertiesValue;
        private OLVColumn olcPropertiesChanged;
        private ToolStrip tstToolbar;
        private ToolStripButton tsbRetrieve;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton tsbApply;
        private ToolStripButton tsbDiscard;
        private OLVColumn olcPropertiesDescription;

        #endregion

        #region Events

        /// <summary>
        /// The three events taking ChangesEventArgs can be cancelled by a handler through its
        /// Cancel flag; ChangesApplied and ChangesDiscarded only report what already happened.
        /// </summary>
        public event EventHandler<ChangesEventArgs> ChangesRetrieving;
        public event EventHandler<ChangesEventArgs> ChangesApplying;
        public event EventHandler<ChangesEventArgs> ChangesDiscarding;
        public event EventHandler ChangesApplied;
        public event EventHandler ChangesDiscarded;
        public event EventHandler<EditingEventArgs> EditStarting;
        public event EventHandler<EditingEventArgs> EditFinishing;
        public event EventHandler<ExceptionEventArgs> Error;

        #endregion

        #region Properties

        [Browsable(false)]
        public SettingsBase SelectedObject
        {
            // With several objects selected this returns only the first of them.
            get { return (m_SelectedObjects == null || m_SelectedObjects.Length == 0) ? null : m_SelectedObjects[0]; }
            // Assigning one object wraps it in a one-element array, so single and multiple
            // selection take the same path through SetObjects.
            set { SetObjects((value != null) ? new SettingsBase[] { value } : null); }
        }

        [Browsable(false)]
        public SettingsBase[] SelectedObjects
        {
            get { return m_SelectedObjects; }
            set { SetObjects(value); }
        }

        [Browsable(false)]
        public MultiPropertyList Properties
        {
            get { return m_Properties; }
        }

        [Browsable(false)]
        public List<Property> FilteredProperties
        {
            get { return m_FilteredProperties; }
        }

        [Category("General")]
        [Description("")]
        [DefaultValue(false)]
        public bool ShowToolbar
        {
            get { return tstToolbar.Visible; }
            set { tstToolbar.Visible = value; }
        }

        [Category("General")]
        [Description("")]
        [DefaultValue(false)]
        public bool Editable
        {
            // Any activation mode other than None counts as editable; setting true always chooses
            // single-click editing.
            get { return olvProperties.CellEditActivation != BrightIdeasSoftware.ObjectListView.CellEditActivateMode.None; }
            set { olvProperties.CellEditActivation = (value ? BrightIdeasSoftware.ObjectListView.CellEditActivateMode.SingleClick : BrightIdeasSoftware.ObjectListView.CellEditActivateMode.None); }
        }

        [Category("General")]
        [Description("")]
        [DefaultValue(false)]
        public bool AlwaysApplyChanges { get; set; }

        [Category("General")]
        [Description("")]
        [DefaultValue(false)]
        public bool ImmediatelyApplyControlChanges { get; set; }

        [Category("General")]
        [Description("")]
        [DefaultValue(Property.Scopes.Standard)]
        public Property.Scopes PropertyScope
        {
            get { return m_PropertyScope; }
            set
            {
                m_PropertyScope = value;
                // Refiltering at once means a scope change shows up without reselecting the
                // objects.
                UpdateFilteredProperties();
            }
        }

        [Category("Columns")]
        [Description("")]
        [DefaultValue(false)]
        public bool ShowChangedColumn
        {
            get { return olcPropertiesChanged.IsVisible; }
            set
            {
                olcPropertiesChanged.IsVisible = value;
                // ObjectListView only adds or removes a column after RebuildColumns, so IsVisible
                // alone would not show or hide it.
                olvProperties.RebuildColumns();
            }
        }

        [Category("Columns")]
        [Description("")]
        [DefaultValue(false)]
        public bool ShowDescriptionColumn
        {
            get { return olcPropertiesDescription.IsVisible; }
            set
            {
                olcPropertiesDescription.IsVisible = value;
                // Only one column should take the free width: the description column when shown,
                // otherwise the value column.
                olcPropertiesValue.FillsFreeSpace = !value;
                olvProperties.RebuildColumns();
            }
        }

        [Category("Appearance")]
        [Description("")]
        [DefaultValue(false)]
        public bool AutoResizeColumns { get; set; }

        [Category("Appearance")]
        [Description("")]
        public Color PropertyChangedColor { get; set; }

        [Category("Appearance")]
        [Description("")]
        public Color PropertyDifferingColor { get; set; }

        [Category("Appearance")]
        [Description("")]
        public Color NameColumnBackColor { get; set; }

        [Category("Appearance")]
        [Description("")]
        [DefaultValue("dd.MM.yyyy HH:mm:ss")]
        public string DateTimeFormat { get; set; }

        #endregion

        /// <summary>
        /// PropertyScope is set before any objects exist, so its setter runs the filter with a null
        /// list and leaves the grid empty.
        /// </summary>
        public PropertyListView()
        {
            InitializeComponent();

            PropertyChangedColor = Color.Red;
            PropertyDifferingColor = Color.Gray;
            NameColumnBackColor = Color.WhiteSmoke;
            PropertyScope = Property.Scopes.Standard;
            DateTimeFormat = "dd.MM.yyyy HH:mm:ss";

            // Properties column
            olcPropertiesField.AspectToStringConverter = (x) => (x as string).Trim();
            olcPropertiesField.AspectGetter = (x) => (x as Property).DisplayName;
            olcPropertiesField.GroupKeyGetter = (x) => (x as Property).Category;
            olcPropertiesField.GroupKeyToTitleConverter = (x) => (x as string).Trim();

            // Values column
            olcPropertiesValue.AspectToStringConverter = delegate (object x)
            {
                // Turns cell values into text: null shows as "?", a bool as "Yes" or "No", a
                // DateTime with DateTimeFormat, and anything else through Convert.ToString.
                if (x == null)
                    return "?";
                else if (x is bool)
                    return ((bool)x) ? "Yes" : "No";
                else if (x is DateTime)
                    return ((DateTime)x).ToString(DateTimeFormat);
                else
                    return Convert.ToString(x);
            };
            // A placeholder is shown only when the selected objects disagree and nothing was
            // entered yet; once a value is changed it is shown even though the objects first
            // differed.
            olcPropertiesValue.AspectGetter = delegate (object x)
            {
                Property property = x as Property;
                if (!property.IsChanged && !property.IsSame)
                    return "<differing values>";
                else
                    return property.Value;
            };

            // Checkbox whether the values have been changed column
            olcPropertiesChanged.AspectGetter = (x) => (x as Property).IsChanged;

            // Description column
            olcPropertiesDescription.AspectGetter = (x) => (x as Property).Description;

            // Groups
            olvProperties.ShowGroups = true;

            // Register cell editors
            ObjectListView.EditorRegistry.Register(typeof(bool), typeof(BoolCellEditor));
            // EditorRegistry is static, so these registrations are shared by every ObjectListView
            // in the process, not just this control.
            ObjectListView.EditorRegistry.Register(typeof(XmlColor), typeof(XmlColorEditor));
            ObjectListView.EditorRegistry.Register(typeof(SerializableFont), typeof(SerializableFontEditor));

            // Prevent the boolean property checkbox of selected rows disappearing
            olvProperties.UseCustomSelectionColors = true;
            // The selection colour is copied once here, so changing NameColumnBackColor later does
            // not change the colour of selected rows.
            olvProperties.SelectedBackColor = NameColumnBackColor;
            olvProperties.SelectedForeColor = olvProperties.ForeColor;
        }

        private void SetObjects(SettingsBase[] objects)
        {
            // The list gets the control's background colour unless that colour is Transparent.
            if (BackColor != Color.Transparent)
                olvProperties.BackColor = BackColor;

            m_SelectedObjects = objects;
            // A null array clears the property list, and UpdateFilteredProperties then clears the
            // grid.
            m_Properties = (m_SelectedObjects != null) ? new MultiPropertyList(m_SelectedObjects) : null;

            UpdateFilteredProperties();

            if (AutoResizeColumns)
                olvProperties.AutoResizeColumns();
        }

        private void UpdateFilteredProperties()
        {
            // Keeps non-null properties whose Scope does not compare greater than PropertyScope,
            // so a property with a scope equal to or below the current one is shown and a higher
            // one is hidden; with no property list the filtered list is null as well.
            m_FilteredProperties = (m_Properties != null) ? m_Properties.FindAll(p => (p != null && !(p.Scope > PropertyScope))) : null;
            olvProperties.SetObjects(m_FilteredProperties);
        }

        private void UpdateApplyDiscardButtons(bool forceChanged = false)
        {
            // forceChanged lets an edit that has just started enable Apply and Discard before any
            // value has actually changed in the list.
            bool anyChanged = forceChanged || (m_Properties != null && m_Properties.IsChanged);
            tsbApply.Enabled = anyChanged;
            tsbDiscard.Enabled = anyChanged;
        }


        /// <summary>
        /// Reads the values again from the objects but keeps the current filtered list, so the same
        /// rows are redrawn with fresh values.
        /// </summary>
        public void UpdatePropertyValues()
        {
            if (m_Properties != null)
                m_Properties.UpdateValues();

            olvProperties.SetObjects(m_FilteredProperties);
        }

        /// <summary>
        /// With silent set, the open cell editor is left alone and the list is not rebuilt, so an
        /// editor whose change triggered the commit stays open; specificProperty limits the commit
        /// to that one property.
        /// </summary>
        public void ApplyChanges(Property specificProperty = null, bool silent = false)
        {
            try
            {
                // Finish potential current edits
                if (!silent)
                    olvProperties.FinishCellEdit(false);

                // Apply changes
                if (m_Properties != null)
                {
                    // A handler that cancels stops the commit before anything is written, and the
                    // buttons and ChangesApplied are left untouched too.
                    if (ChangesApplying != null)
                    {
                        ChangesEventArgs e = new ChangesEventArgs(m_Properties);
                        ChangesApplying.Invoke(this, e);
                        if (e.Cancel)
                            return;
                    }

                    if (specificProperty == null)
                        m_Properties.CommitChanges();
                    else
                        specificProperty.CommitChanges();

                    // HACK: Rebuild list so colors are correct
                    if (!silent)
                        olvProperties.BuildList();
                }
                // This runs even with no objects selected, so the buttons are disabled and
                // ChangesApplied is raised in that case as well.
                UpdateApplyDiscardButtons(false);
                if (ChangesApplied != null)
                    ChangesApplied.Invoke(this, new EventArgs());
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by an event handler, goes to Error when it
                // has subscribers and is rethrown only when nobody listens.
                if (Error != null)
                    Error.Invoke(this, new ExceptionEventArgs(ex));
                else
                    throw;
            }
        }


        /// <summary>
        /// Ends any open cell edit first so its value is part of what gets discarded;
        /// ChangesDiscarded is raised only when there was a property list to reject.
        /// </summary>
        public void DiscardChanges()
        {
            // Finish potential current edits
            olvProperties.FinishCellEdit(false);

            // Discard changes
            if (m_Properties != null)
            {
                if (ChangesDiscarding != null)
                {
                    ChangesEventArgs e = new ChangesEventArgs(m_Properties);
                    ChangesDiscarding.Invoke(this, e);
                    if (e.Cancel)
                        return;
                }
                // RejectChanges acts on every pending change in the list at once; there is no
                // per-property discard.
                m_Properties.RejectChanges();
                if (ChangesDiscarded != null)
                    ChangesDiscarded.Invoke(this, new EventArgs());
            }

            UpdateApplyDiscardButtons(false);
        }

        #region Editing

        private void olvProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void tsbApply_Click(object sender, EventArgs e)
        {
            ApplyChanges(null);
        }

        private void tsbDiscard_Click(object sender, EventArgs e)
        {
            DiscardChanges();
        }

        /// <summary>
        /// Without a property list or a ChangesRetrieving handler the values are read again
        /// straight away.
        /// </summary>
        private void tsbRetrieve_Click(object sender, EventArgs e)
        {
            // ChangesRetrieving lets the host reload the objects; the values are then read again
            // from them, unless a handler cancels.
            if (m_Properties != null && ChangesRetrieving != null)
            {
                ChangesEventArgs args = new ChangesEventArgs(m_Properties);
                ChangesRetrieving.Invoke(this, args);
                if (args.Cancel)
                    return;
            }
            UpdatePropertyValues();
        }

        private void olvProperties_CellEditStarting(object sender, BrightIdeasSoftware.CellEditEventArgs e)
        {
            // Rows whose object is not a Property, and read-only properties, are never edited: the
            // edit is cancelled before any editor is set up.
            m_EditProperty = e.RowObject as Property;     // Cache variable
            if (m_EditProperty == null || m_EditProperty.Readonly)
            {
                e.Cancel = true;
                return;
            }

            #region Assign Custom Editor
            if (m_EditProperty.Editor != null && m_EditProperty.Editor.ControlType == typeof(ComboBox))
            {
                ComboBox combobox = new ComboBox();
                combobox.DropDownStyle = ComboBoxStyle.DropDownList;
                // Giving the combo box its own BindingContext keeps its selected position apart
                // from any other control bound to the same Values list.
                combobox.BindingContext = new BindingContext();

                combobox.DataSource = m_EditProperty.Editor.Values;
                // When all objects agree on a non-null value that item is selected; otherwise
                // index -1 opens the list with nothing chosen instead of the first entry.
                combobox.SelectedItem = (m_EditProperty.IsSame && m_EditProperty.Value != null) ? m_EditProperty.Value : null;
                combobox.SelectedIndex = (m_EditProperty.IsSame && m_EditProperty.Value != null) ? combobox.SelectedIndex : -1;
                combobox.Bounds = e.CellBounds;

                e.Control = combobox;
            }
            else if (m_EditProperty.Editor != null && m_EditProperty.Editor.ControlType == typeof(ButtonEditor))
            {
                ButtonEditor editor = new ButtonEditor(true);
                // When the objects disagree the editor starts with no value.
                editor.Value = (m_EditProperty.IsSame) ? m_EditProperty.Value : null;
                editor.ButtonClicked += Editor_ButtonClicked;
                e.Control = editor;
            }
            #endregion

            #region Bugfixes and value change hooking
            // Either one of the custom controls above or the editor ObjectListView chose for the
            // value type; the checks below adjust whichever it is.
            m_EditControl = e.Control;      // Cache variable
            if (m_EditControl is TextBox)
            {
                // Removing the handler before adding it keeps a TextBox that passes through here
                // more than once from ending up with the handler twice.
                m_EditControl.KeyDown -= new KeyEventHandler(M_EditControl_KeyDown);
                m_EditControl.KeyDown += new KeyEventHandler(M_EditControl_KeyDown);

                (m_EditControl as TextBox).SelectAll();
            }
            else if (m_EditControl is NumericUpDown)
            {
                NumericUpDown numericUpDown = (m_EditControl as NumericUpDown);
                numericUpDown.ValueChanged += EditControl_ValueChanged;

                // This shouldn't be necessary, but the NumericUpDown control is not immune to our stupidity
                if (m_EditProperty.MinValue != Single.MinValue)
                    numericUpDown.Minimum = Convert.ToDecimal(m_EditProperty.MinValue);
                if (m_EditProperty.MaxValue != Single.MaxValue)
                    numericUpDown.Maximum = Convert.ToDecimal(m_EditProperty.MaxValue);

                // Selects the control's text so typing replaces the old number.
                numericUpDown.Select(0, 100);
            }
            else if (m_EditControl is ComboBox)
                (m_EditControl as ComboBox).SelectedIndexChanged += EditControl_ValueChanged;
            else if (m_EditControl is CheckBox)
                (m_EditControl as CheckBox).CheckedChanged += EditControl_ValueChanged;
            else if (m_EditControl is ButtonEditor)
                m_EditControl.Bounds = e.CellBounds;
            #endregion

            #region EditStarting Callback
            if (EditStarting != null)
            {
                EditingEventArgs args = new EditingEventArgs(m_EditProperty);
                EditStarting.Invoke(this, args);
                // A handler can cancel the edit after the editor was prepared; the cancel flag is
                // passed straight on to ObjectListView.
                e.Cancel = args.Cancel;
                if (args.Cancel)
                    return;
            }
            #endregion

            // An unchanged property whose objects differ or whose value is null opens with an
            // empty editor, so no placeholder text is taken as input.
            if (!m_EditProperty.IsChanged)
            {
                if (!m_EditProperty.IsSame || m_EditProperty.Value == null)
                    e.Control.Text = null;
            }

            // Apply and Discard are enabled as soon as editing starts.
            UpdateApplyDiscardButtons(true);
        }

        private void M_EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
                return;

            // Ctrl+A selects all text; SuppressKeyPress keeps the key press from also reaching the
            // TextBox as input.
            if (e.Control && e.KeyCode == Keys.A)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                textbox.SelectAll();
            }
        }

        private void Editor_ButtonClicked(object sender, EventArgs e)
        {
            ButtonEditor buttonEditor = m_EditControl as ButtonEditor;
            if (m_EditProperty == null || m_EditProperty.Editor == null || buttonEditor == null)
                return;

            // Only the file-name editor type opens a dialog; for other editor types the button
            // does nothing. Editor.Format is used as the dialog filter, and cancelling leaves the
            // value as it was.
            if (m_EditProperty.Editor.Type == PropertyEditorType.FileName)
            {
                using (OpenFileDialog fileDialog = new OpenFileDialog())
                {
                    fileDialog.Filter = m_EditProperty.Editor.Format;
                    fileDialog.FileName = Convert.ToString(buttonEditor.Value);
                    if (fileDialog.ShowDialog() != DialogResult.OK)
                        return;

                    buttonEditor.Value = fileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Runs only with ImmediatelyApplyControlChanges set. A NumericUpDown decimal is converted
        /// to the type of the property's current value, so for an int property 7.0m is stored as 7;
        /// the property alone is then committed silently, so the editor stays open.
        /// </summary>
        private void EditControl_ValueChanged(object sender, EventArgs e)
        {
            if (ImmediatelyApplyControlChanges && m_EditProperty != null)
            {
                if (m_EditControl is NumericUpDown)
                    m_EditProperty.Value = Convert.ChangeType((m_EditControl as NumericUpDown).Value, m_EditProperty.Value.GetType());
                else if (m_EditControl is CheckBox)
                    m_EditProperty.Value = (m_EditControl as CheckBox).Checked;
                else if (m_EditControl is ComboBox)
                    m_EditProperty.Value = (m_EditControl as ComboBox).SelectedValue;
                ApplyChanges(m_EditProperty, true);
            }
        }

        /// <summary>
        /// A handler that cancels here keeps the edit open, so the cached property and control stay
        /// in place and the value is not written yet.
        /// </summary>
        private void olvProperties_CellEditFinishing(object sender, BrightIdeasSoftware.CellEditEventArgs e)
        {
            #region EditFinishing Callback
            if (EditFinishing != null)
            {
                EditingEventArgs args = new EditingEventArgs(m_EditProperty);
                EditFinishing.Invoke(this, args);
                e.Cancel = args.Cancel;
                if (args.Cancel)
                    return;
            }
            #endregion

            #region Unhook value change hooking
            // Only the NumericUpDown and CheckBox value-changed handlers are removed here.
            if (m_EditControl is NumericUpDown)
                (m_EditControl as NumericUpDown).ValueChanged -= EditControl_ValueChanged;
            else if (m_EditControl is CheckBox)
                (m_EditControl as CheckBox).CheckedChanged -= EditControl_ValueChanged;
            #endregion

            // The new value is stored when all objects agreed on a non-null value, or when the
            // editor returned a non-empty string. For example, with differing objects and the text
            // left empty nothing is written, so opening and closing the editor does not overwrite
            // them.
            if (m_EditProperty.IsSame && m_EditProperty.Value != null || !string.IsNullOrEmpty(e.NewValue as string))
                m_EditProperty.Value = e.NewValue;

            // Clearing the caches ends the edit for the value-changed and button handlers, which
            // return early once m_EditProperty is null.
            m_EditControl = null;
            m_EditProperty = null;

            UpdateApplyDiscardButtons(false);
        }

        private void olvProperties_CellEditFinished(object sender, BrightIdeasSoftware.CellEditEventArgs e)
        {
            // CellEditFinishing has already cleared m_EditProperty when it ran through, so the
            // argument is then null and ApplyChanges commits the whole list.
            if (AlwaysApplyChanges || ImmediatelyApplyControlChanges)
                ApplyChanges(m_EditProperty, false);
        }

        #endregion

        private void olvProperties_FormatCell(object sender, BrightIdeasSoftware.FormatCellEventArgs e)
        {
            // The name cell uses the bold font and name background; value colours go by priority:
            // read-only grey first, then changed, then differing between objects.
            Property property = e.Model as Property;

            if (e.Column == olcPropertiesField)
            {
                if (!property.IsCommon)
                    e.SubItem.ForeColor = PropertyDifferingColor;

                e.SubItem.BackColor = NameColumnBackColor;
                // The bold font is built from the first cell's font and reused for every later
                // cell.
                e.SubItem.Font = m_BoldFont ?? (m_BoldFont = new Font(e.SubItem.Font, FontStyle.Bold));
            }
            else if (e.Column == olcPropertiesValue)
            {
                if (property.Readonly)
                    e.SubItem.ForeColor = Color.Gray;
                else if (property.IsChanged)
                    e.SubItem.ForeColor = PropertyChangedColor;
                else if (!property.IsSame)
                    e.SubItem.ForeColor = PropertyDifferingColor;
            }
            else if (e.Column == olcPropertiesDescription)
            {
                e.SubItem.ForeColor = Color.Gray;
            }

        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The bold font is owned by this control and is not part of components, so it is
            // disposed separately.
            if (disposing && m_BoldFont != null)
                m_BoldFont.Dispose();
        }

        /// <summary>
        /// Only the Field and Value columns are added to Columns at first; Changed and Description
        /// sit in AllColumns hidden until their IsVisible is set and RebuildColumns runs.
        /// UseCellFormatEvents must stay true or olvProperties_FormatCell never runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.olvProperties = new BrightIdeasSoftware.FastObjectListView();
            this.olcPropertiesField = new BrightIdeasSoftware.OLVColumn();
            this.olcPropertiesValue = new BrightIdeasSoftware.OLVColumn();
            this.olcPropertiesChanged = new BrightIdeasSoftware.OLVColumn();
            this.olcPropertiesDescription = new BrightIdeasSoftware.OLVColumn();
            this.tstToolbar = new System.Windows.Forms.ToolStrip();
            this.tsbRetrieve = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbApply = new System.Windows.Forms.ToolStripButton();
            this.tsbDiscard = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.olvProperties)).BeginInit();
            this.tstToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // olvProperties
            // 
            this.olvProperties.AllColumns.Add(this.olcPropertiesField);
            this.olvProperties.AllColumns.Add(this.olcPropertiesValue);
            this.olvProperties.AllColumns.Add(this.olcPropertiesChanged);
            this.olvProperties.AllColumns.Add(this.olcPropertiesDescription);
            this.olvProperties.AlternateRowBackColor = System.Drawing.Color.WhiteSmoke;
            this.olvProperties.BackColor = System.Drawing.SystemColors.Window;
            this.olvProperties.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.olvProperties.CellEditUseWholeCell = false;
            this.olvProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcPropertiesField,
            this.olcPropertiesValue});
            this.olvProperties.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvProperties.GridLines = true;
            this.olvProperties.HasCollapsibleGroups = false;
            this.olvProperties.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.olvProperties.HideSelection = false;
            this.olvProperties.Location = new System.Drawing.Point(0, 0);
            this.olvProperties.MultiSelect = false;
            this.olvProperties.Name = "olvProperties";
            this.olvProperties.RowHeight = 22;
            this.olvProperties.ShowGroups = false;
            this.olvProperties.Size = new System.Drawing.Size(328, 276);
            this.olvProperties.SpaceBetweenGroups = 5;
            this.olvProperties.TabIndex = 28;
            this.olvProperties.UseCellFormatEvents = true;
            this.olvProperties.UseCompatibleStateImageBehavior = false;
            this.olvProperties.View = System.Windows.Forms.View.Details;
            this.olvProperties.VirtualMode = true;
            this.olvProperties.CellEditFinished += new BrightIdeasSoftware.CellEditEventHandler(this.olvProperties_CellEditFinished);
            this.olvProperties.CellEditFinishing += new BrightIdeasSoftware.CellEditEventHandler(this.olvProperties_CellEditFinishing);
            this.olvProperties.CellEditStarting += new BrightIdeasSoftware.CellEditEventHandler(this.olvProperties_CellEditStarting);
            this.olvProperties.FormatCell += new System.EventHandler<BrightIdeasSoftware.FormatCellEventArgs>(this.olvProperties_FormatCell);
            // 
            // olcPropertiesField
            // 
            this.olcPropertiesField.IsEditable = false;
            this.olcPropertiesField.MinimumWidth = 50;
            this.olcPropertiesField.Text = "Field";
            this.olcPropertiesField.Width = 154;
            // 
            // olcPropertiesValue
            // 
            this.olcPropertiesValue.CellEditUseWholeCell = true;
            this.olcPropertiesValue.FillsFreeSpace = true;
            this.olcPropertiesValue.Groupable = false;
            this.olcPropertiesValue.MinimumWidth = 50;
            this.olcPropertiesValue.Text = "Value";
            this.olcPropertiesValue.Width = 160;
            // 
            // olcPropertiesChanged
            // 
            this.olcPropertiesChanged.CheckBoxes = true;
            this.olcPropertiesChanged.DisplayIndex = 2;
            this.olcPropertiesChanged.Groupable = false;
            this.olcPropertiesChanged.IsEditable = false;
            this.olcPropertiesChanged.IsVisible = false;
            this.olcPropertiesChanged.Width = 30;
            // 
            // olcPropertiesDescription
            // 
            this.olcPropertiesDescription.DisplayIndex = 2;
            this.olcPropertiesDescription.FillsFreeSpace = true;
            this.olcPropertiesDescription.Groupable = false;
            this.olcPropertiesDescription.IsEditable = false;
            this.olcPropertiesDescription.IsVisible = false;
            this.olcPropertiesDescription.Sortable = false;
            this.olcPropertiesDescription.WordWrap = true;
            // 
            // tstToolbar
            // 
            this.tstToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRetrieve,
            this.toolStripSeparator7,
            this.tsbApply,
            this.tsbDiscard});
            this.tstToolbar.Location = new System.Drawing.Point(0, 0);
            this.tstToolbar.Name = "tstToolbar";
            this.tstToolbar.Size = new System.Drawing.Size(328, 25);
            this.tstToolbar.TabIndex = 30;
            this.tstToolbar.Visible = false;
            // 
            // tsbRetrieve
            // 
            this.tsbRetrieve.Image = global::TagTool.Properties.Resources.arrow_refresh;
            this.tsbRetrieve.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRetrieve.Name = "tsbRetrieve";
            this.tsbRetrieve.Size = new System.Drawing.Size(69, 22);
            this.tsbRetrieve.Text = "Retrieve";
            this.tsbRetrieve.Click += new System.EventHandler(this.tsbRetrieve_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbApply
            // 
            this.tsbApply.Enabled = false;
            this.tsbApply.Image = global::TagTool.Properties.Resources.accept;
            this.tsbApply.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbApply.Name = "tsbApply";
            this.tsbApply.Size = new System.Drawing.Size(107, 22);
            this.tsbApply.Text = "Apply Changes";
            this.tsbApply.Click += new System.EventHandler(this.tsbApply_Click);
            // 
            // tsbDiscard
            // 
            this.tsbDiscard.Enabled = false;
            this.tsbDiscard.Image = global::TagTool.Properties.Resources.cancel;
            this.tsbDiscard.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDiscard.Name = "tsbDiscard";
            this.tsbDiscard.Size = new System.Drawing.Size(115, 22);
            this.tsbDiscard.Text = "Discard Changes";
            this.tsbDiscard.Click += new System.EventHandler(this.tsbDiscard_Click);
            // 
            // PropertyListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.olvProperties);
            this.Controls.Add(this.tstToolbar);
            this.Name = "PropertyListView";
            this.Size = new System.Drawing.Size(328, 276);
            ((System.ComponentModel.ISupportInitialize)(this.olvProperties)).EndInit();
            this.tstToolbar.ResumeLayout(false);
            this.tstToolbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Cell Editors

        /// <summary>
        /// Bool editor as a drop-down: it shows "No" and "Yes" and binds the Key member, false or
        /// true, as the value, matching the Yes/No text of the value column.
        /// </summary>
        internal class BoolCellEditor : ComboBox
        {
            public BoolCellEditor()
                : base()
            {
                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.DisplayMember = "Description";
                this.ValueMember = "Key";
                ArrayList theItems = new ArrayList();
                theItems.Add(new ComboBoxItem(false, "No"));
                theItems.Add(new ComboBoxItem(true, "Yes"));
                this.DataSource = theItems;
            }
        }

        /// <summary>
        /// Button editor that opens a colour dialog showing the current colour; the cast requires
        /// Value to hold an XmlColor, and cancelling keeps the old value.
        /// </summary>
        internal class XmlColorEditor : ButtonEditor
        {
            public XmlColorEditor()
                : base(false)
            {
                this.ButtonClicked += XmlColorEditor_ButtonClicked;
            }

            private void XmlColorEditor_ButtonClicked(object sender, EventArgs e)
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = (XmlColor)this.Value;
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;

                    this.Value = new XmlColor(dialog.Color);
                }
            }
        }

        /// <summary>
        /// Button editor that opens a font dialog and stores the chosen font as a SerializableFont;
        /// cancelling keeps the old value.
        /// </summary>
        internal class SerializableFontEditor : ButtonEditor
        {
            public SerializableFontEditor()
                : base(false)
            {
                this.ButtonClicked += FontEditor_ButtonClicked;
            }

            private void FontEditor_ButtonClicked(object sender, EventArgs e)
            {
                using (FontDialog dialog = new FontDialog())
                {
                    dialog.Font = this.Value as SerializableFont;
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;

                    this.Value = new SerializableFont(dialog.Font);
                }
            }
        }

        #endregion

    }



    #region Event Classes

    /// <summary>
    /// Passed to the cancellable change events; the control reads Cancel back after the handlers
    /// return and stops when any of them set it.
    /// </summary>
    public class ChangesEventArgs : EventArgs
    {
        protected MultiPropertyList m_Properties;

        public MultiPropertyList Properties
        {
            get { return m_Properties; }
        }

        public bool Cancel { get; set; }

        public ChangesEventArgs(MultiPropertyList properties)
        {
            m_Properties = properties;
        }
    }

    /// <summary>
    /// Carries the property being edited; setting Cancel stops the edit from starting or from
    /// finishing.
    /// </summary>
    public class EditingEventArgs : EventArgs
    {
        protected Property m_Property;

        public Property Property
        {
            get { return m_Property; }
        }

        public bool Cancel { get; set; }

        public EditingEventArgs(Property property)
        {
            m_Property = property;
        }
    }

    /// <summary>
    /// Carries an exception caught in ApplyChanges to Error handlers instead of letting it be
    /// thrown.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        protected Exception m_Exception;

        public Exception Exception
        {
            get { return m_Exception; }
        }

        public ExceptionEventArgs(Exception exception)
        {
            m_Exception = exception;
        }
    }

    #endregion
}
