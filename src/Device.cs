/*
 * Defines the base for hardware devices. Commands are wrapped in Cmd objects and can be queued
 * under a lock from any thread. ProcessCommandQueue drains them, sending setting reads and writes
 * to the abstract GetSettings and SetSetting and everything else to Execute. Each device owns a
 * cancellable BackgroundWorker: an exception it throws becomes LastError, and its progress reports
 * become the status text and percentage. Presence, connection, waiting and updating flags are
 * combined in a fixed order into one State, and the setters raise property-change notifications
 * and mark the device changed. DeviceList holds the devices and saves or loads them through its
 * base class with a fixed list of known types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace TagTool
{
	/// <summary>
	/// Wraps one queued command; Command holds the command text, or for CmdSetSetting the name of
	/// the setting to write.
	/// </summary>
	public class Cmd
	{
		public string Command { get; set; }
		public bool NoLogging { get; set; }

		public Cmd()
		{
			NoLogging = false;
		}
		public Cmd(string command) : this()
		{
			Command = command;
		}

		/// <summary>
		/// Prefix test that ignores case and culture; it throws if Command is null, as it is for
		/// CmdGetSettings.
		/// </summary>
		public bool StartsWith(string cmdStart)
		{
			return Command.StartsWith(cmdStart, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Falls back to the type name so commands without text still log readably, e.g. a
		/// CmdGetSettings logs as "CmdGetSettings".
		/// </summary>
		public override string ToString()
		{
			return (!String.IsNullOrEmpty(Command)) ? Command : GetType().Name;
		}
	}
	/// <summary>
	/// Marker types: ProcessCommand chooses GetSettings or SetSetting by these types rather than by
	/// the command text.
	/// </summary>
	public class CmdGetSettings : Cmd { }
	public class CmdSetSetting : Cmd { public CmdSetSetting(string settingName) : base(settingName) { } }

	[Serializable]
	public abstract class Device : PropertyChangedBase, IDisposable
	{
		protected const uint MAX_DEVICEIDX = 31;
		
		public enum DeviceState { NotPresent = 0, Disconnected, Initializing, Connected, Waiting, Updating, Error }

		protected string m_FirmwareRemark;
		protected bool m_HasBattery;

		protected bool m_IsUpdating;
		/// <summary>
		/// The volatile flags are read and written across threads, so each read sees the latest
		/// write without taking a lock.
		/// </summary>
		protected volatile bool m_IsWaiting = false;
		protected string m_LastError = null;
		protected volatile string m_WarningMessage = null;
		protected bool m_IsPresent = false;
		protected DateTime m_LastPresence;
		protected volatile bool m_HasJustAppeared = false;
		protected volatile bool m_IsConnected = false;
		protected volatile bool m_IsInitializing = true;
		protected volatile bool m_IsBusy = false;		// Is a multi command sequence running (init sequence or such)?
		protected int m_DeviceIdx = 0;
		protected bool m_CanExternallyChangeConfig;

		protected volatile string m_StatusMessage = null;
		/// <summary>
		/// Replaced in InitializeObject by SetStatus, which only ever stores values from 0 to 100.
		/// </summary>
		protected volatile int m_StatusProgress = -1;

		[XmlIgnore]
		public Manager Manager { get; set; }
		public virtual string Name { get; set; }
		public virtual string Group { get; set; }
		public virtual string InternalName { get; set; }
		public SettingsDevice Settings { get; set; }
		[XmlIgnore]
		public SettingsDevice TypedSettings
		{
			get { return Settings as SettingsDevice; }
		}
		/// <summary>
		/// Checks the flags in a fixed precedence and the first match wins: a present device with
		/// LastError set that is also updating reports Error, and IsWaiting overrides even absence.
		/// </summary>
		public virtual DeviceState State
		{
			get
			{
				if (IsWaiting)
					return DeviceState.Waiting;

				if (!IsPresent)
					return DeviceState.NotPresent;

				if (LastError != null)
					return DeviceState.Error;

				if (IsUpdating)
					return DeviceState.Updating;

				if (IsInitializing)
					return DeviceState.Initializing;

				if (!IsConnected)
					return DeviceState.Disconnected;

				return DeviceState.Connected;
			}
		}
		public virtual string FirmwareRemark
		{
			get { return m_FirmwareRemark; }
			set
			{
				m_FirmwareRemark = value;
				OnPropertyChanged("FirmwareRemark");
			}
		}
		public virtual bool IsFirmwareSupported
		{
			get { return true; }
		}
		public virtual bool IsHardwareSupported
		{
			get { return true; }
		}
		public bool HasBattery
		{
			get { return m_HasBattery; }
		}

		[XmlIgnore]
		public virtual bool CanUpdateFirmware
		{
			get { return false; }
		}
		[XmlIgnore]
		public virtual bool IsNewerFirmwareAvailable
		{
			get { return false; }
		}
		[XmlIgnore]
		public virtual bool IsUpdating
		{
			get { return m_IsUpdating; }
		}
		[XmlIgnore]
		public virtual bool IsWaiting
		{
			get { return m_IsWaiting; }
		}
		[XmlIgnore]
		public virtual string LastError
		{
			get { return m_LastError; }
		}
		[XmlIgnore]
		public virtual string WarningMessage
		{
			get { return m_WarningMessage; }
		}
		[XmlIgnore]
		public bool HasWarning
		{
			get { return !String.IsNullOrEmpty(WarningMessage); }
		}
		[XmlIgnore]
		public virtual bool IsPresent
		{
			get { return m_IsPresent; }
		}
		public virtual DateTime LastPresence
		{
			get { return m_LastPresence; }
		}
		[XmlIgnore]
		public virtual bool IsConnected
		{
			get { return m_IsConnected; }
		}
		[XmlIgnore]
		public virtual bool IsInitializing
		{
			get { return m_IsInitializing; }
		}
		[XmlIgnore]
		public virtual bool IsBusy
		{
			get { return m_IsBusy; }
		}
		public virtual int DeviceIdx
		{
			get { return m_DeviceIdx; }
			set
			{
				m_DeviceIdx = value;
				OnPropertyChanged("DeviceIdx");
			}
		}
		[XmlIgnore]
		public virtual bool CanExternallyChangeConfig
		{
			get { return m_CanExternallyChangeConfig; }
		}

		[XmlIgnore]
		public virtual string StatusMessage
		{
			get { return m_StatusMessage; }
		}
		[XmlIgnore]
		public virtual int StatusProgress
		{
			get { return m_StatusProgress; }
		}

		protected volatile bool m_DoFirmwareUpdate = false;
		protected Firmware m_NewFirmware;

		protected BackgroundWorker m_Worker;

		/// <summary>
		/// Shared between threads; every access that changes or copies it locks on the queue object
		/// itself.
		/// </summary>
		protected Queue<Cmd> m_CommandQueue;
		[XmlIgnore]
		public Queue<Cmd> CommandQueue
		{
			get { return m_CommandQueue; }
		}

		/// <summary>
		/// The parameterless form, as used when deserializing, leaves the device marked not
		/// present; the Manager form marks it present.
		/// </summary>
		public Device()
		{
			InitializeObject();
		}
		public Device(Manager manager) : this()
		{
			Manager = manager;
			m_IsPresent = true;
		}

		protected virtual void InitializeObject()
		{
			m_IsInitializing = true;
			m_HasJustAppeared = true;
			m_IsWaiting = false;

			m_CommandQueue = new Queue<Cmd>();

			// Stores an empty message and progress 0.
			SetStatus(null);

			m_Worker = new BackgroundWorker();
			m_Worker.WorkerSupportsCancellation = true;
			m_Worker.WorkerReportsProgress = true;
			m_Worker.DoWork += m_Worker_DoWork;
			m_Worker.RunWorkerCompleted += m_Worker_RunWorkerCompleted;
			m_Worker.ProgressChanged += m_Worker_ProgressChanged;
			if (Settings != null)
				Settings.PropertyChanged += M_Settings_PropertyChanged;
		}

		/// <summary>
		/// Disconnects first, then requests cancellation and blocks until the cancelled worker run
		/// has finished.
		/// </summary>
		public void Dispose()
		{
			if (m_IsConnected) Disconnect();
			StopWorker();
			WaitForWorkerIsReady();
		}

		public virtual void Connect()
		{
			Dbg.Log(Dbg.Level.Info, this, "Connecting");
			// Drops commands left over from any earlier session before connecting.
			ClearCommandQueue();
			SetChangedFlag();
		}
		public virtual void Disconnect()
		{
			Dbg.Log(Dbg.Level.Info, this, "Disconnecting");

			SetStatus();
			SetWarning();

			SetChangedFlag();
			ClearCommandQueue();
		}
		public virtual void WaitForWorkerIsReady()
		{
			// Spins only while a cancelled run is still winding down, pumping window messages so
			// the UI keeps responding; it returns at once if the worker is idle or is running
			// without a cancel request.
			while (m_Worker.IsBusy && m_Worker.CancellationPending)
			{
				Application.DoEvents();
			}
		}
		public virtual void Restart()
		{

		}

		public virtual void StartFirmwareUpdate(Firmware newFirmware)
		{

		}
		protected virtual bool CheckPendingActions()
		{
			return false;
		}
		protected virtual void DoFirmwareUpdate()
		{
		}

		protected virtual void m_Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The base version only raises this thread's priority.
			Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
		}
		protected virtual void m_Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// An exception escaping DoWork arrives here as e.Error and becomes LastError, which
			// moves State to Error.
			if (e.Error != null)
			{
				SetError(e.Error.Message);
			}
			SetChangedFlag();
		}
		protected virtual void Init()
		{
			Dbg.Log(Dbg.Level.Info, this, "Initing");
			SetError(null);

			ClearCommandQueue();

			// Removing before adding keeps exactly one subscription however often Init runs;
			// Settings must not be null here.
			Settings.PropertyChanged -= M_Settings_PropertyChanged;
			Settings.PropertyChanged += M_Settings_PropertyChanged;

			// Marks the device present and records the appearance time if it had been absent.
			SetPresence(true);
		}

		/// <summary>
		/// Each changed settings property becomes a queued CmdSetSetting named after that property,
		/// unless Settings.LockUpdates is set.
		/// </summary>
		protected virtual void M_Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!Settings.LockUpdates) EnqueueCommand(new CmdSetSetting(e.PropertyName));
		}

		/// <summary>
		/// Expects ReportProgress to pass a non-null user state; its text becomes the status
		/// message, and SetStatus clamps the percentage.
		/// </summary>
		private void m_Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			SetStatus(e.UserState.ToString(), e.ProgressPercentage);
		}

		public virtual void EnqueueCommand(Cmd command)
		{
			// The logged count is the queue length before this command is added.
			Dbg.Log(Dbg.Level.Detail, this, String.Format("[{0}] Enqueueing: {1}", CommandQueue.Count, command));

			lock (CommandQueue)
			{
				CommandQueue.Enqueue(command);
			}
		}

		/// <summary>
		/// Takes commands one at a time under the lock but runs each one outside it, so other
		/// threads can still enqueue meanwhile. It stops after commandLimit commands: with three
		/// queued and a limit of 2, two run and true is returned. A limit of 0 or less still runs
		/// one command. It returns false only if the queue was empty.
		/// </summary>
		protected virtual bool ProcessCommandQueue(int commandLimit = 1)
		{
			int count = 0;
			while (CommandQueue.Count > 0)
			{
				Cmd cmd;
				lock (CommandQueue)
				{
					// The UI thread may have cleared the queue since the count was checked.
					if (CommandQueue.Count == 0)
						break;
					cmd = CommandQueue.Dequeue();
				}
				count++;
				Dbg.Log(Dbg.Level.Detail, this, String.Format("[{0}] Processing: {1}", CommandQueue.Count, cmd));

				ProcessCommand(cmd);

				if (count >= commandLimit)
				{
					break;
				}
			}
			return (count > 0);
		}

		/// <summary>
		/// Dispatches by type; any other command, including a plain Cmd, goes to Execute, whose
		/// base version does nothing and returns null.
		/// </summary>
		protected virtual void ProcessCommand(Cmd command)
		{
			if (command is CmdGetSettings)
				GetSettings();
			else if (command is CmdSetSetting)
				SetSetting(command.Command);
			else
				Execute(command);
		}
		protected virtual string Execute(Cmd command)
		{
			return null;
		}
		protected abstract void GetSettings(bool force = false);
		protected abstract void SetSetting(string settingName);

		/// <summary>
		/// Also resets the status message and progress to empty.
		/// </summary>
		public void ClearCommandQueue()
		{
			lock (CommandQueue)
			{
				CommandQueue.Clear();
			}
			SetStatus();
		}
		/// <summary>
		/// Searches a snapshot taken under the lock; the comparison is exact and case-sensitive,
		/// unlike Cmd.StartsWith.
		/// </summary>
		public bool IsCommandInQueue(string cmd)
		{
			lock (CommandQueue)
				return Array.Exists(m_CommandQueue.ToArray(), e => { return (e.Command == cmd); } );
		}
		/// <summary>
		/// Matches the exact runtime type only, so an instance of a subclass does not count.
		/// </summary>
		public bool IsCommandInQueue(Type cmd)
		{
			lock (CommandQueue)
				return Array.Exists(m_CommandQueue.ToArray(), e => { return (e.GetType() == cmd); } );
		}

		/// <summary>
		/// Logs, then always throws. With details "x" the message reads "&lt;TypeName&gt;: message
		/// (x)", and without details the parentheses are left out.
		/// </summary>
		protected virtual void Throw(string message, string details = null, Exception innerException = null)
		{
			Dbg.Log(Dbg.Level.Error, this, message);
			throw new Exception(String.Format("{0}: {1}{2}", GetType().Name, message, (details != null) ? " (" + details + ")" : ""), innerException);
		}

		protected void StartWorker()
		{
			// Waiting first lets a cancelled run finish, so the new run starts instead of being
			// skipped because the worker is still busy.
			WaitForWorkerIsReady();
			if (!m_Worker.IsBusy)
				m_Worker.RunWorkerAsync();
		}
		protected void StopWorker()
		{
			// Only requests cancellation; DoWork has to check CancellationPending to actually
			// stop.
			if (m_Worker.IsBusy && !m_Worker.CancellationPending)
				m_Worker.CancelAsync();
		}

		/// <summary>
		/// Clears the status and records the error, where null clears it. It always returns false,
		/// so a caller that returns bool can return its result directly.
		/// </summary>
		protected virtual bool SetError(string error = null)
		{
			SetStatus();

			m_LastError = error;

			if (error != null)
				Dbg.Log(Dbg.Level.Error, this, error);

			SetChangedFlag();

			return false;
		}
		protected virtual void SetWarning(string warning = null)
		{
			// An unchanged warning returns early, so repeats are neither logged nor notified.
			if (warning == m_WarningMessage) return;

			m_WarningMessage = warning;

			if (warning != null)
				Dbg.Log(Dbg.Level.Warning, this, warning);

			SetChangedFlag();

			OnPropertyChanged("WarningMessage");
		}

		protected virtual void SetStatus(string status = null, int progress = -1)
		{
			// The change checks compare the raw arguments with the stored values before clamping.
			bool progressChanged = (progress != m_StatusProgress);
			bool messageChanged = (status != m_StatusMessage);

			// Clamps to 0..100, so 150 becomes 100 and the default -1 becomes 0; a null message is
			// stored as an empty string.
			m_StatusProgress = (progress > 100) ? 100 : ((progress < 0) ? 0 : progress);
			m_StatusMessage = (status != null) ? status : "";

			SetChangedFlag();
			if (progressChanged) OnPropertyChanged("StatusProgress");
			if (messageChanged)
			{
				// Only non-null messages are logged, so clearing the status stays silent.
				if (status != null) Dbg.Log(Dbg.Level.Info, this, m_StatusMessage);
				OnPropertyChanged("StatusMessage");
			}
		}

		public virtual void SetPresence(bool isPresent)
		{
			// Only the change from absent to present records the appearance; going absent clears
			// the error and the status.
			if (!m_IsPresent & isPresent)
			{
				m_HasJustAppeared = true;
				m_LastPresence = DateTime.Now;
			}
			m_IsPresent = isPresent;
			if (!isPresent)
			{
				SetError();
				SetStatus();
			}
		}

		public override string ToString()
		{
			return Name + ((Settings != null && !String.IsNullOrEmpty(Settings.Serialnumber)) ? String.Format(" ({0})", Settings.Serialnumber) : "");
		}

		/// <summary>
		/// Returns the lowest index not used by a present device of exactly this type. With indices
		/// 0, 1 and 3 in use it returns 2; absent devices and other types are ignored.
		/// </summary>
		public static int FindDeviceIndex(Type deviceType, List<Device> existingDevices)
		{
			int devIdx = 0;
			List<Device> readers = existingDevices.FindAll(e => { return (e.GetType() == deviceType && e.IsPresent); } );
			while (readers.Exists(e => { return (e.DeviceIdx == devIdx); } ))
				devIdx++;

			return devIdx;
		}
	}

	[Serializable]
	public class DeviceList : SerializableList<Device>
	{
		protected Manager m_Manager;
		/// <summary>
		/// Concrete device and settings types handed to the base Save and Load so these derived
		/// types can be stored in the list.
		/// </summary>
		private static Type[] KNOWN_TYPES = new Type[]
		{
			typeof(DeviceReaderActiveAscii),
			typeof(DeviceReaderActive),
			typeof(DeviceReaderPassiveHTWR01),
			typeof(DeviceReaderPassiveM6e),
			typeof(DeviceReaderPassiveRD200),
			typeof(DeviceWireless),
			typeof(DeviceWirelessTrackbox),

			typeof(SettingsDeviceReaderBarcode),
			typeof(SettingsDeviceReaderActive),
			typeof(SettingsDeviceReaderPassive),
			typeof(SettingsDeviceReaderPassiveRD200),
			typeof(SettingsDeviceWireless),
			typeof(SettingsDeviceWirelessTrackbox),
			typeof(DeviceReaderBarcode)
		};

		public DeviceList() : base() { }
		public DeviceList(Manager manager) : this()
		{
			m_Manager = manager;
		}

		public Device FindDevice(UsbDevice usbDevice)
		{
			// Compares only DeviceReader entries, by UsbDevice.DeviceId, and returns null when
			// none matches.
			return ToList().Find(e => { return e is DeviceReader && (e as DeviceReader).UsbDevice.DeviceId == usbDevice.DeviceId; } );
		}
		public void ResetChangedFlags()
		{
			foreach (Device device in this)
				device.ResetChangedFlag();
		}

		public virtual void Save(string filename)
		{
			base.Save(filename, KNOWN_TYPES);
		}
		/// <summary>
		/// Manager is not stored in the file, so it is set again on the list and on each loaded
		/// device.
		/// </summary>
		public static DeviceList Load(string filename, Manager manager)
		{
			DeviceList deviceList = Load(typeof(DeviceList), filename, KNOWN_TYPES) as DeviceList;
			deviceList.m_Manager = manager;

			foreach (Device device in deviceList)
			{
				device.Manager = manager;
			}
			return deviceList;
		}

		protected override void AddItemFromData(string[] mappedItems) { }
	}
}
