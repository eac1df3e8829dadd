/*
 * Runs a dialog for arranging the views held in the manager's settings and the tabs inside each
 * view. The constructor fills Views with the result of Clone() for each settings view, and every
 * button and cell edit changes only that list, which callers read through the Views property.
 * Selecting a row in the views list calls UpdateSelectedView, which stores the row in
 * m_SelectedView, switches the toolbar buttons on or off, and loads that view's TabList into the
 * tabs list. The up and down buttons take their step from their Tag strings.
 */
using BrightIdeasSoftware;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    public partial class frmViewManager : System.Windows.Forms.Form
    {
        private Manager m_Manager;
        /// <summary>
        /// Set only by UpdateSelectedView; the edit, remove and tab-move handlers check it before
        /// acting.
        /// </summary>
        private View m_SelectedView;

        public List<View> Views { get; set; }

        public frmViewManager(Manager manager)
        {
            InitializeComponent();
            m_Manager = manager;

            Views = new List<View>();
            foreach (var item in m_Manager.Settings.Views)
            {
                Views.Add(item.Clone() as View);
            }

            olvViews.SmallImageList = m_Manager.Settings.ViewIcons;
            olcViewsName.AspectGetter = delegate (object x) { return (x as View).Name; };
            olcViewsName.AspectPutter = delegate (object x, object value) { (x as View).Name = Convert.ToString(value); };
            olcViewsName.ImageGetter = delegate (object x) { return (x as View).Icon; };
            olvViews.SetObjects(Views);

            olvTabs.SmallImageList = m_Manager.Settings.ViewIcons;
            // Binds each row's checkbox to the tab's Visible property by name, so ticking a row
            // writes straight to that tab.
            olvTabs.CheckedAspectName = "Visible";
            olcTabsName.AspectGetter = delegate (object x) { return (x as View.Tab).Id; };
            olcTabsName.ImageGetter = delegate (object x) { return (x as View.Tab).Icon; };

            if (Views.Count > 0)
            {
                // With no views, nothing is selected and the view buttons keep their disabled
                // designer state.
                olvViews.SelectedIndex = 0;
            }
        }

        private void UpdateViews()
        {
            olvViews.SetObjects(Views);
            // Reading the selection again after SetObjects keeps m_SelectedView and the buttons in
            // line with what the list now shows.
            UpdateSelectedView();
        }

        private void UpdateSelectedView()
        {
            m_SelectedView = olvViews.SelectedObject as View;
            var empty = m_SelectedView == null;
            // Only custom views can be renamed, removed, or have their tabs changed.
            var editable = !empty && m_SelectedView.IsCustom;
            tsbViewEdit.Enabled = editable;
            tsbViewRemove.Enabled = editable;
            tsbViewUp.Enabled = !empty;
            tsbViewDown.Enabled = !empty;
            gbxView.Text = !empty ? string.Format("View '{0}'", m_SelectedView.Name) : "";

            // Passing null empties the tabs list when no view is selected.
            olvTabs.SetObjects(!empty ? m_SelectedView.TabList : null);
            olvTabs.Enabled = editable;
            // Called directly because the newly loaded tabs may have no selection, and the move
            // buttons must follow that.
            olvTabs_SelectedIndexChanged(null, null);
        }

        private void olvViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelectedView();
        }

        private void tsbTabsUpDown_Click(object sender, EventArgs e)
        {
            View.Tab tab = olvTabs.SelectedObject as View.Tab;
            if ((m_SelectedView == null) || (tab == null)) return;
            int index = olvTabs.SelectedIndex;
            // Tag is "-1" or "1"; for example, a tab at index 2 with Tag "-1" gives a newindex of
            // 1.
            int newindex = index + Convert.ToInt16((sender as ToolStripItem).Tag);
            if ((newindex < 0) || (newindex >= olvTabs.Items.Count)) return;
            // Swaps the selected tab with its neighbour, and moves at either end are ignored.
            m_SelectedView.TabList[index] = m_SelectedView.TabList[newindex];
            m_SelectedView.TabList[newindex] = tab;
            olvTabs.SetObjects(m_SelectedView.TabList);
            // Selecting the tab again lets repeated clicks keep moving the same tab.
            olvTabs.SelectedObject = tab;
        }

        private void tsbViewUpDown_Click(object sender, EventArgs e)
        {
            View view = olvViews.SelectedObject as View;
            if (view == null) return;
            int newindex = olvViews.SelectedIndex + Convert.ToInt16((sender as ToolStripItem).Tag);
            if ((newindex < 0) || (newindex >= olvViews.Items.Count)) return;
            Views.Remove(view);
            // For a view at index 0 moving down, newindex is 1, so removing and reinserting swaps
            // it with the view below.
            Views.Insert(newindex, view);
            UpdateViews();
            olvViews.SelectedObject = view;
        }

        private void tsbViewEdit_Click(object sender, EventArgs e)
        {
            if ((m_SelectedView != null) && (m_SelectedView.IsCustom))
            {
                // Opens an in-place rename, and CellEditFinished then refreshes the group title.
                olvViews.StartCellEdit(olvViews.SelectedItem, 0);
            }
        }

        private void tsbViewRemove_Click(object sender, EventArgs e)
        {
            if ((m_SelectedView != null) && (m_SelectedView.IsCustom))
            {
                Views.Remove(olvViews.SelectedObject as View);
                UpdateViews();
            }
        }

        private void tsbViewAdd_Click(object sender, EventArgs e)
        {
            View view = new View("New", "Custom View", "Heart", true, null);
            Views.Add(view);
            UpdateViews();
            olvViews.SelectedObject = view;
            // A new view is selected and opened for renaming at once.
            olvViews.StartCellEdit(olvViews.SelectedItem, 0);
        }

        private void olvViews_CellEditFinished(object sender, CellEditEventArgs e)
        {
            UpdateSelectedView();
        }

        private void olvTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            tsbTabsUp.Enabled = olvTabs.SelectedObject != null;
            tsbTabsDown.Enabled = olvTabs.SelectedObject != null;
        }

    }
}
