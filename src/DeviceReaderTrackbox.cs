/*
 * Identifies and monitors a Trackbox through the shared serial logic, using an active-reader
 * settings object and ignoring setting reads and writes.
 */
using static TagTool.DeviceReaderRr;

namespace TagTool
{
    public class DeviceReaderTrackbox : DeviceReaderRr
    {
        public DeviceReaderTrackbox() { }

        public DeviceReaderTrackbox(Manager manager, UsbDevice usbDevice) : base(manager, usbDevice) { }

        protected override void InitializeObject()
        {
            base.InitializeObject();

            Settings = new SettingsDeviceReaderActive();
        }

        protected override void Init()
        {
            try
            {
                base.Init();
            }
            finally
            {
                // Clears the initializing flag even when base Init throws.
                m_IsInitializing = false;
            }
        }

        protected override void SetSetting(string settingName)
        {
            // Trackbox has no configuration
        }

        protected override void GetSettings(bool force = false)
        {
            // Trackbox has no configuration
        }
    }
}
