/*
 * Plain data holders: DeviceType pairs a DevTypes code with display and internal names, and
 * DeviceInfo collects one device's identity, port, versions and current status.
 */
using System;

namespace TagTool
{
	public class DeviceType
	{
		public enum DevTypes
		{
			Initializing = 0,
			BlockedPort,
			UnsupportedDevice,
			ActiveBootloaderMode,
			ActiveBinaryMode,

			SupportedDevice = 10,
			ActiveExtension = 10,
			ActiveManagementBox = 30,
			ActiveManagementBoxCT = 1,
			ActiveUsbTimingBox = 40,
			ActiveTrayScanner = 13,
			ActiveTrackBox = 14,

			PassiveHWTR01 = 241,
			PassiveRD200 = 242,
			PassiveM6e = 243,
		}
		public DevTypes Type { get; set; }
		public string InternalName { get; set; }
		public string DisplayName { get; set; }

		public DeviceType() { }
		public DeviceType(DevTypes type, string displayName = null, string internalName = null)
		{
			Type = type;
			InternalName = internalName;
			DisplayName = displayName;
		}
	}

	public class DeviceInfo
	{
		/// <summary>
		/// Unlike Device.DeviceState, this enum has no Waiting member, so Updating and Error sit
		/// one value lower; convert between the two by name, not by number.
		/// </summary>
		public enum DeviceState
		{
			NotPresent = 0,
			Disconnected,
			Initializing,
			Connected,
			Updating,
			Error
		}

		public DeviceType DeviceType { get; set; }
		public string Serialnumber { get; set; }
		public string PortName { get; set; }
		public Version HardwareVersion { get; set; }
		public Version FirmwareVersion { get; set; }
		public string FwRemark { get; set; }
		public bool IsUpdateSupported { get; set; }
		public DeviceState State { get; set; }
		public string LastError { get; set; }
		public string StatusMessage { get; set; }
		public int StatusProgress { get; set; }
	}
}
