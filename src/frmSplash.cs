using System;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Splash window shown during start-up with the manager's current status.
    /// </summary>
    public class frmSplash : Form
    {
        private Manager m_Manager;
        private Label lblTitle;
        private Label lblStatus;

        public frmSplash(Manager manager)
        {
            m_Manager = manager;

            FormBorderStyle = FormBorderStyle.FixedSingle;
            // Without a control box the user cannot close the splash.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            ClientSize = new Size(360, 110);

            lblTitle = new Label();
            lblTitle.Text = Application.ProductName;
            lblTitle.Font = new Font(Font.FontFamily, 16, FontStyle.Bold);
            lblTitle.SetBounds(12, 16, 336, 36);

            lblStatus = new Label();
            lblStatus.SetBounds(12, 70, 336, 20);

            Controls.Add(lblTitle);
            Controls.Add(lblStatus);
            // Shows the status at once, before the first update.
            UpdateStatus();
        }

        public void UpdateStatus()
        {
            lblStatus.Text = m_Manager.Status;
            // Lets the label repaint while start-up work holds the UI thread; it also runs any
            // other queued messages.
            Application.DoEvents();
        }
    }
}
