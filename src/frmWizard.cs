using System;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Start-up wizard; OK continues into the program, Cancel ends it.
    /// </summary>
    public class frmWizard : Form
    {
        private Manager m_Manager;

        public frmWizard(Manager manager)
        {
            m_Manager = manager;

            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(384, 120);

            Label lblWelcome = new Label();
            lblWelcome.Text = "Welcome to " + Application.ProductName + ".\n\nConnect your devices and press OK to start.";
            lblWelcome.SetBounds(12, 12, 360, 60);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            // A button's DialogResult closes the modal dialog with that result, with no handler
            // needed.
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(216, 85, 75, 23);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(297, 85, 75, 23);

            Controls.AddRange(new Control[] { lblWelcome, btnOk, btnCancel });
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
