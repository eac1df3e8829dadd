using System;
using System.Drawing;
using System.Windows.Forms;

namespace TagTool
{
    /// <summary>
    /// Test dialog for a barcode reader: Scan triggers one scan and the text box shows what was
    /// read once the scan has finished.
    /// </summary>
    public class frmReaderTest : Form
    {
        private Manager m_Manager;
        private DeviceReaderBarcode m_Reader;
        private Button btnScan;
        private TextBox tbxResult;
        private Timer tmrUpdate;

        public frmReaderTest(Manager manager, DeviceReader reader)
        {
            m_Manager = manager;
            // Null for any other reader type; Scan then does nothing.
            m_Reader = reader as DeviceReaderBarcode;

            Text = "Test " + reader.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(384, 140);

            btnScan = new Button();
            btnScan.Text = "Scan";
            btnScan.SetBounds(12, 12, 75, 23);
            btnScan.Click += btnScan_Click;

            tbxResult = new TextBox();
            tbxResult.Multiline = true;
            tbxResult.ReadOnly = true;
            tbxResult.SetBounds(12, 41, 360, 58);

            Button btnClose = new Button();
            btnClose.Text = "Close";
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.SetBounds(297, 107, 75, 23);

            Controls.AddRange(new Control[] { btnScan, tbxResult, btnClose });
            CancelButton = btnClose;

            tmrUpdate = new Timer();
            // The end of a scan is found by polling ScanRunning every 100 ms.
            tmrUpdate.Interval = 100;
            tmrUpdate.Tick += tmrUpdate_Tick;
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            if (m_Reader == null || !m_Reader.IsConnected)
                return;

            tbxResult.Text = "Scanning...";
            // Disabled until the tick sees the scan finished, so a second scan cannot start during
            // one.
            btnScan.Enabled = false;
            m_Reader.StartScan();
            tmrUpdate.Start();
        }

        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            // The timer is only started after m_Reader was checked, so it is not null here.
            if (m_Reader.ScanRunning)
                return;

            tmrUpdate.Stop();
            btnScan.Enabled = true;
            tbxResult.Text = m_Reader.LastScanData ?? "No barcode read.";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tmrUpdate.Dispose();
            base.Dispose(disposing);
        }
    }
}
