using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TagTool
{
    /// <summary>
    /// Abstract reader that is bound to a UsbDevice, keeps incoming detections in a buffer, and
    /// hands them out in batches while tracking a detection rate and a running total.
    /// </summary>
    public abstract class DeviceReader : Device
    {
        [XmlIgnore]
        public SettingsDeviceReader TypedSettings
        {
            // The 'as' cast yields null when Settings is not a SettingsDeviceReader.
            get { return this.Settings as SettingsDeviceReader; }
        }

        public virtual UsbDevice UsbDevice
        {
            get { return m_UsbDevice; }
            // Setting this property raises a change notification, but SetUsbDevice writes the
            // field directly and raises none.
            set { m_UsbDevice = value; OnPropertyChanged("UsbDevice"); }
        }
        protected UsbDevice m_UsbDevice;

        public float CurrentDetectionRate
        {
            get { return m_CurrentDetectionRate.Average; }
        }
        /// <summary>
        /// Gets one sample for each GetDetections call; CurrentDetectionRate reports the average of
        /// those samples.
        /// </summary>
        protected RunningAvg m_CurrentDetectionRate;

        /// <summary>
        /// Time of the previous GetDetections call (or of Init); the next rate sample is measured
        /// from this point.
        /// </summary>
        protected DateTime m_LastReadTime;

        public uint TotalDetectionCount
        {
            get { return m_TotalDetectionCount; }
        }
        protected uint m_TotalDetectionCount;

        /// <summary>
        /// GetDetections drains this buffer while holding a lock on the buffer object itself.
        /// </summary>
        protected DetectionList m_ReceiveBuffer;


        /*****
        *  Constructor
        *****/
        public DeviceReader() : base()
        {
        }

        public DeviceReader(Manager manager, UsbDevice usbDevice) : base(manager)
        {
            SetUsbDevice(usbDevice);
        }

        /*****
        *  Init
        *****/
        protected override void InitializeObject()
        {
            base.InitializeObject();
            // Both objects are created here, so Init and GetDetections depend on InitializeObject
            // having run first.
            m_CurrentDetectionRate = new RunningAvg(20);
            m_ReceiveBuffer = new DetectionList();
        }




        /*****
        *  Set UsbDevice
        *****/
        public virtual void SetUsbDevice(UsbDevice usbDevice)
        {
            m_UsbDevice = usbDevice;
            // PortName is copied from the device while Settings.LockUpdates is true, and the flag
            // is reset to false afterwards.
            Settings.LockUpdates = true;
            TypedSettings.PortName = usbDevice.Port;
            Settings.LockUpdates = false;
        }



        /*****
        *  Init
        *****/
        protected override void Init()
        {
            base.Init();
            m_ReceiveBuffer.Clear();
            // Starts the rate clock so the first rate sample covers the time since Init.
            m_LastReadTime = DateTime.Now;
            m_TotalDetectionCount = 0;
            m_DoFirmwareUpdate = false;
        }

        /*****
        *  Set Presence
        *****/
        public override void SetPresence(bool isPresent)
        {
          base.SetPresence(isPresent);
        }

        /*****
        *  Check Presence
        *****/
        public virtual bool CheckPresence(List<UsbDevice> presentDevices)
        {
            if (m_UsbDevice == null)
            {
                // With no bound device, the stored presence is returned unchanged.
                return m_IsPresent;
            }

            bool isPresent = m_UsbDevice.IsPresent(presentDevices);
            // SetPresence runs only when presence actually changes, not on every poll.
            if (isPresent != m_IsPresent)
            {
                SetPresence(isPresent);
            }
            return m_IsPresent;
        }

        //=================================================================
        protected virtual bool CheckForPassings()
        {
            // The base version reports no passings; derived readers override it.
            return false;
        }


        /*****
        *  Get Detections
        *****/
        public virtual DetectionList GetDetections()
        {
            // Get processed detections
            DetectionList detections;
            lock (m_ReceiveBuffer)
            {
                // The copy and the clear happen under the same lock, so the buffer is emptied
                // exactly when its contents are taken.
                detections = new DetectionList(m_ReceiveBuffer);
                m_ReceiveBuffer.Clear();
            }

            // Update current detection rate
                DateTime now = DateTime.Now;
                float elapsedSeconds = Convert.ToSingle(now.Subtract(m_LastReadTime).TotalSeconds);
                // For example, 30 detections 2.0 seconds after the last read give a sample of 15
                // per second; zero elapsed time adds a sample of 0 instead of dividing by zero.
                m_CurrentDetectionRate.Add((elapsedSeconds > 0) ? (detections.Count / elapsedSeconds) : 0);

            // Update totals and detection time
            m_TotalDetectionCount += Convert.ToUInt32(detections.Count);
            m_LastReadTime = now;

            // Signal changed flag
            if (detections.Count > 0)
            {
                // The changed flag is raised only for a non-empty batch.
                SetChangedFlag();
            }

            return detections;
        }

        //=================================================================
        public virtual void NotifyDetection()
        {
            //
            // Notify detection to the manager,
            // Implement in device derived object.
            //
        }
    }
}
