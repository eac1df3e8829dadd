/*
 * Shows a reader's console output in a tool window and lets the user run its configuration-write
 * mode. A timer polls the reader on the UI thread. On each tick it shows or hides the leave button
 * according to the reader's writing state. It moves lines from the reader's shared ConsoleOutput
 * queue into the list, but only while this form's update flag and the reader's writing state are
 * both set. The Tools menu item asks for confirmation and checks the connection before
 * EnterUpdateMode starts the write, and the leave button or closing the form calls
 * LeaveUpdateMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TagTool;

namespace TagTool
{
  public class frmConsole : Form
  {
    private DeviceReaderActiveAscii m_Reader = null;
    /// <summary>
    /// When true, AddDataLine keeps only lines starting with "ACK", ignoring case; other lines are
    /// dropped and not kept anywhere.
    /// </summary>
    private bool m_FilterOutput = true;
    /// <summary>
    /// Set only by EnterUpdateMode and cleared by LeaveUpdateMode; while false, the timer leaves
    /// queued output untouched.
    /// </summary>
    private bool m_UpdateOutput = false;

    /// <summary>
    /// Creates and initializes the new frmConsole object.
    /// </summary>
    public frmConsole(DeviceReaderActiveAscii reader)
    {
      InitializeComponent();

      m_Reader = reader;
      this.Text = "Console Window for " + m_Reader.ToString();
      tslStatusText.Text = "Connected to " + m_Reader.ToString();
    }

    /// <summary>
    /// Adds a new line to the output.
    /// </summary>
    private void AddDataLine(string line)
    {
      // Example: with filtering on, "ack ok" is added but "ERR 5" is discarded.
      if (!m_FilterOutput || line.StartsWith("ACK", StringComparison.OrdinalIgnoreCase))
        lbxData.Items.Add(line);
    }

    private void EnterUpdateMode()
    {
      // Returns without feedback; the menu handler checks the same condition first so the user
      // gets a message.
      if ((m_Reader == null) || (!m_Reader.IsConnected))
        return;

      tslStatusText.Text = "ActivePro configuration update is ACTIVE";
      m_Reader.StartWriteConfig();
      m_UpdateOutput = true;
    }
    private void LeaveUpdateMode()
    {
      // The flag is cleared first so later ticks stop showing output. StopWriteConfig runs even if
      // update mode was never entered, as on every form close.
      m_UpdateOutput = false;
      if (m_Reader != null)
        m_Reader.StopWriteConfig();
      tslStatusText.Text = "ActivePro configuration update finished";
    }

    private void tsbClear_Click(object sender, EventArgs e)
    {
      lbxData.Items.Clear();
    }

    private void tsbCopy_Click(object sender, EventArgs e)
    {
      if (lbxData.Items.Count == 0)
        return;

      // CopyTo into a string array needs every item to be a string, which holds because
      // AddDataLine adds only strings.
      var lines = new string[lbxData.Items.Count];
      lbxData.Items.CopyTo(lines, 0);

      Clipboard.Clear();
      // Runs only when the list is non-empty, so an empty list leaves the clipboard as it was.
      Clipboard.SetText(String.Join(Environment.NewLine, lines));
    }

    private void updateActiveProTransponderConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show("You are going to update your ActivePro transponder configuration data.\n\n" +
       "WARNING: This feature is for internal use only. Use ONLY when advised by " +
          TagTool.Properties.Resources.RR_NameLong + "\n\n" +
          " - Use ONLY for ActivePro (red) transponders. ActiveBasic " +
          "(blue) and ActiveMotor (gray) transponders will be damaged! - Update one transponder at a time, not multiple " +
          "transponders together.\n - Make sure to have the most recent firmware on your ActiveBox, and that there is no other box on the " +
          "same channel in range.\n - Do not disconnect the ActiveBox while being in update mode. When done, leave the update mode with the Finish button.\n\n" +
          "Do you want to continue?",
        "ActivePro Transponder Configuration Update", MessageBoxButtons.OKCancel,
        MessageBoxIcon.Warning) != DialogResult.OK)
        return;

      if ((m_Reader == null) || (!m_Reader.IsConnected))
      {
        MessageBox.Show("No ActiveBox connected!", this.ProductName, MessageBoxButtons.OK,
          MessageBoxIcon.Warning);
        return;
      }
      EnterUpdateMode();
    }
    private void tsbStop_Click(object sender, EventArgs e)
    {
      LeaveUpdateMode();
    }

    private void frmConsole_FormClosing(object sender, FormClosingEventArgs e)
    {
      LeaveUpdateMode();
    }

    private void tmrUpdate_Tick(object sender, EventArgs e)
    {
      if (m_Reader == null)
        return;

      // Visibility follows the reader's state on every tick, not m_UpdateOutput.
      tsbLeaveUpdateMode.Visible = m_Reader.IsWritingConfig;

      // The count check outside the lock is only a quick pre-check; the loop rechecks the count
      // while holding the lock.
      if ((m_Reader.ConsoleOutput.Count > 0) && m_UpdateOutput && m_Reader.IsWritingConfig)
      {
        try
        {
          // Redrawing is suspended during the bulk add, and the catch calls EndUpdate so an
          // exception does not leave the list unpainted.
          lbxData.BeginUpdate();
          // The reader's worker adds to the queue under the same lock.
          lock (m_Reader.ConsoleOutput)
            while (m_Reader.ConsoleOutput.Count > 0)
              AddDataLine(m_Reader.ConsoleOutput.Dequeue());
          lbxData.EndUpdate();
          // Selecting the last item scrolls to the newest line; an empty list gives index -1,
          // which clears the selection.
          lbxData.SelectedIndex = lbxData.Items.Count - 1;
        }
        catch { lbxData.EndUpdate(); }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lbxData = new System.Windows.Forms.ListBox();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.tsbClear = new System.Windows.Forms.ToolStripButton();
      this.tsbCopy = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbMainTools = new System.Windows.Forms.ToolStripDropDownButton();
      this.updateActiveProTransponderConfigurationToolStripMenuItem = 
        new System.Windows.Forms.ToolStripMenuItem();
      this.tsbLeaveUpdateMode = new System.Windows.Forms.ToolStripButton();
      this.sstStatus = new System.Windows.Forms.StatusStrip();
      this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
      this.tslStatusText = new System.Windows.Forms.ToolStripStatusLabel();
      this.toolStrip1.SuspendLayout();
      this.sstStatus.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbxData
      // 
      this.lbxData.BackColor = System.Drawing.Color.Black;
      this.lbxData.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbxData.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, 
        System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lbxData.ForeColor = System.Drawing.Color.White;
      this.lbxData.FormattingEnabled = true;
      this.lbxData.ItemHeight = 16;
      this.lbxData.Location = new System.Drawing.Point(0, 25);
      this.lbxData.Name = "lbxData";
      this.lbxData.Size = new System.Drawing.Size(726, 417);
      this.lbxData.TabIndex = 0;
      // 
      // toolStrip1
      // 
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbClear,
            this.tsbCopy,
            this.toolStripSeparator1,
            this.tsbMainTools,
            this.tsbLeaveUpdateMode});
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(726, 25);
      this.toolStrip1.TabIndex = 1;
      this.toolStrip1.Text = "toolStrip1";
      // 
      // tsbClear
      // 
      this.tsbClear.Image = global::TagTool.Properties.Resources.page_white;
      this.tsbClear.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbClear.Name = "tsbClear";
      this.tsbClear.Size = new System.Drawing.Size(54, 22);
      this.tsbClear.Text = "&Clear";
      this.tsbClear.Click += new System.EventHandler(this.tsbClear_Click);
      // 
      // tsbCopy
      // 
      this.tsbCopy.Image = global::TagTool.Properties.Resources.page_copy;
      this.tsbCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbCopy.Name = "tsbCopy";
      this.tsbCopy.Size = new System.Drawing.Size(55, 22);
      this.tsbCopy.Text = "C&opy";
      this.tsbCopy.Click += new System.EventHandler(this.tsbCopy_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // tsbMainTools
      // 
      this.tsbMainTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateActiveProTransponderConfigurationToolStripMenuItem});
      this.tsbMainTools.Image = global::TagTool.Properties.Resources.wrench;
      this.tsbMainTools.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbMainTools.Name = "tsbMainTools";
      this.tsbMainTools.Size = new System.Drawing.Size(64, 22);
      this.tsbMainTools.Text = "&Tools";
      // 
      // updateActiveProTransponderConfigurationToolStripMenuItem
      // 
      this.updateActiveProTransponderConfigurationToolStripMenuItem.Name = "updateActiveProTransponderConfigurationToolStripMenuItem";
      this.updateActiveProTransponderConfigurationToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
      this.updateActiveProTransponderConfigurationToolStripMenuItem.Text = 
        "Update ActivePro Transponder Config";
      this.updateActiveProTransponderConfigurationToolStripMenuItem.Click += new System.EventHandler(
        this.updateActiveProTransponderConfigurationToolStripMenuItem_Click);
      // 
      // tsbLeaveUpdateMode
      // 
      this.tsbLeaveUpdateMode.Image = global::TagTool.Properties.Resources.control_stop;
      this.tsbLeaveUpdateMode.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbLeaveUpdateMode.Name = "tsbLeaveUpdateMode";
      this.tsbLeaveUpdateMode.Size = new System.Drawing.Size(132, 22);
      this.tsbLeaveUpdateMode.Text = "&Leave Update Mode";
      this.tsbLeaveUpdateMode.Visible = false;
      this.tsbLeaveUpdateMode.Click += new System.EventHandler(this.tsbStop_Click);
      // 
      // sstStatus
      // 
      this.sstStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslStatusText});
      this.sstStatus.Location = new System.Drawing.Point(0, 442);
      this.sstStatus.Name = "sstStatus";
      this.sstStatus.Size = new System.Drawing.Size(726, 22);
      this.sstStatus.TabIndex = 2;
      // 
      // tmrUpdate
      // 
      this.tmrUpdate.Enabled = true;
      this.tmrUpdate.Tick += new System.EventHandler(this.tmrUpdate_Tick);
      // 
      // tslStatusText
      // 
      this.tslStatusText.Name = "tslStatusText";
      this.tslStatusText.Size = new System.Drawing.Size(42, 17);
      this.tslStatusText.Text = "Ready.";
      // 
      // frmConsole
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(726, 464);
      this.Controls.Add(this.lbxData);
      this.Controls.Add(this.sstStatus);
      this.Controls.Add(this.toolStrip1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.Name = "frmConsole";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Debug Window";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConsole_FormClosing);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.sstStatus.ResumeLayout(false);
      this.sstStatus.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ListBox lbxData;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripDropDownButton tsbMainTools;
    private System.Windows.Forms.ToolStripMenuItem updateActiveProTransponderConfigurationToolStripMenuItem;
    private System.Windows.Forms.StatusStrip sstStatus;
    private System.Windows.Forms.ToolStripButton tsbClear;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton tsbCopy;
    private System.Windows.Forms.ToolStripButton tsbLeaveUpdateMode;
    /// <summary>
    /// Enabled during InitializeComponent, so polling begins as soon as the form exists.
    /// </summary>
    private System.Windows.Forms.Timer tmrUpdate;
    private System.Windows.Forms.ToolStripStatusLabel tslStatusText;
  }
}
