/*
 * Keeps the main window in step with the manager object `m_Manager` and the connected hardware.
 * The form stays hidden in the system tray until ShowForm allows it to appear. A registered window
 * message lets a second launch bring an existing instance forward, and device-change notifications
 * start a delayed device refresh. A self-restarting read timer drives the interface: each tick
 * asks the manager to process detections, then pushes new or changed detections, tags,
 * participants, devices and wireless readers into the lists and status bar. Toolbar handlers
 * export lists, pack and flash firmware, assign bib numbers and run tray scans, which may print
 * the current tray through Pd_PrintPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.XPath;

using BrightIdeasSoftware;
using System.Drawing.Printing;
using System.Threading;

namespace TagTool
{
    public partial class frmMain : Form
    {
        #region Visibility / Activation Stuff

        /// <summary>
        /// Gate for SetVisibleCore. While false, every request to make the form visible is turned
        /// into a hide, so the window starts hidden. Only ShowForm sets it, and no shown code sets
        /// it back to false.
        /// </summary>
        bool m_AllowShowForm;

        /// <summary>
        /// Sets the flag before Show, because Show goes through SetVisibleCore and would otherwise
        /// be turned into a hide. Restoring the Normal state undoes a minimize-to-tray, and
        /// Activate brings the window to the front.
        /// </summary>
        void ShowForm()
        {
            m_AllowShowForm = true;
            Show();
            WindowState = FormWindowState.Normal;
            Activate();
        }

        /// <summary>
        /// Only passes the caller's value through once m_AllowShowForm is true; before that the
        /// base call always receives false.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(m_AllowShowForm ? value : false);
        }


        /// <summary>
        /// RegisterWindowMessage returns the same message id for the same string in every process
        /// of the session, so separate instances agree on the id without sharing state.
        /// </summary>
        const string MESSAGE_ACTIVATE = "{447500DC-7C76-47fa-83CC-786392A00E6F}";
        uint m_MessageActivate = WinAPI.RegisterWindowMessage(MESSAGE_ACTIVATE);

        /// <summary>
        /// Calls the base handler first, so default processing always happens before the two extra
        /// cases below.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // tmrHardwareChanged is only started here and stops itself on its first tick. Several
            // device notifications that arrive before that tick therefore lead to a single
            // UpdateDevices call.
            if (m.Msg == 0x219/*WM_DEVICECHANGE*/)
            {
                // For WM_DEVICECHANGE the event type is carried in WParam, not LParam. 0x8000 and
                // 0x8004 are the arrival and removal-complete event codes.
                int eventType = (int)m.WParam;
                if (eventType == 0x8000 || eventType == 0x8004)
                {
                    // Device Arrival or Device Removal

                    tmrHardwareChanged.Start();
                }
            }
            else if (m.Msg == m_MessageActivate)
            {
                // Returning 1 tells the sender an instance handled the request;
                // ActivateRunningApplication checks exactly that value.
                ShowForm();
                m.Result = new IntPtr(1);
            }
        }


        /// <summary>
        /// Static, so it can be called before any frmMain exists. It broadcasts the registered
        /// message to all top-level windows and reports true only when the result equals the 1 set
        /// by WndProc in a running instance.
        /// </summary>
        public static bool ActivateRunningApplication()
        {
            uint WM_SHOWME = WinAPI.RegisterWindowMessage(MESSAGE_ACTIVATE);
            var res = WinAPI.SendMessage(WinAPI.HWND_BROADCAST, WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
            return res == new IntPtr(1);
        }

        #endregion
        #region ObjectListView Callbacks

        /// <summary>
        /// Returns an empty string for anything that is not a Voltage. Otherwise it appends "
        /// (low!)" when the value is below MinBatteryVoltage, e.g. 2.8 V against a minimum of 3.0 V
        /// gets the suffix.
        /// </summary>
        public string VoltageFormatter(object x)
        {
            Voltage voltage = x as Voltage;
            if (voltage == null) return "";
            return voltage.ToString() + (voltage.ValueVolts < m_Manager.Settings.General.MinBatteryVoltage ? " (low!)" : "");
        }

        /// <summary>
        /// Uses the plain ToString text without the low marker, so equal voltages fall into one
        /// group whatever the battery threshold says.
        /// </summary>
        public object VoltageGroupKeyGetter(object x)
        {
            Voltage voltage = x as Voltage;
            if (voltage == null) return "";
            return voltage.ToString();
        }

        /// <summary>
        /// Takes the transponder id from whichever model type is shown and groups by Tag.GetPrefix
        /// of it. Other types fall back to the prefix of an empty string.
        /// </summary>
        public object TransponderIdGroupKeyGetter(object x)
        {
            string id = "";
            if (x is Detection) id = (x as Detection).TransponderId;
            else if (x is Tag) id = (x as Tag).Id;
            else if (x is Participant) id = (x as Participant).TransponderId;
            return TagTool.Tag.GetPrefix(id);
        }

        /// <summary>
        /// Resolves the participant through the detection's tag, the tag itself, or the
        /// participant. A detection without a tag, or a participant without a Range, goes into the
        /// empty-string group.
        /// </summary>
        public object BibNumGroupKeyGetter(object x)
        {
            Participant participant = null;
            if (x is Detection && (x as Detection).Tag != null) participant = (x as Detection).Tag.Participant;
            else if (x is Tag) participant = (x as Tag).Participant;
            else if (x is Participant) participant = x as Participant;
            if (participant == null || participant.Range == null) return "";
            return participant.Range.ToString();
        }

        #endregion
        #region Other Private Functions

        /// <summary>
        /// Refreshes the participant and tray lists only when the manager reports that a project
        /// was created; on false the views are left untouched.
        /// </summary>
        bool CreateNewTrayProject(bool showDialog = false)
        {
            if (!m_Manager.CreateNewTrayProject(showDialog)) return false;

            UpdateParticipantList();
            UpdateTrayList();
            return true;
        }

        #endregion
        #region Views

        /// <summary>
        /// Recomputes trays before rebinding so the list shows current data, then reselects the
        /// project's current tray. UpdateTrayView sets the same selection again and refreshes
        /// buttons and the preview.
        /// </summary>
        private void UpdateTrayList()
        {
            m_Manager.Project.UpdateTrays();
            olvTrayList.SetObjects(m_Manager.Project.Trays);

            olvTrayList.SelectedObject = m_Manager.Project.CurrentTray;

            UpdateTrayView();
        }

        /// <summary>
        /// Removes only menu entries whose Tag is set, which are the view entries this method adds;
        /// entries with a null Tag stay. The loop runs backwards so RemoveAt does not shift items
        /// not yet visited.
        /// </summary>
        private void UpdateViewList()
        {
            for (int i = tmiView.DropDownItems.Count - 1; i >= 0; i--) if (tmiView.DropDownItems[i].Tag != null) tmiView.DropDownItems.RemoveAt(i);

            ToolStripMenuItem defItem = null;

            // Inserting at n places the views first, in settings order, ahead of the fixed entries
            // that were kept.
            int n = 0;
            foreach (View view in m_Manager.Settings.Views)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(view.Name);
                item.Tag = view;
                item.Checked = view.IsActive;
                item.Click += tmiView_Click;
                if (m_Manager.Settings.ViewIcons.Images.ContainsKey(view.Icon)) item.Image = m_Manager.Settings.ViewIcons.Images[view.Icon];

                tmiView.DropDownItems.Insert(n++, item);

                // defItem ends as the last checked view, or the first view when none is checked.
                // It is then applied as if clicked.
                if (defItem == null || item.Checked) defItem = item;
            }

            tmiView_Click(defItem, null);
        }

        /// <summary>
        /// Shared by menu clicks and UpdateViewList, which passes a null EventArgs. After the
        /// manager activates the view, all check marks are re-read from IsActive so exactly the
        /// state held in settings is shown.
        /// </summary>
        private void tmiView_Click(object sender, EventArgs e)
        {
            View view = (sender as ToolStripItem).Tag as View;

            m_Manager.Settings.ActivateView(view);

            foreach (ToolStripItem item in tmiView.DropDownItems)
                if (item.Tag != null) (item as ToolStripMenuItem).Checked = (item.Tag as View).IsActive;

            // Layout is suspended while pages are removed and re-added in TabList order. Only
            // visible tabs are added, taken from m_TabPages by the numeric tab Id.
            tctTabs.SuspendLayout();
            TabPage selPage = tctTabs.SelectedTab;

            tctTabs.Controls.Clear();
            foreach (View.Tab tab in view.TabList)
                if (tab.Visible) tctTabs.Controls.Add(m_TabPages[(int)tab.Id]);

            // Keeps the previously selected page when the new view still contains it; otherwise
            // falls back to the first tab.
            if (selPage != null && tctTabs.TabPages.Contains(selPage)) tctTabs.SelectTab(selPage);
            else tctTabs.SelectedIndex = 0;
            tctTabs.ResumeLayout();
        }

        #endregion
        #region Form and General Events

        /// <summary>
        /// Handles exceptions from the UI thread by showing an error message; the application keeps
        /// running afterwards.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ErrorMessage("An unhandled error occoured. You should restart the application if possible.\n\nPlease report this to support@pelvanor.com. Thanks!", e.Exception);
        }

        /// <summary>
        /// Exit receives whether the user initiated the close. A false return cancels the close, so
        /// the form stays open.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !Exit(e.CloseReason == CloseReason.UserClosing);
        }

        /// <summary>
        /// Minimizing acts as send-to-tray: settings are saved, then the window is hidden and a
        /// popup message is shown. The tab control is repainted on every size change.
        /// </summary>
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                SaveSettings(false);
                Hide();
                PopupMessage("Minimized to system tray.");
            }
            tctTabs.Refresh();
        }

        #endregion
        #region Timer Callbacks

        /// <summary>
        /// Main polling loop. The timer is stopped during the work and restarted at the end, so a
        /// slow tick never overlaps the next one. The interval is re-read each time, so a changed
        /// ReadInterval takes effect on the following tick.
        /// </summary>
        void tmrRead_Tick(object sender, EventArgs e)
        {
            tmrRead.Stop();
            tmrRead.Interval = m_Manager.Settings.General.ReadInterval;

            m_Manager.ProcessDetections();

            List<Detection> changedDetections = m_Manager.ChangedDetections;
            // A changed item count, or a null list, means items were added or removed, so the
            // whole list is rebound. With the same count, only changed rows are refreshed, and the
            // details panel is redrawn when one of them is selected.
            if (m_Manager.Detections == null || olvDetections.Items.Count != m_Manager.Detections.Count)
            {
                olvDetections.SetObjects(m_Manager.Detections);
                DetectionListUpdated();
            }
            else if (changedDetections.Count > 0)
            {
                olvDetections.RefreshObjects(changedDetections);
                if (m_SelectedDetections.Exists(d => changedDetections.Contains(d))) UpdateSelectionDetails(plvDetectionDetails);
                DetectionListUpdated();
            }

            // The changed list is captured before ResetChangedFlags. The refresh below still
            // covers those tags, while the next tick's ChangedTags only holds newer changes.
            List<Tag> changedTags = m_Manager.ChangedTags;
            if (m_Manager.Tags == null || olvTags.Items.Count != m_Manager.Tags.Count)
            {
                olvTags.SetObjects(m_Manager.Tags);
                TagListUpdated();
            }
            else if (changedTags.Count > 0)
            {
                m_Manager.Tags.ResetChangedFlags();
                olvTags.RefreshObjects(changedTags);
                if (m_SelectedTags.Exists(d => changedTags.Contains(d))) UpdateSelectionDetails(plvTagDetails);
                TagListUpdated();
            }

            // While a tray scan runs, its status and preview are redrawn on every tick, giving
            // live progress.
            if (m_Manager.IsTrayScanRunning)
            {
                UpdateTrayStatus();
                UpdateTrayView();
            }


            m_Manager.UpdateWirelessDevices();
            tsbDevicesWirelessAbort.Visible = m_Manager.WirelessReader != null && m_Manager.WirelessReader.IsWaiting;

            UpdateChipFileAutoAdd();
            if (m_Manager.ChangedParticipants.Count > 0)
            {
                m_Manager.Participants.ResetChangedFlags();
                UpdateParticipantList();
            }

            // Keeps the participant selection and the read-ids button in step with the manager's
            // current bib number selection.
            if (m_Manager.SelectedBibNum != olvParticipants.SelectedObject)
            {
                olvParticipants.SelectObject(m_Manager.SelectedBibNum);
                tsbParticipantsReadIds.Checked = m_Manager.AssignBibNumberAtDetection;
            }



            List<Device> changedDevices = m_Manager.ChangedDevices;
            if (m_Manager.Devices == null || olvDevices.Items.Count != m_Manager.Devices.Count)
            {
                olvDevices.SetObjects(m_Manager.Devices);
                DeviceListUpdated();
            }
            // This is a plain if, not else-if: after a full rebind, changed devices are still
            // refreshed. The wireless interface combo is rebuilt only when its item count differs
            // or a reader is missing from it.
            if (changedDevices.Count > 0)
            {
                olvDevices.RefreshObjects(changedDevices);
                if (m_SelectedDevices.Exists(d => changedDevices.Contains(d))) UpdateSelectionDetails(plvDeviceDetails);

                List<DeviceReaderActive> wirelessReaders = m_Manager.AvailableWirelessReaders;
                if (tscDevicesWirelessInterface.Items.Count != wirelessReaders.Count || wirelessReaders.Exists(r => !tscDevicesWirelessInterface.Items.Contains(r)))
                {
                    tscDevicesWirelessInterface.BeginUpdate();
                    tscDevicesWirelessInterface.Items.Clear();
                    tscDevicesWirelessInterface.Items.AddRange(m_Manager.AvailableWirelessReaders.ToArray());
                    tscDevicesWirelessInterface.EndUpdate();
                }
                // The manager checks its wireless reader before the combo is set, so the combo
                // shows the manager's current choice.
                m_Manager.CheckWirelessReader();
                tscDevicesWirelessInterface.SelectedItem = m_Manager.WirelessReader;
                DeviceListUpdated();
            }


            OutputsUpdated();


            tslStatusDetections.Text = string.Format("Detections: {0}", m_Manager.Detections.Count);
            tslStatusTags.Text = string.Format("Tags: {0}", m_Manager.Tags.Count);
            tslStatusDevices.Text = string.Format("Devices: {0}", m_Manager.ConnectedReaders.Count);
            // Shows progress for the first device with a positive StatusProgress. Values above 100
            // display as 0, e.g. 150 gives a visible bar at 0.
            Device firmDev = m_Manager.Devices.Find(d => d.StatusProgress > 0);
            tspStatusProgress.Visible = firmDev != null; tspStatusProgress.Value = firmDev != null && firmDev.StatusProgress <= 100 ? firmDev.StatusProgress : 0;
            UpdateStatus();

            // Device change flags are cleared last, after every device-based display above has
            // used them.
            m_Manager.Devices.ResetChangedFlags();

            tmrRead.Start();
        }

        /// <summary>
        /// Auto-connect attempts happen only while the toolbar toggle is checked.
        /// </summary>
        private void tmrAutoConnect_Tick(object sender, EventArgs e)
        {
            if (!tsbReaderAutoConnect.Checked) return;

            m_Manager.ConnectAll();
        }

        /// <summary>
        /// Acts as a toggle for the selection. If any selected device is connected, all of them are
        /// disconnected and auto-connect is switched off, so tmrAutoConnect does not connect them
        /// again. Otherwise all are connected.
        /// </summary>
        private void tsbDeviceConnect_Click(object sender, EventArgs e)
        {
            if (m_SelectedDevices.Count == 0) return;

            if (m_SelectedDevices.Exists(dev => dev.IsConnected))
            {
                tsbReaderAutoConnect.Checked = false;
                foreach (Device device in m_SelectedDevices) device.Disconnect();
            }
            else foreach (Device device in m_SelectedDevices) device.Connect();
        }

        private void ntiNotify_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowForm();
        }

        /// <summary>
        /// One-shot. Hiding and re-showing the tray icon removes and re-adds it, which clears any
        /// balloon tip it is showing.
        /// </summary>
        private void tmrHideTip_Tick(object sender, EventArgs e)
        {
            tmrHideTip.Stop();
            ntiNotify.Visible = false;
            ntiNotify.Visible = true;
        }

        private void tmiTrayOptions_Click(object sender, EventArgs e)
        {
            ShowForm();
        }

        /// <summary>
        /// Also reached from the status label double-click, because toggling Checked raises this
        /// event.
        /// </summary>
        private void tmiTrayPauseKeyboard_CheckedChanged(object sender, EventArgs e)
        {
            PopupMessage("Keyboard emulation " + (tmiTrayPauseKeyboard.Checked ? "paused" : "resumed") + ".");
            UpdateStatus();
        }

        private void tmiTrayExit_Click(object sender, EventArgs e)
        {
            Exit(true);
        }

        private void pbxLogo_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(@"http://www.pelvanor.com");
        }

        /// <summary>
        /// The image list key is the bool's text, "True" or "False".
        /// </summary>
        private void tsbReaderAutoConnect_CheckedChanged(object sender, EventArgs e)
        {
            tsbReaderAutoConnect.Image = imlCheckbox.Images[tsbReaderAutoConnect.Checked.ToString()];
        }

        private void cbxReaderRegion_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReaderSettingsUpdated();
        }

        private void tbrReaderRange_ValueChanged(object sender, EventArgs e)
        {
            ReaderSettingsUpdated();
        }

        private void chkReaderBeep_CheckedChanged(object sender, EventArgs e)
        {
            ReaderSettingsUpdated();

        }

        private void tsbDetectionsClear_Click(object sender, EventArgs e)
        {
            ClearDetections();
        }

        /// <summary>
        /// Shared by the detection, tag and participant save buttons; the sender's Tag text plus
        /// the current date forms the default file name. FilterIndex is 1-based: 1 all, 2 tab, 3
        /// semicolon, 4 comma.
        /// </summary>
        private void tsbTagSave_Click(object sender, EventArgs e)
        {
            sfdTagFile.Filter =
                "All Files (*.csv, *.txt, *.tsv)|*.csv;*.txt;*.tsv" +
                "|Tab Separated Values (*.tsv, *.txt)|*.tsv;*.txt" +
                "|Semicolon Separated Values (*.csv, *.txt)|*.csv;*.txt" +
                "|Comma Separated Values (*.csv, *.txt)|*.csv;*.txt";
            sfdTagFile.FileName = string.Format("{0} {1:yyyy-MM-dd}.txt", (sender as ToolStripItem).Tag.ToString(), DateTime.Now);
            if (sfdTagFile.ShowDialog() != DialogResult.OK) return;

            int filterIndex = sfdTagFile.FilterIndex;
            string destinationFilename = sfdTagFile.FileName;

            try
            {
                OLVExporter exporter = null;
                if (sender == tsbDetectionsSave)
                    exporter = new OLVExporter(olvDetections);
                else if (sender == tsbTagsSave)
                    exporter = new OLVExporter(olvTags);
                else if (sender == tsbChipFileExport)
                    exporter = new OLVExporter(olvParticipants);

                exporter.IncludeColumnHeaders = true;
                exporter.IncludeHiddenColumns = false;
                // Always exported as tab separated, then tabs are swapped for the chosen
                // delimiter. With "All Files" selected, a ".csv" extension in any case selects
                // semicolons, while ".txt" or ".tsv" keeps tabs.
                string s = exporter.ExportTo(OLVExporter.ExportFormat.TabSeparated);

                if (filterIndex == 3 || (filterIndex == 1 && Path.GetExtension(destinationFilename).Equals(".csv", StringComparison.OrdinalIgnoreCase)))
                    s = s.Replace('\t', ';');
                else if (filterIndex == 4)
                    s = s.Replace('\t', ',');

                File.WriteAllText(destinationFilename, s, Encoding.Default);
            }
            catch (Exception ex)
            {
                ErrorMessage("Error writing file.", ex);
            }
        }

        private void tsbTagsClear_Click(object sender, EventArgs e)
        {
            ClearTags();
        }

        void LoadTags(TagList fileTags, string sourceName, bool overrideBibNums = false)
        {
        }

        /// <summary>
        /// One-shot: ends the startup phase by clearing m_Startup and refreshing the status once.
        /// </summary>
        private void tmrStartDelay_Tick(object sender, EventArgs e)
        {
            tmrStartDelay.Stop();
            m_Startup = false;
            UpdateStatus();
        }
        
        /// <summary>
        /// Re-reads DeviceUpdateInterval every tick, so a changed setting applies from the next
        /// period on.
        /// </summary>
        private void tmrReadReaderSettings_Tick(object sender, EventArgs e)
        {
            tmrReadReaderSettings.Interval = m_Manager.Settings.General.DeviceUpdateInterval;
            UpdateReaderSettings();
        }

        /// <summary>
        /// Copies the stored AutoShutdownDevices setting, not the checkbox state, to every
        /// connected active reader. Passive readers are skipped.
        /// </summary>
        private void chkGeneralAutoShutdown_CheckedChanged(object sender, EventArgs e)
        {
            foreach (DeviceReader device in m_Manager.ConnectedReaders)
            {
                if (device is DeviceReaderActive) (device as DeviceReaderActive).TypedSettings.AutoShutdown = m_Manager.Settings.General.AutoShutdownDevices;
            }
        }

        private void llbDevicesDevManager_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(@"devmgmt.msc");
        }

        private void tslStatusKeyboard_DoubleClick(object sender, EventArgs e)
        {
            tmiTrayPauseKeyboard.Checked = !tmiTrayPauseKeyboard.Checked;
        }

        /// <summary>
        /// Reopens the dialog in the folder of the last chosen file, or in the default firmware
        /// path the first time.
        /// </summary>
        private void tsbDevicePackFirmware_Click(object sender, EventArgs e)
        {
            ofdFirmware.Filter = "Fimware Files (*.rrfw; *.bin)|*.rrfw;*.bin";
            if (ofdFirmware.FileName != "")
            {
                ofdFirmware.InitialDirectory = Path.GetDirectoryName(ofdFirmware.FileName);
                ofdFirmware.FileName = "";
            }
            else ofdFirmware.InitialDirectory = Manager.DEFAULT_FIRMWARE_PATH;
            if (ofdFirmware.ShowDialog() != DialogResult.OK) return;

            try
            {
                // Strips the extension so both companion files are loaded by base name. For
                // example, "fw\reader.bin" loads "fw\reader" plus EXT_MD5 and EXT_BIN. The packed
                // output is written beside them under a name built from the firmware version.
                string fwFileName = Path.Combine(Path.GetDirectoryName(ofdFirmware.FileName), Path.GetFileNameWithoutExtension(ofdFirmware.FileName));
                FirmwareActiveReader fw = new FirmwareActiveReader(fwFileName + FirmwareActiveReader.EXT_MD5, fwFileName + FirmwareActiveReader.EXT_BIN);
                string dstFileName = Path.Combine(Path.GetDirectoryName(ofdFirmware.FileName), FirmwareActiveReader.GenerateFilename(fw.Version));
                fw.SavePacked(dstFileName);

                MessageBox.Show(this, "Firmware successfully packed.", "Pack Firmware", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                ErrorMessage("Error packing firmware file.", ex);
            }
        }

        /// <summary>
        /// Only selected devices whose CanUpdateFirmware is true are flashed; if none qualify, no
        /// file dialog is shown.
        /// </summary>
        private void tsbDeviceFlash_Click(object sender, EventArgs e)
        {
            List<Device> devs = new List<Device>();
            foreach (Device device in olvDevices.SelectedObjects) if (device.CanUpdateFirmware) devs.Add(device);
            if (devs.Count == 0)
            {
                ErrorMessage("No suitable devices selected!", null);
                return;
            }

            ofdFirmware.Filter = "Fimware Files (*.rrfw; *.bin)|*.rrfw;*.bin";
            if (ofdFirmware.FileName != "")
            {
                ofdFirmware.InitialDirectory = Path.GetDirectoryName(ofdFirmware.FileName);
                ofdFirmware.FileName = "";
            }
            else ofdFirmware.InitialDirectory = Manager.DEFAULT_FIRMWARE_PATH;
            if (ofdFirmware.ShowDialog() != DialogResult.OK) return;

            Firmware firmware;
            try
            {
                string fwFileName = Path.Combine(Path.GetDirectoryName(ofdFirmware.FileName), Path.GetFileNameWithoutExtension(ofdFirmware.FileName));
                // A file whose lower-cased extension matches EXT_BIN is loaded as a bin/MD5 pair
                // by base name. Any other extension is loaded as a packed file. One firmware
                // object is then handed to every chosen device.
                if (Path.GetExtension(ofdFirmware.FileName).ToLower() == FirmwareActiveReader.EXT_BIN)
                {
                    firmware = new FirmwareActiveReader(fwFileName + FirmwareActiveReader.EXT_MD5, fwFileName + FirmwareActiveReader.EXT_BIN);
                }
                else firmware = new FirmwareActiveReader(ofdFirmware.FileName);
            }
            catch (Exception ex)
            {
                ErrorMessage("Error loading firmware file.", ex);
                return;
            }

            foreach (Device device in devs) device.StartFirmwareUpdate(firmware);
        }

        private void tsbTagsClearFileItems_Click(object sender, EventArgs e)
        {
            ClearTags();
        }
        
        /// <summary>
        /// Shared FileOk handler: the folder of the chosen file becomes the start folder of both
        /// tag dialogs. Any error here is ignored, so the dialog still completes.
        /// </summary>
        private void osfdTagFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                string path = Path.GetDirectoryName((sender as FileDialog).FileName);
                sfdTagFile.InitialDirectory = path;
                ofdTagFile.InitialDirectory = path;
            }
            catch { }
        }

        private void btnTagChipFileRefresh_Click(object sender, EventArgs e)
        {
            UpdateParticipantList();
        }

        /// <summary>
        /// Cancelling every width change locks all columns of that list at their current size.
        /// </summary>
        private void lvwKeyboardParts_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.Cancel = true;
        }

        private void tmiTagsDeleteItem_Click(object sender, EventArgs e)
        {
            foreach (object obj in olvTags.SelectedObjects)
            {
                Tag tag = (Tag)obj;
            }
            TagListUpdated();
        }

        private void lvwTags_MouseClick(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// A null result means the input box was cancelled. Selected tags get consecutive numbers
        /// in selection order, e.g. input 100 with three tags gives 100, 101, 102.
        /// </summary>
        private void tmiTagsSetBibNum_Click(object sender, EventArgs e)
        {
            string input = InputBox.ShowInputBox(this, "Please enter first bib number:", Application.ProductName, "1");
            if (input == null) return;

            int n = 1;
            if (!int.TryParse(input, out n))
            {
                ErrorMessage("Invalid number entered.", null);
                return;
            }

            foreach (Tag tag in olvTags.SelectedObjects) UpdateTagBibNum(tag, Convert.ToString(n++));
        }

        /// <summary>
        /// Shared by the compare-sequence and chip-file-add buttons, told apart by sender. A null
        /// list from the generator means nothing was generated. Exceptions are swallowed here.
        /// </summary>
        private void tsbTagAddFromGenerator_Click(object sender, EventArgs e)
        {
            try
            {
                bool isCompareSeq = sender == tsbTagsCompareSequence;
                bool isChipFileAdd = sender == tsbChipFileAdd;

                TagList tagList = TagGenerator.ShowTagGenerator(m_Manager, this, isCompareSeq, isChipFileAdd);

                if (tagList == null) return;

                if (isCompareSeq)
                {
                    // Compare tags are replaced, not merged, before the compare columns are shown.
                    m_Manager.ClearCompareTags();
                    m_Manager.AddCompareTags(tagList);
                    ShowCompareColumns(true);
                    TagListUpdated();
                }

                if (isChipFileAdd)
                {
                    // Remembering the old count finds the first newly added participant. For
                    // example, 10 before and 15 after selects index 10, but only when no bib
                    // number was selected.
                    int n = m_Manager.Participants.Count;
                    m_Manager.AddParticipants(tagList);
                    UpdateParticipantList();
                    if (m_Manager.SelectedBibNum == null && m_Manager.Participants.Count > n) UpdateParticipantSelection(m_Manager.Participants[n]);
                }
            }
            catch { }
        }

        private void tsbChipFileAddFromDevice_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Row colouring priority: currently detecting (light green) beats recently transferred
        /// (light blue), which beats low battery (orange). Low battery needs an active model with a
        /// voltage below MinBatteryVoltage.
        /// </summary>
        private void olv_FormatRow(object sender, FormatRowEventArgs e)
        {
            bool pulsing = false;
            bool transferred = false;
            bool lowbat = false;
            if (e.Model is Detection)
            {
                pulsing = (e.Model as Detection).IsDetecting;
                transferred = (e.Model as Detection).IsRecentlyTransferred;
                if(e.Model is DetectionActive) { 
                    Voltage v = (e.Model as DetectionActive).BatteryVoltage;
                    lowbat = v != null && v.ValueVolts < m_Manager.Settings.General.MinBatteryVoltage;
                }
            }
            else if (e.Model is Tag)
            {
                pulsing = (e.Model as Tag).IsDetecting;
                transferred = (e.Model as Tag).IsRecentlyTransferred;
                if (e.Model is TagActive)
                {
                    Voltage v = (e.Model as TagActive).BatteryVoltage;
                    lowbat = v != null && v.ValueVolts < m_Manager.Settings.General.MinBatteryVoltage;
                }
            }
            if (pulsing) e.Item.BackColor = Color.LightGreen;
            else if (transferred) e.Item.BackColor = Color.LightBlue;
            else if (lowbat) e.Item.BackColor = Color.Orange;
        }

        private void tsbChipFileClear_Click(object sender, EventArgs e)
        {
            m_Manager.ClearParticipants();
            UpdateParticipantList();
        }
        
        /// <summary>
        /// Runs every read tick. Bib numbers are assigned at detection only while ids are being
        /// read, the chip file tab is selected, and the form is visible and not minimized, so
        /// hiding the window turns it off.
        /// </summary>
        private void UpdateChipFileAutoAdd()
        {
            tsbParticipantsReadIds.Enabled = !m_ReadingTransponderIds;
            tsbParticipantsStopReadingIds.Visible = m_ReadingTransponderIds;
            m_Manager.AssignBibNumberAtDetection = m_ReadingTransponderIds && m_SelectedTab == tpgChipFile && this.Visible && WindowState != FormWindowState.Minimized;
        }

        private void olvChipFile_CellEditFinished(object sender, CellEditEventArgs e)
        {
            UpdateParticipantList();
        }

        /// <summary>
        /// Groups are shown only when sorting by a groupable column; a null sort column means no
        /// groups.
        /// </summary>
        private void olv_BeforeSorting(object sender, BeforeSortingEventArgs e)
        {
            (sender as FastObjectListView).ShowGroups = e.ColumnToSort != null && e.ColumnToSort.Groupable;
        }

        /// <summary>
        /// Returns the shared value when all items are equal, e.g. [3, 3] gives 3 and [3, 4] gives
        /// "&lt;...&gt;". An empty list gives null.
        /// </summary>
        private object GetValueFromList(List<object> values, object defaultValue = null, object nullValue = null)
        {
            if (values.Count == 0) return null;

            if (defaultValue == null) defaultValue = "<...>";
            var firstVal = values[0];
            if (!values.TrueForAll(e => e.Equals(firstVal))) return defaultValue;

            return firstVal;
        }

        /// <summary>
        /// Nothing happens without a current tray. The tray is kept in m_PrintTray so Pd_PrintPage
        /// draws the same tray even if the current tray changes during printing.
        /// </summary>
        private void PrintTray()
        {
            if (m_Manager.Project.CurrentTray == null) return;

            try
            {
                m_PrintTray = m_Manager.Project.CurrentTray;

                PrintDocument pd = new PrintDocument();
                pd.DocumentName = Application.ProductName;
                pd.PrintPage += new PrintPageEventHandler(Pd_PrintPage);
                pd.PrinterSettings.PrinterName = m_Manager.Settings.General.PrinterName;
                pd.PrinterSettings.Copies = 1;
                pd.PrinterSettings.Duplex = Duplex.Simplex;
                pd.PrinterSettings.DefaultPageSettings.Landscape = false;
                pd.OriginAtMargins = false;

                pd.Print();
            }
            catch (Exception ex)
            {
                ErrorMessage("Error while printing!", ex);
            }
        }

        /// <summary>
        /// PrintableArea is in hundredths of an inch, and multiplying by 0.254 converts it to
        /// millimetres. With the origin at the printable area, subtracting it makes the configured
        /// offsets count from the paper edge; for example, 25 hundredths subtracts 6.35. Exactly
        /// one page is printed, and the tray is marked as printed.
        /// </summary>
        void Pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (m_Manager.Project == null) return;

            PointF pos = new PointF(m_Manager.Settings.General.OffsetX, m_Manager.Settings.General.OffsetY);
            m_PrintTray.Draw(e.Graphics, new PointF(pos.X - e.PageSettings.PrintableArea.X * 0.254f, pos.Y - e.PageSettings.PrintableArea.Y * 0.254f), true);
            m_PrintTray.IsPrinted = true;

            e.HasMorePages = false;
        }

        private void tsbTrayPrint_Click(object sender, EventArgs e)
        {
            PrintTray();
        }

        /// <summary>
        /// A scan needs a connected tray scanner. The scan, print and check mode toggles are copied
        /// into the project before the request. The status is updated only when the manager accepts
        /// the request.
        /// </summary>
        private void StartTrayScan(bool rescan = false)
        {
            if (m_Manager.GetTrayScanner() == null)
            {
                MessageBox.Show(@"Please connect a " + Properties.Resources.RR_NameLong + " TrayScanner.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                m_Manager.Project.DoScan = tsbTraysModeScan.Checked;
                m_Manager.Project.DoPrint = tsbTraysModePrint.Checked;
                m_Manager.Project.DoCheck = tsbTraysModeCheck.Checked;

                if (m_Manager.RequestTrayScan())
                {
                    UpdateTrayStatus();
                    UpdateTrayView();

                    tslTrayScanStatus.Text = "Scan started...";
                }
            }
            catch(Exception ex)
            {
                ErrorMessage("Cannot start tray scan.", ex);
            }
        }

        private void AbortTrayScan()
        {
            try
            {
                m_Manager.AbortTrayScan();
            }
            catch (Exception ex)
            {
                ErrorMessage("Cannot abort tray scan.", ex);
            }
        }

        private void tsbTrayResetCurrent_Click(object sender, EventArgs e)
        {
            if (m_Manager.Project.CurrentTray != null)
            {
                m_Manager.Project.CurrentTray.Reset();
                UpdateTrayView();
            }
        }

        /// <summary>
        /// Only allowed while no scan is running; the tray is reset before scanning again.
        /// </summary>
        private void tsbTrayRescanCurrent_Click(object sender, EventArgs e)
        {
            if (m_Manager.Project.CurrentTray != null && !m_Manager.IsTrayScanRunning)
            {
                m_Manager.Project.CurrentTray.Reset();
                StartTrayScan();
            }
        }

        /// <summary>
        /// Each status text is followed by tstTrays.Update, which repaints at once so the text is
        /// visible during the synchronous printing and saving. The cover prints only in print mode
        /// after a successful scan whose CheckState is None.
        /// </summary>
        private void M_Manager_TrayScanFinished(object sender, EventArgs e)
        {
             UpdateTrayStatus();

             tslTrayScanStatus.Text = "Scan done";
             tstTrays.Update();

             UpdateTrayView();
             pbxTraysTrayPreview.Update();

             if (tsbTraysModePrint.Checked && m_Manager.TrayScanTray != null && m_Manager.TrayScanTray.ScanState == Tray.ScanStates.Successful && m_Manager.TrayScanTray.CheckState == Tray.ScanStates.None)
             {
                 tslTrayScanStatus.Text = "Printing tray cover...";
                 tstTrays.Update();

                 PrintTray();
             }

             olvTrayList.BuildList();

             tslTrayScanStatus.Text = "Saving data...";
             tstTrays.Update();
             SaveSettings(false);
             // ScanDuration is divided by 1000 and shown with one decimal, e.g. 12345 gives "Scan
             // finished in 12.3s!".
             tslTrayScanStatus.Text = m_Manager.TrayScanTray != null ? $"Scan finished in {m_Manager.TrayScanTray.ScanDuration / 1000.0:0.0}s!" : "Scan done";
             tstTrays.Update();
         }

        /// <summary>
        /// The scan button doubles as start and stop, shown by its colour and text. A negative
        /// scanner progress shows as 0.
        /// </summary>
        private void UpdateTrayStatus()
        {
            bool running = m_Manager.IsTrayScanRunning;

            tsbTrayScan.BackColor = running ? Color.Orange : Color.LimeGreen;
            tsbTrayScan.Text = running ? "&STOP" : "&RUN";

            tpgTrayScanStatus.Visible = running;
            if(running)
            {
                tslTrayScanStatus.Text = m_Manager.TrayScanner.StatusMessage;
                tpgTrayScanStatus.Value = m_Manager.TrayScanner.StatusProgress > 0 ? m_Manager.TrayScanner.StatusProgress : 0;
            }
        }

        /// <summary>
        /// Reset, rescan and print are disabled while the current tray is processing. A changed
        /// tray rebuilds the list once, and its flag is cleared first.
        /// </summary>
        private void UpdateTrayView(bool forceRedraw = false)
        {
            Tray tray = m_Manager.Project.CurrentTray;

            olvTrayList.SelectedObject = tray;

            bool scanning = tray != null && tray.ScanState == Tray.ScanStates.Processing;
            tsbTrayResetCurrent.Enabled = tray != null && !scanning;
            tsbTrayRescanCurrent.Enabled = tray != null && !scanning;
            tsbTrayPrint.Enabled = tray != null && !scanning;

            if (tray != null && tray.HasChanged)
            {
                tray.ResetChangedFlag();
                olvTrayList.BuildList();
            }

            // Redraws only for an existing tray, and then when it has no image yet or a redraw is
            // forced.
            if (tray != null && tray.DisplayImage == null | forceRedraw) tray.Redraw();

            pbxTraysTrayPreview.Image = (tray != null ? tray.DisplayImage : null);
        }

        /// <summary>
        /// One-shot, so a burst of device notifications ends in a single device update.
        /// </summary>
        private void tmrHardwareChanged_Tick(object sender, EventArgs e)
        {
            tmrHardwareChanged.Stop();
            m_Manager.UpdateDevices();
        }

        private void olvTrayList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores an empty selection and a reselection of the current tray, so UpdateTrayView
            // setting SelectedObject does not run this again.
            if (olvTrayList.SelectedObject != null && olvTrayList.SelectedObject != m_Manager.Project.CurrentTray)
            {
                m_Manager.Project.CurrentTray = olvTrayList.SelectedObject as Tray;
                UpdateTrayView();
            }
        }

        private void tsbDevicesWirelessScan_Click(object sender, EventArgs e)
        {
            try
            {
                m_Manager.PerformWirelessScan();
            }
            catch(Exception ex)
            {
                ErrorMessage("Cannot perform wireless scan.", ex);
            }
        }
        
        /// <summary>
        /// Every settings checkbox click and combo selection saves settings immediately.
        /// </summary>
        private void chkSettings_Click(object sender, EventArgs e)
        {
            SaveSettings(false);
        }

        private void cbxSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveSettings(false);
        }

        /// <summary>
        /// Polls wireless devices on its own schedule; the read timer also calls
        /// UpdateWirelessDevices on each tick.
        /// </summary>
        private void tmrUpdateWirelessDevices_Tick(object sender, EventArgs e)
        {
            m_Manager.UpdateWirelessDevices();
        }
    }
        #endregion
}
