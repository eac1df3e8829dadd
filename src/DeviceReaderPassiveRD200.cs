/*
 * Drives a USB passive RFID reader through the RD200 library on a background worker. Connect
 * starts the worker, which opens the device, calls Init to read model, serial number, firmware and
 * current settings, then polls until cancelled, alternating between the command queue and tag
 * reads. Decoded tags become passive detections appended to the shared receive buffer under a
 * lock. Setting changes are pushed to the device through SetSetting and read back through
 * GetSettings, both scaling ReadPower between a 0–100 percentage and the device's power units.
 */
using RfidDotNet;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

namespace TagTool
{
	public class DeviceReaderPassiveRD200: DeviceReaderPassive
	{
		#region Constants

		public const uint VID = 0x0E6A;
		public const uint PID = 0x350;
		public const string USB_ENUMERATOR = "USB\\VID_0E6A&PID_0350&MI_00";

		protected const int READ_DELAY = 50;

		#endregion

		#region Properties

		[XmlIgnore]
		public SettingsDeviceReaderPassiveRD200 TypedSettings { get { return this.Settings as SettingsDeviceReaderPassiveRD200; } }

		protected RD200 m_Reader;
		public RD200 Reader { get { return this.m_Reader; } }

		public override string InternalName { get { return "RD200"; } set { } }
		/// <summary>
		/// Init builds FirmwareVersion as "major.minor" from the model string, e.g. 192 becomes
		/// "1.92", so this compares equal and passes.
		/// </summary>
		public override bool IsFirmwareSupported { get { return new Version(this.Settings.FirmwareVersion) >= new Version("1.92"); } }

		/// <summary>
		/// Takes the leading non-space word as name and a following run of digits as fw, which Init
		/// splits into a version.
		/// </summary>
		protected Regex m_VersionRex = new Regex(@"^(?<name>\S+).*?(?<fw>\d+)", RegexOptions.IgnoreCase);

		#endregion

		#region Construction and destruction

		public DeviceReaderPassiveRD200()
			: base()
		{
		}

		public DeviceReaderPassiveRD200(Manager manager, UsbDevice device)
			: base(manager, device)
		{
		}

		#endregion

		#region Methods

		protected override void InitializeObject()
		{
			// TypedSettings depends on this assignment being of the RD200 settings type.
			this.Settings = new SettingsDeviceReaderPassiveRD200();

			this.Name = "Passive Reader MK2";

			base.InitializeObject();

			this.m_Reader = new RD200(VID, PID);
		}

		protected override void SetSetting(string settingName)
		{
			if (!this.IsConnected) return;

			if (settingName == "ReadPower")				
			{
				// Maps percent to device units with integer division: 100 gives 18, 50 gives 8, 7
				// gives -1.
				if (!this.m_Reader.ISO180006C_SetReaderPower(this.TypedSettings.ReadPower * 20 / 100 - 2))
					throw new Exception("Error setting reader power to " + this.TypedSettings.ReadPower.ToString());
				Thread.Sleep(1000);	// settings are only applied once in a while
			}
			else if (settingName == "FrequencyBand")
			{
				RD200.FrequencyRange range = RD200.FrequencyRange.EU;
				// AUS is sent to the device as the CN range, and GetSettings maps CN back to AUS.
				if (this.TypedSettings.FrequencyBand == SettingsDeviceReaderPassiveRD200.FreqBand.US)
					range = RD200.FrequencyRange.US;
				else if (this.TypedSettings.FrequencyBand == SettingsDeviceReaderPassiveRD200.FreqBand.AUS)
					range = RD200.FrequencyRange.CN;
				if (!this.m_Reader.ISO180006C_SetFrequencyRange(range))
					throw new Exception("Error setting frequency range to " + this.TypedSettings.FrequencyBand.ToString());
				Thread.Sleep(1000);	// settings are only applied once in a while
			}
			else if (settingName == "DetectionBeep")
			{
				if (!this.m_Reader.SetReadCardMode(false, false, this.TypedSettings.DetectionBeep, true, false))
					throw new Exception("Error setting detection beep to " + this.TypedSettings.DetectionBeep.ToString());
			}
		}

		protected override void GetSettings(bool force = false)
		{
			// force lets Init read settings before m_IsConnected is set.
			if (!this.IsConnected && !force) return;

			this.Settings.LockUpdates = true;
			try
			{
				// Only the third flag of the read-card mode is used; the other outputs are
				// discarded.
				bool unused = false;
				bool detectionBeep = false;
				this.m_Reader.GetReadCardMode(ref unused, ref unused, ref detectionBeep, ref unused, ref unused);
				this.TypedSettings.DetectionBeep = detectionBeep;

				RD200.FrequencyRange range = this.m_Reader.ISO180006C_GetFrequencyRange();
				switch (range)
				{
					case RD200.FrequencyRange.EU: this.TypedSettings.FrequencyBand = SettingsDeviceReaderPassiveRD200.FreqBand.EU; break;
					case RD200.FrequencyRange.US: this.TypedSettings.FrequencyBand = SettingsDeviceReaderPassiveRD200.FreqBand.US; break;
					case RD200.FrequencyRange.CN: this.TypedSettings.FrequencyBand = SettingsDeviceReaderPassiveRD200.FreqBand.AUS; break;
					// An unrecognised range falls back to EU and logs the raw value.
					default: 
						this.TypedSettings.FrequencyBand = SettingsDeviceReaderPassiveRD200.FreqBand.EU;
						Dbg.Log(Dbg.Level.Warning, this, "Unknown fequency band: " + Convert.ToString((int)range));
						break;
				}

				int readerPower = this.m_Reader.ISO180006C_GetReaderPower();
				if (readerPower == int.MinValue)
				{
					Dbg.Log(Dbg.Level.Warning, this, "Error reading reader power");
					// Leaves ReadPower at its previous value; the finally block still releases
					// LockUpdates.
					return;
				}
				// Inverse of the SetSetting scaling: 18 gives 100, 8 gives 50. Integer rounding
				// means -1 gives 5, not 7, and results outside 0–255 make Convert.ToByte throw.
				this.TypedSettings.ReadPower = Convert.ToByte((readerPower + 2) * 100 / 20);
			}
			finally
			{
				this.Settings.LockUpdates = false;
			}
		}

		public override void Connect()
		{
			this.StartWorker();
		}

		public override void Disconnect()
		{
			this.StopWorker();
		}

		public override void Restart()
		{
			this.m_Reader.Reboot();
		}

		public override void NotifyDetection()
		{
			if (!this.m_IsConnected) return;
			// Beeps are sent only on firmware 1.92 or newer.
			if (!this.IsFirmwareSupported) return;

			if (this.TypedSettings.DetectionBeep) this.m_Reader.DoReaderAction(RD200.ReaderAction.BeepShort);
		}

		protected override void m_Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			base.m_Worker_DoWork(sender, e);

			try
			{
				// The reader is addressed 1-based, so device index 0 connects as 1.
				if (!this.m_Reader.Connect((uint)(this.m_DeviceIdx + 1))) throw new Exception("Could not connect to device");
				if (!this.m_Reader.SetUSBMode(RD200.USBMode.HID)) throw new Exception("Could not set USB mode");
				this.Init();
				this.m_IsConnected = true;
				SetChangedFlag();

				while (!this.m_Worker.CancellationPending)
				{
					// When work was done the loop polls again at once; it sleeps READ_DELAY ms
					// only when idle.
					this.m_IsBusy = (ProcessCommandQueue(100) || CheckForPassings());
					if (!this.m_IsBusy) Thread.Sleep(READ_DELAY);
				}
			}
			catch (Exception x) { SetError(x.Message); }
			finally
			{
				this.m_Reader.Disconnect();
				this.m_IsConnected = false;
				// Runs on every exit path so the device is released and the connection flag
				// cleared.
				e.Cancel = true;
			}
		}

		protected override void Init()
		{
			base.Init();
			this.m_IsInitializing = true;
			try
			{
				string fw = this.m_Reader.GetReaderModel();

				Match m = this.m_VersionRex.Match(fw);
				if (!m.Success) throw new Exception("Invalid device firmware");

				this.Settings.LockUpdates = true;
				try
				{
					// PortName uses the same 1-based index passed to Connect.
					this.TypedSettings.PortName = string.Format("HID{0}", this.m_DeviceIdx + 1);
					this.TypedSettings.Serialnumber = m_Reader.GetSerialNumber();
				}
				finally { this.Settings.LockUpdates = false; }

				int fwVer;
				if (!int.TryParse(m.Groups["fw"].Value, out fwVer)) throw new Exception("Invalid device version");
				// For example fw 105 gives "1.5", which compares below 1.92.
				this.TypedSettings.FirmwareVersion = string.Format("{0}.{1}", fwVer / 100, fwVer % 100);
				if (!this.IsFirmwareSupported) Dbg.Log(Dbg.Level.Warning, this, "Firmware version unsupported: " + this.TypedSettings.FirmwareVersion.ToString());

				GetSettings(true);
			}
			finally
			{
				this.m_IsInitializing = false;
			}
		}

		protected override bool CheckForPassings()
		{
			// A null result is treated as a communication failure and stops the worker.
			byte[][] epcs = this.m_Reader.MultiTagRead();
			if (epcs == null) throw new Exception("Cannot communicate with device");

			DetectionList det = new DetectionList();
			foreach (byte[] epc in epcs)
			{
				string name; uint stations;
				// EPCs that do not decode are skipped without error.
				if (!RREncryption.rrDecodeEPC(epc, out name, out stations)) continue;

				string stationIDs = stations.ToString();
				// A station value of zero is stored as an empty station list.
				if (stations == 0) stationIDs = "";
				det.Add(new DetectionPassive(this.Manager, this, DateTime.Now, 1, name, stationIDs));
			}

			if (det.Count > 0)
			{
				// Signals once per batch that contained at least one decoded tag.
				this.m_Reader.DoReaderAction(RD200.ReaderAction.GreenLightOnLong);
				// The buffer is shared with consumers on other threads, so it is only touched
				// under its own lock.
				lock (this.m_ReceiveBuffer) this.m_ReceiveBuffer.AddRange(det);
			}

			return (det.Count > 0);
		}

		#endregion
	}
}
