/*
 * Main window of the tag tool, working against a shared Manager that owns devices, detections,
 * tags, participants, outputs and settings. The constructor wires ObjectListView columns to model
 * properties through getter, putter and converter delegates, builds the tabs, restores saved list
 * layouts and tray modes, fills the lists and then starts the polling timers. The status helpers
 * turn the Manager's device state into the status bar text, balloon pop-ups and the tray icon.
 * SaveSettings writes list layouts and tray modes back to the Manager before saving. Exit runs the
 * save and shutdown steps at most once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using TagTool.Properties;
using static TagTool.Manager;

namespace TagTool
{
	public partial class frmMain : Form
	{
		/// <summary>
		/// Shown in the tray list when a scan, print or check step has not happened.
		/// </summary>
		const string STR_NO = "-";

		private Manager m_Manager;
		private List<Device> m_SelectedDevices = new List<Device>();
		private List<Detection> m_SelectedDetections = new List<Detection>();
		private List<Tag> m_SelectedTags = new List<Tag>();
		private List<Output> m_SelectedOutputs = new List<Output>();
		/// <summary>
		/// One-shot 50 ms timer that delays gathering selection details; its Tag carries the
		/// property list to refresh.
		/// </summary>
		private System.Windows.Forms.Timer m_SelectionDelayTimer;
		private Tray m_PrintTray;
		private bool m_ReadingTransponderIds;
		private TabPage m_SelectedTab;
		private List<TabPage> m_TabPages;
		/// <summary>
		/// Each list's layout as it was before the saved layouts were restored, kept per list.
		/// </summary>
		private Dictionary<ObjectListView, byte[]> m_DefaultListStates;
		/// <summary>
		/// When set, SaveSettings, UpdateParticipantList and OutputsUpdated return at once.
		/// </summary>
		private bool m_LockUpdate;
		private bool m_Closing;
		/// <summary>
		/// Starts true, which keeps IsKeyboardActive false until it is cleared.
		/// </summary>
		private bool m_Startup = true;
		/// <summary>
		/// Time of the last important status pop-up; other pop-ups are held back for 2 seconds
		/// after it.
		/// </summary>
		private DateTime m_LastImportantMessage = DateTime.MinValue;
		private Font m_BoldFont;

		public frmMain(Manager manager)
		{
			// The Manager must be assigned before anything else, because the status call and every
			// column delegate read it.
			m_Manager = manager;

			m_Manager.SetStatus("Preparing main window...");

			InitializeComponent();


			Application.ThreadException += Application_ThreadException;

			m_Manager.TrayScanFinished += M_Manager_TrayScanFinished;

			// Stop and restart this timer to delay gathering; the tick stops it, so it fires once
			// per start.
			m_SelectionDelayTimer = new System.Windows.Forms.Timer();
			m_SelectionDelayTimer.Interval = 50;
			m_SelectionDelayTimer.Tick += M_SelectionDelayTimer_Tick;

			tsbDevicePackFirmware.Visible = m_Manager.InternalMode;

			#region Build object list columns

			// Any exception while wiring columns is caught and dropped, so later columns may stay
			// unwired.
			try
			{
				olcDetectionsTime.AspectToStringConverter = delegate (object x)
				{
					return m_Manager.FormatDetectionTime((DateTime)x);
				};

				// Returns DateTime.MinValue for null, so the converter's (DateTime) cast never
				// receives null.
				olcDetectionsTime.AspectGetter = delegate (object x)
				{
					return x == null ? DateTime.MinValue : (x as Detection).DetectionTime;
				};

				//General

				olcDetectionsTiming.AspectGetter = delegate (object x)
				{
					return x == null ? null : Timing.Format((x as Detection).Timing);
				};

				//Detection

				olcDetectionsTransponderId.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Detection).TransponderId;
				};
				olcDetectionsTransponderId.GroupKeyGetter = TransponderIdGroupKeyGetter;

				olcDetectionsOrderId.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Detection).OrderId;
				};

				// Returns null when there is no tag or no participant; the converter below shows
				// null as an empty cell.
				olcDetectionsBibNumber.AspectGetter = delegate (object x)
				{
					if (x == null || !(x is Detection) || (x as Detection).Tag == null ||
						(x as Detection).Tag.Participant == null)
						return null;

					return (x as Detection).Tag.Participant.Bib;
				};

				olcDetectionsBibNumber.AspectToStringConverter = delegate (object x)
				{
					return x != null ? x.ToString() : "";
				};

				olcDetectionsBibNumber.GroupKeyGetter = BibNumGroupKeyGetter;

				// Only active detections have a battery voltage; other detection types give null.
				olcDetectionsBattery.AspectGetter = delegate (object x)
				{
					if (x == null) return null;

					DetectionActive detection = x as DetectionActive;
					if (detection == null)
						return null;

					return detection.BatteryVoltage;
				};

				olcDetectionsBattery.AspectToStringConverter = VoltageFormatter;

				olcDetectionsBattery.GroupKeyGetter = VoltageGroupKeyGetter;

				olcDetectionsSourceDevice.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Detection).Reader;
				};

				olcDetectionsCount.AspectGetter = delegate (object x)
				{
					return x == null ? 0 : (x as Detection).HitCount;
				};


				//Tag

				olcTagsTransponderId.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Tag).Id;
				};
				olcTagsTransponderId.GroupKeyGetter = TransponderIdGroupKeyGetter;

				olcTagsOrderId.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Tag).OrderId;
				};

				olcTagsBibNumber.AspectGetter = delegate (object x)
				{
					if (x == null || !(x is Tag) || (x as Tag).Participant == null)
						return null;

					return (x as Tag).Participant.Bib;
				};

				olcTagsBibNumber.AspectToStringConverter = delegate (object x)
				{
					return x != null ? x.ToString() : "";
				};

				olcTagsBibNumber.GroupKeyGetter = BibNumGroupKeyGetter;

				// The `is` test also covers null, so no separate null check is needed.
				olcTagsBattery.AspectGetter = delegate (object x)
				{
					if (!(x is TagActive))
						return null;

					return (x as TagActive).BatteryVoltage;
				};

				olcTagsBattery.AspectToStringConverter = VoltageFormatter;

				olcTagsBattery.GroupKeyGetter = VoltageGroupKeyGetter;

				olcTagsDetections.AspectGetter = delegate (object x)
				{
					return (x as Tag).TotalHitCount;
				};

				olcTagsLastSeen.AspectToStringConverter = delegate (object x)
				{
					return m_Manager.FormatDetectionTime((DateTime)x);
				};
				// Tags with no detection yet give DateTime.MinValue, which the converter above
				// then formats.
				olcTagsLastSeen.AspectGetter = delegate (object x)
				{
					return (x as Tag).LatestDetection != null ? (x as Tag).LatestDetection.DetectionTime : DateTime.MinValue;
				};

				olcTagsIsFromReader.AspectGetter = delegate (object x)
				{
					return (x as Tag).IsFromReader;
				};

				olcTagsIsFromFile.AspectGetter = delegate (object x)
				{
					return (x as Tag).IsFromFile;
				};

				//Participants

				olcParticipantsBibNumber.AspectGetter = delegate (object x)
				{
					return x == null ? 0 : (x as Participant).Bib;
				};
				// Text that does not parse as an integer is ignored and the old bib stays: "42"
				// sets 42, "12a" changes nothing.
				olcParticipantsBibNumber.AspectPutter = delegate (object x, object newValue)
				{
					int parse;
					if (Int32.TryParse(Convert.ToString(newValue), out parse))
						(x as Participant).Bib = parse;
				};
				olcParticipantsBibNumber.GroupKeyGetter = BibNumGroupKeyGetter;

				olcParticipantsTransponderId.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Participant).TransponderId;
				};
				olcParticipantsTransponderId.AspectPutter = delegate (object x, object newValue)
				{
					(x as Participant).TransponderId = newValue.ToString();
				};
				olcParticipantsTransponderId.GroupKeyGetter = TransponderIdGroupKeyGetter;

				olcParticipantsField1.AspectGetter = delegate (object x)
				{
					return (x == null ? "" : (x as Participant).Field1);
				};
				olcParticipantsField1.AspectPutter = delegate (object x, object newValue)
				{
					(x as Participant).Field1 = newValue.ToString();
				};

				olcParticipantsField2.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Participant).Field2;
				};
				olcParticipantsField2.AspectPutter = delegate (object x, object newValue)
				{
					(x as Participant).Field2 = newValue.ToString();
				};

				olcParticipantsField3.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Participant).Field3;
				};
				olcParticipantsField3.AspectPutter = delegate (object x, object newValue)
				{
					(x as Participant).Field3 = newValue.ToString();
				};

				olcParticipantsField4.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Participant).Field4;
				};
				olcParticipantsField4.AspectPutter = delegate (object x, object newValue)
				{
					(x as Participant).Field4 = newValue.ToString();
				};


				//Outputs

				olcOutputName.ImageGetter = delegate (object x)
				{
					// The image key is the output's type name, plus "_Disabled" when the output is
					// disabled.
					return x == null ? "" : x.GetType().Name + ((x as Output).Settings.Enabled ? "" : "_Disabled");
				};
				olcOutputName.AspectGetter = delegate (object x)
				{
					return x == null ? "" : (x as Output).Settings.Name;
				};
				olcOutputFormat.AspectGetter = delegate (object x)
				{
					return x == null ? "" : (x as Output).Settings.DataFormat;
				};
				olcOutputDestination.AspectGetter = delegate (object x)
				{
					return x == null ? "" : (x as Output).LastDestination;
				};
				olcOutputLinesWaiting.AspectGetter = delegate (object x)
				{
					return x == null ? 0 : (x as Output).QueuedItemCount;
				};
				olcOutputLinesTotal.AspectGetter = delegate (object x)
				{
					return x == null ? 0 : (x as Output).TotalDatasetCounter;
				};
				olcOutputLinesSession.AspectGetter = delegate (object x)
				{
					return x == null ? 0 : (x as Output).SessionDatasetCounter;
				};
				olcOutputStatus.AspectGetter = delegate (object x)
				{
					return x == null ? "" : (x as Output).LastError;
				};


				//Tray List

				olcTrayListName.AspectGetter = delegate (object x)
				{
					return x == null ? null : (x as Tray).Name;
				};
				olcTrayListName.AspectPutter = delegate (object x, object newValue)
				{
					(x as Tray).Name = newValue.ToString();
				};

				// Both ends depend on FirstBib, so a tray without a first bib shows just " - ".
				olcTrayListNumRange.AspectGetter = delegate (object x)
				{
					Tray tray = x as Tray;
					if (tray == null)
						return null;
					return string.Format("{0} - {1}",
						(tray.FirstBib != null) ? tray.FirstBib.ToString() : "",
						(tray.FirstBib != null) ? tray.LastBib.ToString() : "");
				};

				olcTrayListScanned.AspectGetter = delegate (object x)
				{
					if (!(x is Tray))
						return null;

					// X means successful, + processing, - not done; any other state shows E.
					switch (((Tray)x).ScanState)
					{
						case Tray.ScanStates.Successful:
							return "X";
						case Tray.ScanStates.Processing:
							return "+";
						case Tray.ScanStates.None:
							return STR_NO;
						default:
							return "E";
					}
				};

				olcTrayListPrinted.AspectGetter = delegate (object x)
				{
					return x == null ? null : ((x as Tray).IsPrinted ? "X" : STR_NO);
				};

				olcTrayListChecked.AspectGetter = delegate (object x)
				{
					if (!(x is Tray))
						return null;

					switch (((Tray)x).CheckState)
					{
						case Tray.ScanStates.Successful:
							return "X";
						case Tray.ScanStates.Processing:
							return "+";
						case Tray.ScanStates.None:
							return STR_NO;
						default:
							return "E";
					}
				};


				//Devices

				olcDevicesName.AspectGetter = delegate (object x)
				{
					return (x as Device).Name;
				};
				olcDevicesName.ImageGetter = delegate (object x)
				{
					return x == null ? null : (x as Device).InternalName;
				};
				olcDevicesName.GroupKeyGetter = delegate (object x)
				{
					return x == null ? null : (x as Device).Group;
				};

				// Devices without settings show an empty serial number.
				olcDeviceId.AspectGetter = delegate (object x)
			{
				var device = x as Device;
				if (device == null || device.Settings == null)
				{
					return "";
				}
				return device.Settings.Serialnumber;

			};

			olcDevicesFirmware.AspectGetter = delegate (object x)
				{
					var device = (x as Device);
					return x == null ? null : (device.Settings.FirmwareVersion);
				};

				// Only active readers and wireless devices have a channel; an active reader's
				// settings win when both casts succeed.
				olcDevicesChannel.AspectGetter = delegate (object x)
				{
				var activeReader = (x as DeviceReaderActive);
				var wirelessDevice = (x as DeviceWireless);
				if (activeReader == null && wirelessDevice == null)
					{
						return "";
					}
				return "#" + Convert.ToString(activeReader != null ? activeReader.TypedSettings.ChannelDisplay : wirelessDevice.TypedSettings.ChannelDisplay);
			};

				// int.MinValue marks devices that are not wireless; the converter below turns it
				// into an empty cell, and -67 into "-67 dBm".
				olcDevicesDbm.AspectGetter = delegate (object x)
				{
				var wirelessDevice = (x as DeviceWireless);
					return wirelessDevice != null ? wirelessDevice.LastDbm : int.MinValue;
				};
				olcDevicesDbm.AspectToStringConverter = delegate (object x)
				{
				return x != null
						? ((int) x != int.MinValue ? String.Format("{0} dBm", x) : "")
						: null;
				};

				// int.MinValue again means no battery value; the converter shows 80 as "80%" and
				// the marker as empty.
				olcDevicesBattery.AspectGetter = delegate (object x)
				{
				var activeReader = (x as DeviceReaderActive);
				var wirelessDevice = (x as DeviceWireless);
				if (activeReader == null && wirelessDevice == null)
					{
						return int.MinValue;
					}
				return (activeReader != null ? activeReader.TypedSettings.BatteryPercentage : wirelessDevice.TypedSettings.BatteryPercentage);
			};
			olcDevicesBattery.AspectToStringConverter = delegate (object x)
				{
				return x != null ? ((int)x != int.MinValue ? String.Format("{0}%", x) : "") : null;
				};

				olcDevicesCustomerID.AspectGetter = delegate (object x)
				{
				return x != null ? (x is DeviceWirelessTrackbox ? (x as DeviceWirelessTrackbox).TypedSettings.Customer : "") : null;
				};

				// Format indexes are swapped: rate (argument 1) is rounded to a whole number and
				// printed first. Rate 12.6 with total 500 gives "Rate: 13 per s" then "Total:
				// 500".
				olcDevicesDetections.AspectGetter = delegate (object x)
				{
					return x == null ? null : ((x as DeviceReader) != null ? string.Format("Rate: {1:0} per s\nTotal: {0}", (x as DeviceReader).TotalDetectionCount, (x as DeviceReader).CurrentDetectionRate) : "");
				};

				olcDevicesState.ImageGetter = delegate (object x)
				{
					return x == null ? null : (x as Device).State.ToString();
				};
				// The second line shows the first non-empty item in this order: status message,
				// warning, new-firmware notice.
				olcDevicesState.AspectGetter = delegate (object x)
				{
					Device device = (x as Device);
					return device == null ? null : Convert.ToString(device.State) + "\r\n" +
					   (!string.IsNullOrEmpty(device.StatusMessage) ? device.StatusMessage :
						(device.HasWarning ? "Warning: " + device.WarningMessage :
						(device.IsNewerFirmwareAvailable ? "New firmware available!" : "")));
				};

				// Groups are built from the name column, whose group key is the device's Group;
				// within a group, rows sort by serial number.
				olvDevices.AlwaysGroupByColumn = olcDevicesName;
				olvDevices.AlwaysGroupBySortOrder = SortOrder.Ascending;
				olvDevices.PrimarySortColumn = olcDeviceId;
				olvDevices.ShowGroups = true;
			}
			catch
			{
				//ignore...
			}

			#endregion

			#region  Build main view tabs

			plvSettings.SelectedObject = m_Manager.Settings.General;

			View currentView = new View();
			m_TabPages = new List<TabPage>();
			tctTabs.ImageList = m_Manager.Settings.ViewIcons;
			// Each view tab is matched to a tab page by using its Id as the page index.
			foreach (View.Tab viewTab in currentView.TabList)
			{
				TabPage tabPage = tctTabs.TabPages[(int)viewTab.Id];
				tabPage.ImageKey = viewTab.Icon;
				m_TabPages.Add(tabPage);
			}

			// The first configured view is always activated at startup.
			m_Manager.Settings.ActivateView(m_Manager.Settings.Views[0]);

			//Restore selected tab
			if (tctTabs.TabPages.ContainsKey(m_Manager.Settings.SelectedTab))
				tctTabs.SelectTab(m_Manager.Settings.SelectedTab);

			#endregion

			#region Initialize visual criteria

			Icon = Properties.Resources.rrkbd_icon;

			ntiNotify.Icon = Properties.Resources.rrkbd_inactive;

			Text = this.Text + " " + manager.VersionInfo;

			m_SelectedDetections = new List<Detection>();
			m_SelectedTags = new List<Tag>();
			m_SelectedOutputs = new List<Output>();
			m_SelectedDevices = new List<Device>();

			#endregion

			LoadSettings();

			olvParticipants.SetObjects(m_Manager.Participants);

			#region Save list state defaults

			// These defaults are captured before the saved layouts are restored, so they hold the
			// designer layout.
			m_DefaultListStates = new Dictionary<ObjectListView, byte[]>();
			foreach (var list in new ObjectListView[] { olvDetections, olvTags, olvParticipants, olvOutputs, olvDevices })
				m_DefaultListStates[list] = list.SaveState();

			olvDetections.RestoreState(m_Manager.Settings.DetectionListState);
			olvTags.RestoreState(m_Manager.Settings.TagListState);
			olvParticipants.RestoreState(m_Manager.Settings.ParticipantListState);
			olvOutputs.RestoreState(m_Manager.Settings.OutputListState);
			olvDevices.RestoreState(m_Manager.Settings.DeviceListState);

			#endregion

			//Tray mode
			tsbTraysModeScan.Checked = m_Manager.Project.DoScan;
			tsbTraysModePrint.Checked = m_Manager.Project.DoPrint;
			tsbTraysModeCheck.Checked = m_Manager.Project.DoCheck;
			// Runs the mode handler once, so the restored check states take effect as if a mode
			// button had been clicked.
			tsbTraysMode_Click(null, null);

			// Sets the counters and detail panels for data that is already loaded.
			DetectionListUpdated();
			TagListUpdated();
			UpdateParticipantList();
			OutputsUpdated();
			UpdateTrayList();

			tstTiming.Visible = false;

			spcDetections.Panel2Collapsed = true;
			spcTags.Panel2Collapsed = true;
			spcOutputs.Panel2Collapsed = true;
			spcDevices.Panel2Collapsed = true;

			// When started minimized, only a balloon appears and the form stays hidden.
			if (m_Manager.Settings.General.RunMinimized)
				PopupMessage("Application started.");
			else
				ShowForm();


			// Reading Handle here ensures the window handle exists before it is registered for USB
			// device notifications.
			UsbNotification.RegisterUsbDeviceNotification(Handle);

			// Devices are refreshed and the timers started only after the window is fully set up,
			// since timer work updates the lists.
			m_Manager.UpdateDevices();

			tmrAutoConnect.Start();
			tmrRead.Start();
			tmrReadReaderSettings.Start();

			tmrStartDelay.Start();

			m_Manager.SetStatus(null);

			m_Manager.HideSplash();
		}

		/// <summary>
		/// Stopping first makes the timer one-shot. A Tag that is not a PropertyListView is passed
		/// on as null.
		/// </summary>
		private void M_SelectionDelayTimer_Tick(object sender, EventArgs e)
		{
			m_SelectionDelayTimer.Stop();
			GatherSelectionDetails(m_SelectionDelayTimer.Tag as PropertyListView);
		}

		/// <summary>
		/// False during startup and while keyboard output is paused from the tray menu.
		/// </summary>
		protected bool IsKeyboardActive
		{
			get
			{
				return !m_Startup && !tmiTrayPauseKeyboard.Checked;
			}
		}

		#region Helpers

		/// <summary>
		/// The exception text, if any, is added after a blank line; the message is logged before
		/// the modal box blocks.
		/// </summary>
		private void ErrorMessage(string message, Exception e)
		{
			if (e != null)
				message += "\n\n" + e.Message;

			Dbg.Log(Dbg.Level.Error, null, message, e);

			MessageBox.Show(this, message,
				Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Restarting tmrHideTip starts its countdown again from zero for the new balloon.
		/// </summary>
		private void PopupMessage(string message)
		{
			ntiNotify.BalloonTipText = message;
			ntiNotify.ShowBalloonTip(0);
			tmrHideTip.Stop();
			tmrHideTip.Start();
		}

		/// <summary>
		/// Always updates the status bar text and icon. A pop-up (and log entry) follows only when
		/// the text changed, a pop-up was requested and more than 2000 ms have passed since the
		/// last important message. For example, after an important message at t=0, a pop-up at
		/// t=1.5 s shows only in the bar. Returns whether the text changed.
		/// </summary>
		private bool Status(string message, StatusType type, bool popupMessage = false, bool importantMessage = false)
		{
			bool changed = (message != tslStatus.Text);
			tslStatus.Text = message;
			if (type == StatusType.Waiting)
				tslStatus.Image = Resources.hourglass;
			else if (type == StatusType.Connected)
				tslStatus.Image = Resources.link;
			else if (type == StatusType.Error)
				tslStatus.Image = Resources.error;
			else
				tslStatus.Image = null;

			// Forces the strip to repaint now, so the status shows even while the UI thread stays
			// busy.
			stsStatus.Update();

			if (changed && popupMessage && (DateTime.Now.Subtract(m_LastImportantMessage).TotalMilliseconds) > 2000)
			{
				Dbg.Log(type == StatusType.Error ? Dbg.Level.Error : Dbg.Level.Info, null, message, null);
				if (importantMessage)
					m_LastImportantMessage = DateTime.Now;
				PopupMessage(message);
			}

			return changed;
		}
		#endregion

		#region Settings

		/// <summary>
		/// With generalSettingsOnly, list layouts, the selected tab and the project defaults are
		/// left as they were. Tray modes are written every time. LoadSettings runs afterwards so
		/// the saved time format is applied to the detail panels.
		/// </summary>
		private void SaveSettings(bool generalSettingsOnly = false)
		{
			if (m_LockUpdate)
				return;

			if (!generalSettingsOnly)
			{
				m_Manager.Settings.DetectionListState = olvDetections.SaveState();
				m_Manager.Settings.TagListState = olvTags.SaveState();
				m_Manager.Settings.ParticipantListState = olvParticipants.SaveState();
				m_Manager.Settings.OutputListState = olvOutputs.SaveState();
				m_Manager.Settings.DeviceListState = olvDevices.SaveState();

				m_Manager.Settings.SelectedTab = tctTabs.SelectedTab.Name;

				//Save project settings globally, too
				m_Manager.Settings.TrayProjectDefaults = m_Manager.Project.Settings;
			}

			m_Manager.Project.DoScan = tsbTraysModeScan.Checked;
			m_Manager.Project.DoPrint = tsbTraysModePrint.Checked;
			m_Manager.Project.DoCheck = tsbTraysModeCheck.Checked;

			m_Manager.SaveSettings(generalSettingsOnly);

			LoadSettings();
		}

		/// <summary>
		/// Applies the configured time format to the detection, tag and device detail panels.
		/// </summary>
		private void LoadSettings()
		{
			string timeFormat = m_Manager.Settings.General.DetectionTimeFormat;
			plvDetectionDetails.DateTimeFormat = timeFormat;
			plvTagDetails.DateTimeFormat = timeFormat;
			plvDeviceDetails.DateTimeFormat = timeFormat;
		}

		#endregion

		#region Exit

		/// <summary>
		/// Timers are stopped first so no tick acts on devices while the Manager stops them.
		/// </summary>
		private void PrepareExit()
		{
			tmrRead.Stop();
			tmrReadReaderSettings.Stop();
			tmrAutoConnect.Stop();
			tmrReadReaderSettings.Stop();

			m_Manager.StopAll();
		}
		#endregion

		#region Status

		/// <summary>
		/// Requests settings only from readers that accept outside config changes and are neither
		/// busy nor waiting, so no new request queues behind one in progress.
		/// </summary>
		private void UpdateReaderSettings()
		{
			foreach (Device reader in m_Manager.ConnectedReaders)
				if (reader.CanExternallyChangeConfig && !reader.IsBusy && !reader.IsWaiting)
					reader.EnqueueCommand(new CmdGetSettings());
		}

		/// <summary>
		/// The reader argument is not used; only the tray icon is refreshed.
		/// </summary>
		private void UpdateReaderStatus(Device reader)
		{
			UpdateTrayIcon();
		}

		private void UpdateStatus()
		{
			// The Manager gets the same keyboard state that the status bar shows.
			m_Manager.IsKeyboardActive = IsKeyboardActive;
			tslStatusKeyboard.Text = "Keyboard " + (IsKeyboardActive ? "active" : "inactive");
			tslStatusKeyboard.Image = IsKeyboardActive ? Resources.keyboard_active : Resources.keyboard_inactive;

			// Only the first device with an error and the first with a warning are reported.
			Device readerWithError = m_Manager.Devices.Find(e => e.LastError != null);

			Device readerUnsupported = null;

			Device readerWithWarning = m_Manager.Devices.Find(e => e.HasWarning);

			// With no reader connected, an error beats auto-connect waiting, which beats plain
			// "Ready.".
			if (m_Manager.ConnectedReaders.Count == 0)
				if (readerWithError != null)
					Status(String.Format("Device with error: {0}", readerWithError.Name), StatusType.Error, true, true);
				else if (readerUnsupported != null)
					Status(String.Format("Unsupported device found: {0}", readerUnsupported.Name), StatusType.Error, true, true);
				else if (tsbReaderAutoConnect.Checked)
					Status("Waiting for a tag reader device to connect...", StatusType.Waiting, true);
				else
					Status("Ready.", StatusType.Ready);

			else
			{
				DeviceReader readerWaiting = null;

				if (readerWaiting != null)
					Status(String.Format("Receiving data from {0} ({1})...", readerWaiting.Name, readerWaiting.Settings.Serialnumber), StatusType.Waiting, true);
				
				else if (m_Manager.ActiveTags.Count > 0)
					Status(String.Format("{0} tag{1} detected.", m_Manager.ActiveTags.Count, m_Manager.ActiveTags.Count > 1 ? "s" : ""), StatusType.Ready);
				else
				{
					string message = "";
					bool error = (readerWithError != null) || (readerUnsupported != null);
					if (readerWithError != null)
						message += "Device with error. ";
					else if (readerUnsupported != null)
						message += "Unsupported devices. ";
					else if (readerWithWarning != null)
						message += string.Format("Warning {0}. ", readerWithWarning.WarningMessage);

					if (m_Manager.ConnectedReaders.Count == 1)
						message += string.Format("Connected to {0}.", m_Manager.ConnectedReaders[0].Name);
					else
						message += string.Format("Connected to {0} reader devices.", m_Manager.ConnectedReaders.Count);

					// Pops up during startup or on error or warning; only an error or warning
					// counts as important and holds back later pop-ups.
					Status(message, error ? StatusType.Error : StatusType.Connected, (m_Startup | error || readerWithWarning != null), error || readerWithWarning != null);
				}
			}

			UpdateTrayIcon();
		}

		/// <summary>
		/// The active icon needs at least one connected reader and the keyboard active; otherwise
		/// the inactive icon shows.
		/// </summary>
		private void UpdateTrayIcon()
		{
			Icon icon = Properties.Resources.rrkbd_inactive;
			if ((m_Manager.ConnectedReaders.Count > 0) && IsKeyboardActive)
				icon = Properties.Resources.rrkbd_icon;

			ntiNotify.Icon = icon;
		}

		private void UpdateParticipantList()
		{
			if (m_LockUpdate)
				return;

			tslChipFileCount.Text = string.Format("{0} Items", m_Manager.Participants.Count);

			// The detection and tag lists are rebuilt too, because their bib columns read through
			// Tag.Participant.
			olvParticipants.SetObjects(m_Manager.Participants);
			olvDetections.BuildList();
			olvTags.BuildList();

			UpdateSelectionDetails(plvDetectionDetails);
		}

		private void OutputsUpdated()
		{
			if (m_LockUpdate)
				return;

			// A row count that differs from the Manager's outputs means outputs were added or
			// removed, so the list is rebound; otherwise only the values are refreshed. For
			// example, 3 rows and 4 outputs trigger a rebind.
			if (olvOutputs.Items.Count != m_Manager.Outputs.Count)
			{
				olvOutputs.ClearObjects();
				olvOutputs.SetObjects(m_Manager.Outputs);
			}
			else
			{
				olvOutputs.BuildList();
			}
		}

		private bool UpdateTagBibNum(Tag tag, object startNum = null)
		{
			return true;
		}

		#endregion

		private void ReaderSettingsUpdated()
		{
			tmrReadReaderSettings.Start();
		}

		#region Data

		/// <summary>
		/// After the Manager clears the data, the list, selection, details and counter are
		/// refreshed in that order, so the details show the now-empty selection.
		/// </summary>
		public void ClearDetections()
		{
			m_Manager.ClearDetections();

			olvDetections.BuildList();
			UpdateSelection(olvDetections);
			GatherSelectionDetails(plvDetectionDetails);
			DetectionListUpdated();
		}

		public void ClearTags()
		{
			m_Manager.ClearTags();

			olvTags.BuildList();
			// Compare columns are hidden as well when tags are cleared.
			ShowCompareColumns(false);
			UpdateSelection(olvTags);
			GatherSelectionDetails(plvTagDetails);
			TagListUpdated();
		}

		public void ClearParticipants()
		{
			m_Manager.ClearParticipants();

			UpdateParticipantList();
		}

		#endregion

		#region Copy Helpers

		/// <summary>
		/// A null tag gives the header row. Each tag needs a latest detection with a reader. Tags
		/// that are not active tags give an empty battery field.
		/// </summary>
		private string GenerateTagLine(Tag tag, string seperator = "\t")
		{
			List<string> items = new List<string>(4);

			if (tag != null)
			{
				items.Add(tag.LatestDetection.DetectionTime.ToString());
				items.Add(tag.Id);
				items.Add((tag is TagActive) ? Convert.ToString((tag as TagActive).BatteryVoltage) : "");
				items.Add(tag.LatestDetection.Reader.Name);
			}
			else
			{
				items.Add("Date/Time");
				items.Add("Tag");
				items.Add("Battery Info");
				items.Add("Reader Device");
			}

			return string.Join(seperator, items.ToArray());
		}

		/// <summary>
		/// lastColumn -1 means the last column. Both bounds are inclusive, so firstColumn 1 with
		/// four columns copies columns 1 to 3. Every line, the header included, ends with a
		/// newline.
		/// </summary>
		private string ListViewToString(ListView lvw, string seperator = "\t", int firstColumn = 0, int lastColumn = -1, bool header = true, bool selectedOnly = false)
		{
			if (lastColumn == -1)
				lastColumn = lvw.Columns.Count - 1;

			List<string> items = new List<string>(lastColumn - firstColumn + 1);
			StringBuilder sb = new StringBuilder();

			// Header
			if (header)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
					items.Add(lvw.Columns[column].Text);
				sb.AppendLine(string.Join(seperator, items.ToArray()));
			}

			// Contents
			foreach (ListViewItem item in lvw.Items)
			{
				// Rows whose name starts with "$$header" are skipped.
				if (item.Name.StartsWith("$$header"))
					continue;
				if (selectedOnly && !item.Selected)
					continue;

				items.Clear();
				for (int subitem = firstColumn; subitem <= lastColumn; subitem++)
					items.Add(item.SubItems[subitem].Text);
				sb.AppendLine(string.Join(seperator, items.ToArray()));
			}

			return sb.ToString();
		}
		#endregion

		#region Main parts update

		/// <summary>
		/// Tells the toolstrip to repaint at once, then refreshes the shown detection's property
		/// values.
		/// </summary>
		private void DetectionListUpdated()
		{
			tslDetectionsCount.Text = string.Format("{0} Detections", m_Manager.Detections.Count);
			tstDetections.Update();
			plvDetectionDetails.UpdatePropertyValues();
		}

		private void TagListUpdated()
		{
			tslTagsCount.Text = string.Format("{0} Tags", m_Manager.Tags.Count);
			tstTags.Update();
			plvTagDetails.UpdatePropertyValues();
		}
		#endregion

		#region Close

		/// <summary>
		/// Once closing has started, later calls return true without asking again. A No answer
		/// returns false and changes nothing.
		/// </summary>
		private bool Exit(bool ask)
		{
			if (m_Closing)
				return true;

			if (ask && MessageBox.Show(this, "You are going to terminate TagTool.\n\nAre you sure?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return false;

			// The flag is set before any shutdown work, so calls made during the shutdown see it.
			m_Closing = true;

			Hide();

			// Settings are saved before devices are stopped, so list layouts and tray modes are
			// written while the window still exists.
			SaveSettings();
			PrepareExit();

			Application.Exit();

			return true;
		}
		#endregion
	}
}
