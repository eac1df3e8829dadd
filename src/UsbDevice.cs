/*
 * Lists Plug and Play devices through a WMI query on Win32_PnPEntity, keeping only those whose
 * device ID starts with one of the given prefixes. Devices that are already known are returned as
 * the same objects. New ones are built from their name, and when the name ends in a COM port in
 * parentheses, that port is stored too.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;

namespace TagTool
{
	[Serializable]
	public class UsbDevice
	{
		public string DeviceId { get; set; }
		public string Name { get; set; }
		public string Port { get; set; }

		public UsbDevice() {}
		public UsbDevice(string deviceId, string name, string port = null)
		{
			DeviceId = deviceId;
			Name = name;
			Port = port;
		}

		public override string ToString()
		{
			return String.Format("{0} [{1}]", Name, DeviceId);
		}
		public bool Equals(string deviceId)
		{
			return (DeviceId == deviceId);
		}
		public bool Equals(UsbDevice device)
		{
			return Equals(device.DeviceId);
		}
		public bool IsPresent(List<UsbDevice> devices)
		{
			return devices.Exists(e => { return (e.DeviceId == DeviceId); } );
		}
		public bool Matches(string enumerator)
		{
			return DeviceId.StartsWith(enumerator, StringComparison.OrdinalIgnoreCase);
		}
		public static List<UsbDevice> Enumerate(string[] enumerators, List<UsbDevice> knownDevices = null)
		{
			List<UsbDevice> usbDevices = new List<UsbDevice>();

			// Any failure inside is swallowed, so the returned list holds whatever was gathered
			// before it, possibly nothing.
			try
			{
				List<string> conditionParts = new List<string>();
				foreach (string enumerator in enumerators)
					conditionParts.Add("DeviceID LIKE '" + enumerator.Replace("\\", "\\\\").Replace("'", "\\'") + "%'");
				string queryString = "SELECT DeviceID, Name FROM Win32_PnPEntity WHERE " + String.Join(" OR ", conditionParts.ToArray());
				EnumerationOptions enumerationOptions = new EnumerationOptions();
				enumerationOptions.ReturnImmediately = false;
				ManagementObjectCollection queryColletion;
				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", queryString, enumerationOptions))
					queryColletion =  searcher.Get();

				using (queryColletion)
				foreach (ManagementObject queryObj in queryColletion)
				using (queryObj)
				{
					string devId = queryObj.GetPropertyValue("DeviceID").ToString();

					UsbDevice matchedDevice = null;
					if (knownDevices != null)
					{
						// Reusing a known object keeps any state it already carries.
						matchedDevice = knownDevices.Find(e => { return e.Equals(devId); });
					}

					if (matchedDevice != null)
					{
						usbDevices.Add(matchedDevice);
					}
					else
					{
						string name = Convert.ToString(queryObj.GetPropertyValue("Name"));

						string port = null;
						Match portMatch = portRegEx.Match(name);
						if (portMatch.Success)
							port = portMatch.Groups[1].Value;

						usbDevices.Add(new UsbDevice(devId, name, port));
					}
				}
			}
			catch { }
			return usbDevices;
		}

		/// <summary>
		/// Captures a trailing "(COMn)"; for example, "USB Serial Port (COM7)" yields "COM7".
		/// </summary>
		protected static Regex portRegEx = new Regex(@"\((COM[0-9]+)\)$", (RegexOptions.IgnoreCase | RegexOptions.Compiled));
	}
}
