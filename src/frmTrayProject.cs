using System;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Edits a tray project's data and settings in place; OK applies the changes. The data of an
    /// existing project is shown read-only.
    /// </summary>
    public class frmTrayProject : Form
    {
        private PropertyListView plvData;
        private PropertyListView plvSettings;

        public frmTrayProject(TrayProjectData data, TrayProjectSettings settings, bool readOnly)
        {
            Text = "Tray Project";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 460);

            plvData = new PropertyListView();
            plvData.Dock = DockStyle.Fill;
            // Read-only covers only the data; the settings stay editable.
            plvData.Editable = !readOnly;
            plvData.SelectedObject = data;
            plvData.Error += plv_Error;

            plvSettings = new PropertyListView();
            plvSettings.Dock = DockStyle.Fill;
            plvSettings.Editable = true;
            plvSettings.SelectedObject = settings;
            plvSettings.Error += plv_Error;

            SplitContainer spcProject = new SplitContainer();
            spcProject.Dock = DockStyle.Fill;
            // Data above, settings below; the splitter distance is then a height.
            spcProject.Orientation = Orientation.Horizontal;
            // Sized before SplitterDistance is set, so the distance fits.
            spcProject.Size = new Size(420, 420);
            spcProject.SplitterDistance = 150;
            spcProject.Panel1.Controls.Add(plvData);
            spcProject.Panel2.Controls.Add(plvSettings);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.SetBounds(252, 8, 75, 23);
            btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // OK has no DialogResult; the handler sets it only after every change was applied.
            btnOk.Click += btnOk_Click;
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(333, 8, 75, 23);
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Size = new Size(420, 40);
            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Controls.Add(btnCancel);

            // Added before the bottom panel, so the panel docks first and the container fills what
            // is left.
            Controls.Add(spcProject);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Both are applied before the check, so a failure in the data still lets the settings
            // apply.
            plvData.ApplyChanges();
            plvSettings.ApplyChanges();
            // A value that could not be applied stays pending and keeps the dialog open.
            if (plvData.Properties.IsChanged || plvSettings.Properties.IsChanged)
                return;
            DialogResult = DialogResult.OK;
        }

        private void plv_Error(object sender, ExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
