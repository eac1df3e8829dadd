/*
 * Keeps the main form's cached selections in step with its list views and drives the device,
 * output, tag, participant, tray, timing and help toolbar and menu handlers. A list's selection
 * change copies its selected objects into the matching m_Selected list and restarts
 * m_SelectionDelayTimer, with the matching details view stored in the timer's Tag.
 * GatherSelectionDetails later binds that cached selection to the details view. For devices it
 * then calls UpdateSelectedDeviceDetails, which derives every device button state, the status text
 * and the progress bar from m_SelectedDevices and the manager's wireless reader. Most handlers
 * change manager state and then call the matching refresh method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using BrightIdeasSoftware;

namespace TagTool
{
	public partial class frmMain : Form
	{
		#region UpdateSelection

		/// <summary>
		/// Recomputes the device toolbar, the detail header, the status box and the progress bar
		/// from m_SelectedDevices, and may queue an automatic settings read. Any exception is
		/// logged as a warning and not rethrown, so controls set before the failure keep their new
		/// values.
		/// </summary>
		private void UpdateSelectedDeviceDetails()
		{
			try
			{
				bool haveDevices = m_SelectedDevices.Count > 0;
				// The details panel is shown only when every selected device shares the first
				// device's Group. Because this runs after GatherSelectionDetails has collapsed the
				// panel by count, this rule overrides that one.
				bool haveSameDevices = haveDevices && m_SelectedDevices.TrueForAll(d => d.Group == m_SelectedDevices[0].Group);
				// The null check comes first so the short-circuit keeps the IsConnected and
				// IsUpdating reads off a missing reader.
				bool canSearch = (m_Manager.WirelessReader != null) && m_Manager.WirelessReader.IsConnected && !m_Manager.WirelessReader.IsUpdating;
				// Most actions use only this subset: devices that are present, supported, and
				// neither initializing nor updating.
				List<Device> presentDevices = m_SelectedDevices.FindAll(d => d.IsPresent && d.IsHardwareSupported && !d.IsInitializing && !d.IsUpdating);
				bool canUpdateFirmware = presentDevices.Exists(d => d.CanUpdateFirmware && d.IsConnected);
				// List.TrueForAll returns true on an empty list, so the details view is set
				// editable when nothing is selected.
				bool canEditDetails = m_SelectedDevices.TrueForAll(d => d.IsPresent && d.IsHardwareSupported && !d.IsInitializing && !d.IsUpdating && d.IsConnected && d.IsFirmwareSupported && !d.IsWaiting);
				bool canConnect = m_SelectedDevices.Exists(d => d is DeviceReader);
				bool canReset = m_SelectedDevices.Exists(d => d is DeviceReaderRr);
				// A StatusProgress of -1 means the device has no progress to show.
				bool hasProgress = m_SelectedDevices.Exists(d => d.StatusProgress != -1);
				bool presentCanConnect = presentDevices.Exists((d) => d is DeviceReader);
				bool presentIsConnected = presentDevices.Exists((d) => d is DeviceReader && d.IsConnected);
				bool presentCanReset = presentDevices.Exists((d) => d is DeviceReaderRr && d.IsConnected && d.IsFirmwareSupported);
				bool hasWireless = m_SelectedDevices.Exists(d => d is DeviceWireless);
				bool presentWirelessIsConnected = hasWireless && presentDevices.Exists(d => d is DeviceWireless && d.IsConnected);

				tsbDevicesWirelessScan.Enabled = canSearch && !m_Manager.IsWirelessScanRunning;
				tsbDeviceConnect.Visible = canConnect;
				tsbDeviceConnect.Enabled = presentCanConnect;
				// Reads "Disconnect" if any present reader is connected. With two readers where
				// only one is connected, the button still offers Disconnect.
				tsbDeviceConnect.Text = presentIsConnected ? "Disconnect" : "Connect";
				tsbDeviceConnect.Image = presentIsConnected ? global::TagTool.Properties.Resources.link_break : global::TagTool.Properties.Resources.link;
				tsbDeviceReset.Visible = canReset;
				tsbDeviceReset.Enabled = presentCanReset;
				tsbDeviceShutdown.Visible = hasWireless;
				tsbDeviceShutdown.Enabled = presentWirelessIsConnected;
				// The test button appears only for exactly one selected device, and only if it is
				// a DeviceReaderBarcode.
				tsbDeviceTest.Visible = ((m_SelectedDevices.Count == 1) && (m_SelectedDevices[0] is DeviceReaderBarcode));
				tsbDeviceTest.Enabled = presentIsConnected;
				tsbDeviceFlash.Visible = canReset;
				tsbDeviceFlash.Enabled = canUpdateFirmware;
				tsbDeviceSep.Visible = haveDevices;
				tsbDeviceAdvanced.Visible = haveDevices;
				// The console needs the Advanced toggle checked and exactly one
				// DeviceReaderActiveAscii selected.
				tsbDeviceConsole.Visible = (tsbDeviceAdvanced.Checked && haveDevices && ((m_SelectedDevices.Count == 1) && (m_SelectedDevices[0] is DeviceReaderActiveAscii)));
				tsbDeviceConsole.Enabled = presentIsConnected;
				spcDevices.Panel2Collapsed = !haveSameDevices;
				pgbDeviceProgress.Visible = haveDevices && hasProgress;
				plvDeviceDetails.Editable = canEditDetails;
				// With a wireless device selected, edits are not applied automatically. The
				// toolbar, which lets the user retrieve or apply settings, shows only while the
				// wireless reader can communicate.
				plvDeviceDetails.ShowToolbar = hasWireless && canSearch;
				plvDeviceDetails.AlwaysApplyChanges = !hasWireless;
				plvDeviceDetails.ImmediatelyApplyControlChanges = !hasWireless;

				if (haveDevices)
				{
					// The picture is looked up by the first device's InternalName, even for a
					// mixed selection.
					pbxDeviceImage.Image = imlReaders.Images[m_SelectedDevices[0].InternalName];
					// Three devices all named "A" give "A (3 selected)", two differently named
					// ones give "Devices (2 selected)", and a single device gives its name alone.
					lblDeviceName.Text = string.Format("{0}{1}", m_SelectedDevices.TrueForAll((d) => d.Name == m_SelectedDevices[0].Name) ? m_SelectedDevices[0].Name : "Devices", (m_SelectedDevices.Count == 1) ? "" : string.Format(" ({0} selected)", m_SelectedDevices.Count));
					// When more than one device is selected and any has a message, "<differing>"
					// is shown even if all the messages are equal. The error and warning lines
					// below follow the same rule.
					string statusMessage = m_SelectedDevices.TrueForAll((d) => string.IsNullOrEmpty(d.StatusMessage)) ? "" : ((m_SelectedDevices.Count == 1) ? m_SelectedDevices[0].StatusMessage : "Status: <differing>");
					string lastError = m_SelectedDevices.TrueForAll((d) => string.IsNullOrEmpty(d.LastError)) ? "" : ("Error: " + ((m_SelectedDevices.Count == 1) ? m_SelectedDevices[0].LastError : "<differing>"));
					string warning = m_SelectedDevices.TrueForAll((d) => !d.HasWarning) ? "" : ("Warning: " + ((m_SelectedDevices.Count == 1) ? m_SelectedDevices[0].WarningMessage : "<differing>"));
					// Empty parts are dropped before joining, so no blank lines appear. With only
					// an error set, the box holds just the "Error: ..." line.
					tbxDeviceStatus.Text = string.Join("\r\n", Array.FindAll(new string[] { statusMessage, lastError, warning }, (s) => !string.IsNullOrEmpty(s)));
					// An error takes precedence (red) over a warning (dark orange); otherwise the
					// normal text colour is used.
					tbxDeviceStatus.ForeColor = (!string.IsNullOrEmpty(lastError)) ? Color.Red : (!string.IsNullOrEmpty(warning)) ? Color.DarkOrange : SystemColors.WindowText;
					// The first selected device with progress drives the bar; the bar falls back
					// to 0 when none has progress.
					Device progressDevice = hasProgress ? m_SelectedDevices.Find((d) => d.StatusProgress != -1) : null;
					pgbDeviceProgress.Value = (progressDevice != null) ? progressDevice.StatusProgress : 0;
					// Settings are read automatically only when the option is on, exactly one
					// device is selected, the wireless reader can communicate and no wireless scan
					// is running.
					if (m_Manager.Settings.General.WirelessRetrievalOnSelection && hasWireless && canSearch && (m_SelectedDevices.Count == 1) && !m_Manager.IsWirelessScanRunning)
					{
						DeviceWireless device = m_SelectedDevices[0] as DeviceWireless;
						if (device != null && device.ShouldTryReadSettings())
						{
							// Retrieve automatically
							device.EnqueueCommand(new CmdGetSettings());
						}
					}
				}
			}
			catch (Exception ex)
			{
				Dbg.Log(Dbg.Level.Warning, this, "Exception updating device details", ex);
			}
		}

		/// <summary>
		/// Rebuilds the cached selection list for whichever list raised the change. An object that
		/// is not of the list's type is added as null by the as cast. A list not named here changes
		/// nothing.
		/// </summary>
		private void UpdateSelection(ObjectListView list)
		{
			if (list == olvDetections)
			{
				m_SelectedDetections.Clear();
				foreach (var item in list.SelectedObjects) m_SelectedDetections.Add(item as Detection);
			}
			else if (list == olvTags)
			{
				m_SelectedTags.Clear();
				foreach (var item in list.SelectedObjects) m_SelectedTags.Add(item as Tag);
			}
			else if (list == olvOutputs)
			{
				m_SelectedOutputs.Clear();
				foreach (var item in list.SelectedObjects) m_SelectedOutputs.Add(item as Output);
			}
			else if (list == olvDevices)
			{
				m_SelectedDevices.Clear();
				foreach (var item in list.SelectedObjects) m_SelectedDevices.Add(item as Device);
			}
		}

		/// <summary>
		/// Binds the cached selection to the given details view and collapses its panel when
		/// nothing is selected. The output and device views edit each item's Settings object rather
		/// than the item itself.
		/// </summary>
		private void GatherSelectionDetails(PropertyListView sender)
		{
			// Gather selection from list
			if (sender == plvDetectionDetails)
			{
				plvDetectionDetails.SelectedObjects = m_SelectedDetections.ToArray();
				spcDetections.Panel2Collapsed = (m_SelectedDetections.Count < 1);
			}
			else if (sender == plvTagDetails)
			{
				plvTagDetails.SelectedObjects = m_SelectedTags.ToArray();
				spcTags.Panel2Collapsed = (m_SelectedTags.Count < 1);
			}
			else if (sender == plvOutputDetails)
			{
				plvOutputDetails.SelectedObjects = m_SelectedOutputs.ConvertAll<SettingsOutput>((e) => e.Settings).ToArray();
				spcOutputs.Panel2Collapsed = (m_SelectedOutputs.Count < 1);
			}
			else if (sender == plvDeviceDetails)
			{
				plvDeviceDetails.SelectedObjects = m_SelectedDevices.ConvertAll<SettingsDevice>((e) => e.Settings).ToArray();
				spcDevices.Panel2Collapsed = (m_SelectedDevices.Count < 1);
				// The device header and buttons are refreshed after binding, so the Group-based
				// collapse rule gets the last word on the panel.
				UpdateSelectedDeviceDetails();
			}
		}

		/// <summary>
		/// Refreshes the values shown for the already bound objects without rebinding the
		/// selection.
		/// </summary>
		private void UpdateSelectionDetails(PropertyListView sender)
		{
			sender.UpdatePropertyValues();
			if (sender == plvDeviceDetails) UpdateSelectedDeviceDetails();
		}

		#endregion


		#region Device Listing

		/// <summary>
		/// The bold font is built once, from the first sub-item font seen, and reused after that.
		/// Column 0 is always bold, and absent devices are drawn grey. Cells are tinted when newer
		/// firmware or a warning exists, and column 3 is also made bold for newer firmware.
		/// </summary>
		private void olvDevices_FormatCell(object sender, FormatCellEventArgs e)
		{
			Device device = e.Model as Device;
			if (m_BoldFont == null) m_BoldFont = new Font(e.SubItem.Font, FontStyle.Bold);
			if (e.ColumnIndex == 0) e.SubItem.Font = m_BoldFont;
			e.Item.ForeColor = (device.State == Device.DeviceState.NotPresent) ? Color.Gray : SystemColors.WindowText;
			if (device.IsNewerFirmwareAvailable || device.HasWarning)
			{
				e.SubItem.BackColor = Color.NavajoWhite;
				if (e.ColumnIndex == 3 && device.IsNewerFirmwareAvailable) e.SubItem.Font = m_BoldFont;
			}
		}



		private void DeviceListUpdated()
		{

		}

		/// <summary>
		/// Gives each device group a "[Select all]" task link, which is handled by
		/// olvDevices_GroupTaskClicked.
		/// </summary>
		private void olvDevices_AboutToCreateGroups(object sender, CreateGroupsEventArgs e)
		{
			foreach (var item in e.Groups) item.Task = "[Select all]";
		}

		private void olvDevices_GroupTaskClicked(object sender, GroupTaskClickedEventArgs e)
		{
			e.Group.Selected = true;
		}

		/// <summary>
		/// After confirmation, Restart is called on every selected device, whether present or not.
		/// </summary>
		private void tsbDeviceReset_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Do you really want to reset the selected devices?\n\nStored passings and data on the device may get lost!",
				Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK) return;
			foreach (var item in m_SelectedDevices)
			{
				item.Restart();
			}
		}

		#endregion

		#region Device Editing

		/// <summary>
		/// Pushes each changed property to every selected wireless device that is connected; other
		/// devices in the selection get nothing.
		/// </summary>
		private void plvSettingsDevice_ChangesApplying(object sender, ChangesEventArgs e)
		{
			foreach (var item in e.Properties.FindAll((p) => p.IsChanged))
			{
				foreach (Device device in m_SelectedDevices)
				{
					if (device is DeviceWireless && device.IsConnected)
					{
						(device as DeviceWireless).SetSettingValue(item.Name, item.Value);
					}
				}
			}
		}

		private void plvSettingsDevice_Error(object sender, ExceptionEventArgs e)
		{
			ErrorMessage("An error occoured: ", e.Exception);
		}

		/// <summary>
		/// Queues a settings read on each selected device that is neither busy nor waiting, then
		/// refreshes the view. Busy devices are skipped rather than queued twice.
		/// </summary>
		private void plvSettingsDevice_ChangesRetrieving(object sender, ChangesEventArgs e)
		{
			try
			{
				foreach (Device device in m_SelectedDevices)
				{
					if (!device.IsBusy && !device.IsWaiting)
					{
						device.EnqueueCommand(new CmdGetSettings());
					}
				}
				UpdateSelectionDetails(plvDeviceDetails);
			}
			catch (Exception ex)
			{
				ErrorMessage("Error retrieving parameters.", ex);
			}
		}

		#endregion


		#region Tag Listing

		/// <summary>
		/// Binds the tag selection straight to the details view, bypassing the delay timer.
		/// </summary>
		private void olvTags_SelectedIndexChanged(object sender, EventArgs e)
		{
			List<SettingsBase> selection = new List<SettingsBase>();
			foreach (var item in olvTags.SelectedObjects) selection.Add(item as Tag);
			plvTagDetails.SelectedObjects = selection.ToArray();
		}

		#endregion

		#region Tray List


		private void plvTrayProject_ChangesApplied(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Keeps the tray list from being left without a selection: an empty selection snaps back
		/// to the project's current tray.
		/// </summary>
		private void olvTrayList_SelectionChanged(object sender, EventArgs e)
		{
			if (olvTrayList.SelectedObject == null)
			{
				olvTrayList.SelectedObject = m_Manager.Project.CurrentTray;
			}
		}

		/// <summary>
		/// One button both starts a tray scan and aborts a running one.
		/// </summary>
		private void tsbTrayScanNext_Click(object sender, EventArgs e)
		{
			if (!m_Manager.IsTrayScanRunning) StartTrayScan(false);
			else AbortTrayScan();
		}

		private void tsbTrayPrint_DropDownOpening(object sender, EventArgs e)
		{
		}

		#endregion

		#region List Selection

		/// <summary>
		/// Stopping before starting restarts the delay, so a burst of selection changes produces a
		/// single details update. The Tag stays null for any list without a details view.
		/// </summary>
		private void olvList_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSelection(sender as ObjectListView);

			PropertyListView plv = null;
			if (sender == olvDetections) plv = plvDetectionDetails;
			else if (sender == olvTags) plv = plvTagDetails;
			else if (sender == olvOutputs) plv = plvOutputDetails;
			else if (sender == olvDevices) plv = plvDeviceDetails;
			m_SelectionDelayTimer.Tag = plv;
			m_SelectionDelayTimer.Stop();
			m_SelectionDelayTimer.Start();
		}

		#endregion


		#region Menu: Views


		/// <summary>
		/// Views are replaced only when the dialog ends with OK; the early return inside the using
		/// also skips UpdateViewList.
		/// </summary>
		private void tmiViewsManageViews_Click(object sender, EventArgs e)
		{
			using (frmViewManager frm = new frmViewManager(m_Manager))
			{
				frm.Owner = this;
				if (frm.ShowDialog() != DialogResult.OK) return;

				m_Manager.Settings.Views = frm.Views.ToArray();
			}
			UpdateViewList();
		}

		#endregion

		#region Menu: Timing

		/// <summary>
		/// A time that has not been set shows STR_NO. Update forces the strip to repaint at once
		/// rather than waiting for the message loop.
		/// </summary>
		private void UpdateTimer()
		{
			tslTimingControlStartTime.Text = m_Manager.Timing.HasStartTime ? m_Manager.FormatDetectionTime(m_Manager.Timing.StartTime) : STR_NO;
			tslTimingControlStopTime.Text = m_Manager.Timing.HasStopTime ? m_Manager.FormatDetectionTime(m_Manager.Timing.StopTime) : STR_NO;
			tslTimingControlTiming.Text = Timing.Format(m_Manager.Timing.Duration);
			tstTiming.Update();
		}

		private void tmrTiming_Tick(object sender, EventArgs e)
		{
			// The timer stops itself once timing is no longer running, but still performs one last
			// update so the final duration is shown.
			if (!m_Manager.Timing.IsRunning) tmrTiming.Stop();
			UpdateTimer();
		}

		private void btnTimingControlStartStop_Click(object sender, EventArgs e)
		{

		}

		#endregion

		#region Menu: Help

		private void tmiHelpOpenSettingsDir_Click(object sender, EventArgs e)
		{
			// Opens the folder that holds the settings file through the shell.
			Process.Start(Path.GetDirectoryName(Manager.SETTINGS_FILE));
		}

		/// <summary>
		/// Restores every list saved in m_DefaultListStates to its recorded default layout and then
		/// saves the settings.
		/// </summary>
		private void tmiHelpResetListLayouts_Click(object sender, EventArgs e)
		{
			foreach (var item in m_DefaultListStates)
			{
				item.Key.RestoreState(item.Value);
			}
			SaveSettings(false);
		}

		private void tmiHelpOpenAppDir_Click(object sender, EventArgs e)
		{
			Process.Start(Path.GetDirectoryName(Application.ExecutablePath));
		}

		private void tmiHelpLog_Click(object sender, EventArgs e)
		{
			Process.Start(Dbg.LogFile);
		}

		private void installToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Installer install = new Installer();
			install.Install();
		}

		#endregion

		#region Device Buttons

		/// <summary>
		/// Shutdown is sent only to wireless devices that are both present and connected.
		/// </summary>
		private void tsbDeviceShutdown_Click(object sender, EventArgs e)
		{
			foreach (var item in m_SelectedDevices)
			{
				if (item is DeviceWireless && item.IsPresent && item.IsConnected)
				{
					(item as DeviceWireless).Shutdown();
				}
			}
		}

		/// <summary>
		/// The cached device selection is rebuilt from the list after clearing, so it holds no
		/// removed devices.
		/// </summary>
		private void tsbDevicesClear_Click(object sender, EventArgs e)
		{
			m_Manager.ClearDevices();
			UpdateSelection(olvDevices);
			DeviceListUpdated();
		}

		#endregion

		#region Output Buttons

		/// <summary>
		/// The clicked menu item selects the output type. The new output is added, its worker is
		/// started, the list is refreshed and the output is selected so its details show.
		/// </summary>
		private void tmiOutputAdd_Click(object sender, EventArgs e)
		{
			Output output = null;
			if (sender == tmiOutputAddKeyboard) output = new OutputKeyboard();
			else if (sender == tmiOutputAddFile) output = new OutputFile();
			else if (sender == tmiOutputAddHttp) output = new OutputHttp();
			m_Manager.Outputs.Add(output);
			output.StartWorker();
			this.OutputsUpdated();
			olvOutputs.SelectedObject = output;
		}

		private void tsbOutputRemove_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Do you really want to remove the selected items?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
			// The Outputs list is locked while items are removed and the view refreshed, so other
			// code locking the same list does not see it mid-change.
			lock (m_Manager.Outputs)
			{
				foreach (var item in olvOutputs.SelectedObjects)
				{
					m_Manager.Outputs.Remove(item as Output);
				}
				this.OutputsUpdated();
			}
		}

		private void tmiFileExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void tsbOutputEnableDisable_Click(object sender, EventArgs e)
		{
			// One handler serves both buttons: the enable button sets Enabled to true and the
			// other sets it to false.
			bool enabled = (sender == tsbOutputEnable);
			foreach (var item in olvOutputs.SelectedObjects) (item as Output).Settings.Enabled = enabled;
			olvOutputs.BuildList();
			plvOutputDetails.UpdatePropertyValues();
		}



		#endregion

		#region Participants

		private void tsbParticipantsEdit_Click(object sender, EventArgs e)
		{
			// Leaving edit mode commits any open cell edit first. Edit mode turns on grid lines
			// and single-click editing.
			bool edit = tsbParticipantsEdit.Checked;
			if (!edit && olvParticipants.IsCellEditing) olvParticipants.FinishCellEdit();
			olvParticipants.GridLines = edit;
			olvParticipants.CellEditActivation = edit ? ObjectListView.CellEditActivateMode.SingleClick : ObjectListView.CellEditActivateMode.None;
		}


		private void tctTabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Settings are saved when the user leaves the Settings tab; m_SelectedTab holds the
			// previously selected tab until it is updated on the next line.
			if (m_SelectedTab == tpgSettings) SaveSettings(true);
			m_SelectedTab = tctTabs.SelectedTab;
			UpdateChipFileAutoAdd();
		}

		#endregion


		#region Devices

		private void tsbDeviceAdvanced_CheckedChanged(object sender, EventArgs e)
		{
			// The Advanced toggle switches the device view between extended and standard
			// properties, then refreshes the buttons, since the console button also depends on it.
			plvDeviceDetails.PropertyScope = tsbDeviceAdvanced.Checked ? Property.Scopes.Extended : Property.Scopes.Standard;
			UpdateSelectedDeviceDetails();
		}

		#endregion

		#region Participants

		private void olvChipFile_CellEditStarting(object sender, CellEditEventArgs e)
		{
			Rectangle r = e.CellBounds;
			// Shifts the cell editor one pixel right and down inside the cell bounds.
			e.Control.SetBounds(r.Left + 1, r.Top + 1, r.Width, r.Height);
		}

		#endregion

		#region Help

		private void tmiHelpDrivers_Click(object sender, EventArgs e)
		{
			// Opens the driver help page in the default browser.
			Process.Start(@"https://www.vendor.example/fw/support/kb.php?id=3595-vendor-TagTool");
		}

		#endregion

		#region Participants

		/// <summary>
		/// Columns must be rebuilt for a change to IsVisible to take effect.
		/// </summary>
		void ShowTiming(bool show)
		{
			olcDetectionsTiming.IsVisible = show;
			olvDetections.RebuildColumns();
		}

		/// <summary>
		/// Prompts until the entry parses exactly in the configured detection time format, using
		/// the invariant culture, or until the user cancels (null). After the first try the prompt
		/// changes to an invalid-entry message.
		/// </summary>
		private void tsbDetectionsStartTimeSet_Click(object sender, EventArgs e)
		{
			string inputValue = m_Manager.FormatDetectionTime(m_Manager.Timing.HasStartTime ? m_Manager.Timing.StartTime : DateTime.Now);
			string format = m_Manager.Settings.General.DetectionTimeFormat;
			string txt = "Please enter a start time:" + format;
			while (true)
			{
				string enteredValue = InputBox.ShowInputBox(this, txt, Application.ProductName, inputValue);
				if (enteredValue == null) return;
				txt = "The entered start time was invalid. Please enter a start time in the correct format:\n" + format;
				DateTime value;
				if (DateTime.TryParseExact(enteredValue, format, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
				{
					m_Manager.Timing.SetStartTime(value);
					UpdateTimer();
					DetectionListUpdated();
					ShowTiming(true);
					return;
				}
			}
		}

		/// <summary>
		/// Toggles timing. The refresh timer is started only on start, and the stopped state is
		/// left for tmrTiming_Tick to detect. The button text and colour follow the resulting
		/// state.
		/// </summary>
		private void tsbTimingControlStartStop_Click(object sender, EventArgs e)
		{
			if (!m_Manager.Timing.IsRunning)
			{
				m_Manager.Timing.Start();
				tmrTiming.Start();
				DetectionListUpdated();
			}
			else
			{
				m_Manager.Timing.Stop();
			}
			tsbTimingControlStartStop.Text = m_Manager.Timing.IsRunning ? "STOP" : "START";
			tsbTimingControlStartStop.BackColor = m_Manager.Timing.IsRunning ? Color.LightCoral : Color.LimeGreen;
		}

		/// <summary>
		/// The Start Time toggle shows or hides both the timing strip and the timing column.
		/// </summary>
		private void tsbDetectionsStartTime_Click(object sender, EventArgs e)
		{
			tstTiming.Visible = tsbDetectionsStartTime.Checked;
			ShowTiming(tsbDetectionsStartTime.Checked);
		}

		#endregion

		#region Participants

		private void tsbParticipantsClearTags_Click(object sender, EventArgs e)
		{

		}

		private void tsbParticipantsLoad_Click(object sender, EventArgs e)
		{
			ofdTagFile.Filter = "All Files (*.csv, *.txt, *.tsv)|*.csv;*.txt;*.tsv|Tab Separated Values (*.tsv, *.txt)|*.tsv;*.txt|Semicolon Separated Values (*.csv, *.txt)|*.csv;*.txt|Comma Separated Values (*.csv, *.txt)|*.csv;*.txt";
			ofdTagFile.FileName = "";
			if (ofdTagFile.ShowDialog() != DialogResult.OK) return;

			string path = ofdTagFile.FileName;

			try
			{
				// The list's column order and visibility define how the file's fields are read. An
				// empty result is reported as a format mismatch.
				m_Manager.Participants.LoadFromFile(path, olvParticipants.AllColumns, true, true);

				if (m_Manager.Participants.Count == 0)
				{
					MessageBox.Show(this, "The selected file contains no valid participant items.\n\nPlease check if your columns match the file. You can reorder and show/hide columns in the participant list to match the file format.",
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				UpdateParticipantList();
			}
			catch (Exception ex)
			{
				ErrorMessage("Error reading file.", ex);
			}
		}

		/// <summary>
		/// Tags are loaded into a separate list, so the existing compare tags are replaced only if
		/// the file yields at least one tag.
		/// </summary>
		private void tsbTagsAddFromFile_Click(object sender, EventArgs e)
		{
			ofdTagFile.Filter = "All Files (*.csv, *.txt, *.tsv)|*.csv;*.txt;*.tsv|Tab Separated Values (*.tsv, *.txt)|*.tsv;*.txt|Semicolon Separated Values (*.csv, *.txt)|*.csv;*.txt|Comma Separated Values (*.csv, *.txt)|*.csv;*.txt";
			ofdTagFile.FileName = "";
			if (ofdTagFile.ShowDialog() != DialogResult.OK) return;

			string path = ofdTagFile.FileName;

			try
			{
				TagList tags = new TagList();
				tags.LoadFromFile(path, olvTags.AllColumns, true, true);

				if (tags.Count == 0)
				{
					MessageBox.Show(this, "The selected file contains no valid tag items.",
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				m_Manager.ClearCompareTags();
				m_Manager.AddCompareTags(tags);
				ShowCompareColumns();
				TagListUpdated();
			}
			catch (Exception ex)
			{
				ErrorMessage("Error reading file.", ex);
			}
		}

		/// <summary>
		/// Shows or hides the two comparison columns; callers pass false when the compare tags are
		/// cleared.
		/// </summary>
		void ShowCompareColumns(bool show = true)
		{
			olcTagsIsFromFile.IsVisible = show;
			olcTagsIsFromReader.IsVisible = show;
			olvTags.RebuildColumns();
		}

		/// <summary>
		/// Participants that are not unique are highlighted in orange.
		/// </summary>
		private void olvParticipants_FormatRow(object sender, FormatRowEventArgs e)
		{
			Participant participant = e.Model as Participant;
			if (participant != null && !participant.IsUnique)
			{
				e.Item.BackColor = Color.Orange;
			}
		}




		private void tsbTrayInit_Click(object sender, EventArgs e)
		{
			UpdateTrayList();
		}

		private void tmiFileClearAll_Click(object sender, EventArgs e)
		{
			// After confirmation, the detections, tags and participants are cleared, in that
			// order.
			if (MessageBox.Show("This will clear the detections, tags and participants list.\n\nDo you want to continue?",
				Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK) return;

			ClearDetections();
			ClearTags();
			ClearParticipants();
		}



		private void tsbTagsCompareClear_Click(object sender, EventArgs e)
		{
			m_Manager.ClearCompareTags();
			ShowCompareColumns(false);
			TagListUpdated();
		}

		/// <summary>
		/// Colours only the scanned, printed and checked columns, by marker: "X" green, "E" coral,
		/// "+" blue; any other value is left uncoloured.
		/// </summary>
		private void olvTrayList_FormatCell(object sender, FormatCellEventArgs e)
		{
			if (e.Column != olcTrayListScanned && e.Column != olcTrayListPrinted && e.Column != olcTrayListChecked) return;
			string value = Convert.ToString(e.CellValue);
			if (value == "X") e.SubItem.BackColor = Color.LightGreen;
			else if (value == "E") e.SubItem.BackColor = Color.LightCoral;
			else if (value == "+") e.SubItem.BackColor = Color.LightBlue;
		}

		#endregion

		#region Participants

		/// <summary>
		/// Keeps the manager's selected participant and the list selection in step.
		/// </summary>
		private void UpdateParticipantSelection(Participant newSelection)
		{
			m_Manager.SelectedBibNum = newSelection;
			olvParticipants.SelectObject(newSelection);
		}

		private void olvParticipants_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_Manager.SelectedBibNum = olvParticipants.SelectedObject as Participant;
		}

		private void tsbChipFileRemove_Click(object sender, EventArgs e)
		{
			// Participants are removed under a lock on the collection; the list is then deselected
			// and rebuilt.
			lock (m_Manager.Participants)
			{
				m_Manager.Participants.RemoveAll((b) => olvParticipants.SelectedObjects.Contains(b));
			}
			olvParticipants.DeselectAll();
			UpdateParticipantList();
		}

		/// <summary>
		/// Opens a modal test dialog for the first selected device and disposes of it once the
		/// dialog closes.
		/// </summary>
		private void tsbDeviceTest_Click(object sender, EventArgs e)
		{
			if (m_SelectedDevices.Count < 1) return;
			DeviceReader reader = m_SelectedDevices[0] as DeviceReader;
			frmReaderTest frm = new frmReaderTest(m_Manager, reader);
			frm.ShowDialog();
			frm.Dispose();
		}


		#endregion



		private void tsbTrayNew_Click(object sender, EventArgs e)
		{
			CreateNewTrayProject(true);
		}

		private void tsbTrayTemplateEditor_Click(object sender, EventArgs e)
		{
			frmTemplateEditor frm = new frmTemplateEditor(m_Manager);
			frm.ShowDialog();
			frm.Dispose();
		}

		private void tsbTraysMode_Click(object sender, EventArgs e)
		{
			// Each mode button shows green when checked and red otherwise, and the project's scan,
			// print and check flags are set to match.
			tsbTraysModeScan.Image = tsbTraysModeScan.Checked ? TagTool.Properties.Resources.bullet_green : TagTool.Properties.Resources.bullet_red;
			tsbTraysModePrint.Image = tsbTraysModePrint.Checked ? TagTool.Properties.Resources.bullet_green : TagTool.Properties.Resources.bullet_red;
			tsbTraysModeCheck.Image = tsbTraysModeCheck.Checked ? TagTool.Properties.Resources.bullet_green : TagTool.Properties.Resources.bullet_red;
			m_Manager.Project.DoScan = tsbTraysModeScan.Checked;
			m_Manager.Project.DoPrint = tsbTraysModePrint.Checked;
			m_Manager.Project.DoCheck = tsbTraysModeCheck.Checked;
		}

		private void tsbTraysEditProject_Click(object sender, EventArgs e)
		{
			// Edits a clone, so cancelling the dialog leaves the project's settings untouched; the
			// clone replaces them only on confirmation.
			TrayProjectSettings settings = m_Manager.Project.Settings.Clone() as TrayProjectSettings;
			if (!m_Manager.ShowProjectSettingsDialog(m_Manager.Project.Data, settings, true)) return;
			m_Manager.Project.Settings = settings;
			UpdateTrayView(true);
		}

		private void tsbParticipantsClearIds_Click(object sender, EventArgs e)
		{
			// Commits any open cell edit before every participant's transponder ID is cleared.
			olvParticipants.FinishCellEdit();
			foreach (Participant item in m_Manager.Participants)
			{
				item.SetTransponderId(null);
			}
			UpdateParticipantList();
		}

		private void tsbParticipantsReadIds_Click(object sender, EventArgs e)
		{
			if (m_Manager.Participants.Count == 0)
			{
				MessageBox.Show("Please add participants first!", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// Reading starts at the first participant when none is selected. The flag is set even
			// with no reader connected, and reading then begins once one connects.
			if (m_Manager.SelectedBibNum == null && m_Manager.Participants.Count > 0)
			{
				UpdateParticipantSelection(m_Manager.Participants[0]);
			}
			m_ReadingTransponderIds = true;
			UpdateChipFileAutoAdd();
			if (m_Manager.ConnectedReaders.Count == 0)
			{
				MessageBox.Show("Reading transponder IDs will start once a tag reader is connected.", Application.ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void tsbParticipantsStopReadingIds_Click(object sender, EventArgs e)
		{
			// Clears the reading flag and lets UpdateChipFileAutoAdd update the related state.
			m_ReadingTransponderIds = false;
			UpdateChipFileAutoAdd();
		}

		private void olvOutputs_FormatRow(object sender, FormatRowEventArgs e)
		{
			// Disabled outputs are drawn in grey.
			if ((e.Model as Output).Settings.Enabled == false) e.Item.ForeColor = Color.Gray;
		}

		private void plvOutputDetails_ChangesApplied(object sender, EventArgs e)
		{
			// Rebuilds the output list so an edited setting, such as Enabled, shows in its rows.
			olvOutputs.BuildList();
		}

		private void tsbDeviceConsole_Click(object sender, EventArgs e)
		{
			// The console opens only for exactly one selected DeviceReaderActiveAscii. It is shown
			// modally and disposed of afterwards.
			if (m_SelectedDevices.Count != 1 || !(m_SelectedDevices[0] is DeviceReaderActiveAscii)) return;
			frmConsole frm = new frmConsole(m_SelectedDevices[0] as DeviceReaderActiveAscii);
			frm.ShowDialog();
			frm.Dispose();
		}

		private void tsbDeviceAdvanced_Click(object sender, EventArgs e)
		{

		}

		private void tsbDevicesWirelessAbort_Click(object sender, EventArgs e)
		{
			m_Manager.AbortWirelessCommunication();
		}

		private void tscDevicesWirelessInterface_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The wireless reader changes only when an item is selected; an item that is not a
			// DeviceReaderActive sets it to null.
			if (tscDevicesWirelessInterface.SelectedItem != null)
			{
				m_Manager.WirelessReader = tscDevicesWirelessInterface.SelectedItem as DeviceReaderActive;
			}
		}


	}
}
