using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Edits copies of the tray templates and their fields; OK replaces the manager's templates
    /// with the copies and saves them.
    /// </summary>
    public class frmTemplateEditor : Form
    {
        private Manager m_Manager;
        private List<Template> m_Templates;
        private TreeView tvwTemplates;
        private PropertyListView plvProperties;

        public frmTemplateEditor(Manager manager)
        {
            m_Manager = manager;
            m_Templates = new List<Template>();
            // Edits go to clones, so Cancel leaves the manager's templates untouched.
            foreach (Template item in m_Manager.TrayTemplates)
                m_Templates.Add(item.Clone() as Template);

            Text = "Tray Template Editor";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(640, 480);

            tvwTemplates = new TreeView();
            tvwTemplates.Dock = DockStyle.Fill;
            tvwTemplates.HideSelection = false;
            tvwTemplates.AfterSelect += tvwTemplates_AfterSelect;
            foreach (Template template in m_Templates)
            {
                // Node tags are a Template, then a List<Field> per field group, then each Field;
                // the add and remove buttons rely on these.
                TreeNode node = tvwTemplates.Nodes.Add(template.ToString());
                node.Tag = template;
                AddFieldsNode(node, "Tray Fields", template.TrayFields);
                AddFieldsNode(node, "Transponder Fields", template.TransponderFields);
            }
            tvwTemplates.ExpandAll();

            plvProperties = new PropertyListView();
            plvProperties.Dock = DockStyle.Fill;
            plvProperties.Editable = true;
            plvProperties.AlwaysApplyChanges = true;
            plvProperties.ChangesApplied += plvProperties_ChangesApplied;
            plvProperties.Error += (s, e) => MessageBox.Show(e.Exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            SplitContainer spcTemplates = new SplitContainer();
            spcTemplates.Dock = DockStyle.Fill;
            // Sized before SplitterDistance is set, as 240 would not fit the container's default
            // width.
            spcTemplates.Size = new Size(640, 440);
            spcTemplates.SplitterDistance = 240;
            spcTemplates.Panel1.Controls.Add(tvwTemplates);
            spcTemplates.Panel2.Controls.Add(plvProperties);

            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Size = new Size(640, 40);
            AddButton(pnlButtons, "Add Field", 12, AnchorStyles.Left, btnAddField_Click);
            AddButton(pnlButtons, "Remove Field", 93, AnchorStyles.Left, btnRemoveField_Click);
            AddButton(pnlButtons, "OK", 472, AnchorStyles.Right, btnOk_Click);
            Button btnCancel = AddButton(pnlButtons, "Cancel", 553, AnchorStyles.Right, null);
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;

            // The filled container is added before the bottom-docked panel, so the panel docks
            // first and the container fills only the space above it.
            Controls.Add(spcTemplates);
            Controls.Add(pnlButtons);
        }

        private Button AddButton(Panel panel, string text, int x, AnchorStyles anchor, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, 8, 75, 23);
            // Left or right anchoring keeps each button at its edge as the dialog resizes.
            button.Anchor = AnchorStyles.Top | anchor;
            if (click != null)
                button.Click += click;
            panel.Controls.Add(button);
            return button;
        }

        private void AddFieldsNode(TreeNode templateNode, string text, List<Field> fields)
        {
            TreeNode node = templateNode.Nodes.Add(text);
            node.Tag = fields;
            foreach (Field field in fields)
                node.Nodes.Add(field.ToString()).Tag = field;
        }

        private void tvwTemplates_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A field-list node's tag is no SettingsBase, so selecting it clears the view.
            plvProperties.SelectedObject = e.Node.Tag as SettingsBase;
        }

        private void plvProperties_ChangesApplied(object sender, EventArgs e)
        {
            // A renamed template or field shows its new name.
            if (tvwTemplates.SelectedNode != null && tvwTemplates.SelectedNode.Tag is SettingsBase)
                tvwTemplates.SelectedNode.Text = tvwTemplates.SelectedNode.Tag.ToString();
        }

        private void btnAddField_Click(object sender, EventArgs e)
        {
            TreeNode node = tvwTemplates.SelectedNode;
            // With a field selected, the new field goes to that field's list; a template node adds
            // nothing.
            if (node != null && node.Tag is Field)
                node = node.Parent;
            if (node == null || !(node.Tag is List<Field>))
                return;

            Field field = new Field("New Field", "", new RectangleF(0, 0, 20, 10));
            (node.Tag as List<Field>).Add(field);
            TreeNode fieldNode = node.Nodes.Add(field.ToString());
            fieldNode.Tag = field;
            tvwTemplates.SelectedNode = fieldNode;
        }

        private void btnRemoveField_Click(object sender, EventArgs e)
        {
            TreeNode node = tvwTemplates.SelectedNode;
            // A field node's parent always holds its List<Field>.
            if (node == null || !(node.Tag is Field))
                return;

            (node.Parent.Tag as List<Field>).Remove(node.Tag as Field);
            node.Remove();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Applies a pending edit first, so it reaches the copies before they replace the
            // originals.
            plvProperties.ApplyChanges();
            // Cleared and refilled, so the manager keeps the same list object.
            m_Manager.TrayTemplates.Clear();
            m_Manager.TrayTemplates.AddRange(m_Templates);
            m_Manager.SaveTrayTemplates();
            DialogResult = DialogResult.OK;
        }
    }
}
