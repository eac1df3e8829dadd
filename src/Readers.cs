/*
 * Holds the settings and live status of reader and wireless devices as XML-serializable objects
 * whose attributes decide how a property grid shows, groups and limits each value. Most setters
 * store the backing field and then raise OnPropertyChanged with a property name so bound views
 * refresh, while the *Display properties translate the 0-based channel and loop ids into the
 * 1-based values users see. Trackbox strings use null to mean unknown. BufferedUrlCheck keeps one
 * UrlCheck per URL and reuses its last HTTP result until CheckValidityTime has passed, so repeated
 * calls for one URL inside that window send no request.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace TagTool
{
  // serializeable settings class for DeviceReaderActive
  public class SettingsDeviceReaderActive : SettingsDeviceReader
  {
    // tray scan timeout mid tolerance
    protected const int TRAY_SCAN_TIMEOUT_TOLERANCE = 500;
    // tray scan data transmission timeout
    protected const int TRAY_READ_TIMEOUT = 500;

    /// <summary>
    /// Backing fields for the properties below; the configurable ones get their defaults in the
    /// constructor, the status ones start at their type defaults (zero or the first enum value).
    /// </summary>
    protected int m_ReadPower;
    protected int m_Channel;
    protected float m_InternalTemperature;
    protected DateTime m_DeviceReferenceTime;
    protected DeviceReaderActive.BoxModeValues m_DeviceBoxMode;
    protected DeviceReaderActive.BatteryStateValues m_ChargingState;
    protected int m_BatteryPercentage;
    protected float m_BatteryVoltage;
    protected float m_ExternalSupplyVoltage;
    protected DeviceReaderActive.LoopStatusValues m_LoopState;
    protected int m_LoopId;
    protected bool m_AutoShutdown;
    protected bool m_ChargingViaUsb;
    protected int m_TrayScanPasses;
    protected float m_TrayScanAntennaDuration;
    protected float m_TrayScanSwitchDuration;

    // LOOP power
    [Range(Min = 0.0F, Max = 100.0F)]
    [DisplayName("Loop Power (%)")]
    [Category("  Loop")]
    [Description("Loop power in % (0 .. 100).")]
    public int ReadPower
    {
      get
      {
        return m_ReadPower;
      }
      set
      {
        // Stored as given: the Range attribute describes 0 .. 100 for the grid, but nothing here
        // clamps, so code or loaded XML can set any int.
        m_ReadPower = value;
        OnPropertyChanged("ReadPower");
      }
    }

    // channel id 0..7, represanted in CSV as 1..8
    [Browsable(false)]
    public int Channel
    {
      get
      {
        return m_Channel;
      }
      set
      {
        m_Channel = value;
        OnPropertyChanged("ChannelId");
      }
    }

    // channel id 1 .. 8, which is represanted in CSV as read from/written to 1 .. 8
    [Range(Min = 1.0F, Max = 8.0F)]
    [DisplayName("Channel")]
    [Category("  General")]
    [Description("...")]
    public int ChannelDisplay
    {
      // Shows the stored 0-based id plus one, e.g. Channel 0 appears as 1 and Channel 7 as 8.
      get
      {
        return Channel + 1;
      }
      set
      {
        // Goes through Channel rather than m_Channel so the change notification in Channel's
        // setter is raised; entering 8 stores 7.
        Channel = (value - 1);
      }
    }

    // internal temperature
    [ReadOnly(true)]
    [DisplayName("Internal Temperature (°C)")]
    [Category("  General")]
    [Description("...")]
    public float InternalTemperature
    {
      get
      {
        return m_InternalTemperature;
      }
      set
      {
        m_InternalTemperature = value;
        OnPropertyChanged("InternalTemperature");
      }
    }

    // remember the time as reference for further deivce time
    [ReadOnly(true)]
    [DisplayName("Device Time Reference")]
    [Category("  General")]
    [Description("...")]
    public DateTime DeviceReferenceTime
    {
      get
      {
        return m_DeviceReferenceTime;
      }
      set
      {
        m_DeviceReferenceTime = value;
        OnPropertyChanged("DeviceReferenceTime");
      }
    }

    /// <summary>
    /// XmlIgnore keeps the box mode out of serialized settings, and Browsable(false) hides the raw
    /// enum so the grid shows the text of DeviceBoxModeDisplay instead.
    /// </summary>
    [Browsable(false)]
    [XmlIgnore]
    // box mode - specific features
    public DeviceReaderActive.BoxModeValues DeviceBoxMode
    {
      get
      {
        return m_DeviceBoxMode;
      }
      set
      {
        m_DeviceBoxMode = value;
        OnPropertyChanged("DeviceBoxMode");
      }
    }

    // box mode in plain CSV representation
    [ReadOnly(true)]
    [XmlIgnore]
    [DisplayName("Device Operation Mode")]
    [Category("  General")]
    [Description("...")]
    public string DeviceBoxModeDisplay
    {
      get
      {
        // The text comes from GetDescription on the current enum value; with no setter the grid
        // can only display it.
        return DeviceBoxMode.GetDescription();
      }
    }

    // current battery charging status
    [ReadOnly(true)]
    [XmlIgnore]
    [DisplayName("  Status")]
    [Category(" Battery")]
    [Description("...")]
    public DeviceReaderActive.BatteryStateValues ChargingState
    {
      get
      {
        return m_ChargingState;
      }
      // XmlIgnore on this property keeps the charging state out of serialized settings, whereas
      // BatteryPercentage and the voltages below carry no XmlIgnore and are written along with the
      // rest.
      set
      {
        m_ChargingState = value;
        OnPropertyChanged("ChargingState");
      }
    }

    // current battery charging status in % (from 0 .. 100)
    [ReadOnly(true)]
    [DisplayName(" Level (%)")]
    [Category(" Battery")]
    [Description("...")]
    public int BatteryPercentage
    {
      get
      {
        return m_BatteryPercentage;
      }
      set
      {
        m_BatteryPercentage = value;
        OnPropertyChanged("BatteryPercentage");
      }
    }

    // current battery voltage level in Volts
    [ReadOnly(true)]
    [DisplayName(" Voltage (V)")]
    [Category(" Battery")]
    [Description("...")]
    public float BatteryVoltage
    {
      get
      {
        return m_BatteryVoltage;
      }
      set
      {
        m_BatteryVoltage = value;
        OnPropertyChanged("BatteryVoltage");
      }
    }

    // voltage of external supply at USB-C or other pins (0 = no supply given)
    [ReadOnly(true)]
    [DisplayName("External Supply (V)")]
    [Category(" Battery")]
    [Description("...")]
    public float ExternalSupplyVoltage
    {
      get
      {
        return m_ExternalSupplyVoltage;
      }
      set
      {
        m_ExternalSupplyVoltage = value;
        OnPropertyChanged("ExternalSupplyVoltage");
      }
    }

    // status of loop (antenna)
    [ReadOnly(true)]
    [DisplayName(" Status")]
    [Category("  Loop")]
    [Description("...")]
    public DeviceReaderActive.LoopStatusValues LoopState
    {
      get
      {
        return m_LoopState;
      }
      set
      {
        m_LoopState = value;
        OnPropertyChanged("LoopState");
      }
    }

    // selected loop (antenna) id 0 .. 7
    [Range(Min = 1.0F, Max = 8.0F)]
    [DisplayName("Loop ID")]
    [Category("  Loop")]
    [Description("...")]
    public int LoopIdDisplay
    {
      // Same mapping as ChannelDisplay: LoopId 3 is shown as 4.
      get
      {
        return LoopId + 1;
      }
      set
      {
        // Routed through LoopId so its setter raises the LoopId notification; entering 1 stores 0.
        LoopId = (value - 1);
      }
    }

    // selected loop (antenna) id in plain CSV representation
    [Browsable(false)]
    public int LoopId
    {
      get
      {
        return m_LoopId;
      }
      set
      {
        m_LoopId = value;
        OnPropertyChanged("LoopId");
      }
    }

    // automatic shutdown of reader when it is a) powered by battery, and b) disconnected
    [Browsable(false)]
    [DisplayName("Shutdown on Disconnect")]
    [Category(" Settings")]
    [Description("...")]
    public bool AutoShutdown
    {
      // Browsable(false) hides this from the grid despite its display name and category, so it is
      // changed only in code or through serialized settings; the constructor defaults it to true.
      get
      {
        return m_AutoShutdown;
      }
      set
      {
        m_AutoShutdown = value;
        OnPropertyChanged("AutoShutdown");
      }
    }

    // allow charging via USB
    [Browsable(false)]
    [DisplayName("Charging via USB")]
    [Category(" Settings")]
    [Description("...")]
    public bool ChargingViaUsb
    {
      get
      {
        return m_ChargingViaUsb;
      }
      set
      {
        m_ChargingViaUsb = value;
        OnPropertyChanged("ChargingViaUsb");
      }
    }

    // Scan histogram passes
    [Range(Min = 1.0F, Max = 8.0F)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Scan Passes")]
    [Category("Tray Scanner")]
    [Description("...")]
    public int TrayScanPasses
    {
      get
      {
        return m_TrayScanPasses;
      }
      set
      {
        m_TrayScanPasses = value;
        OnPropertyChanged("TrayScanPasses");
      }
    }

    // Scan duration per antenna in ms (10ms .. 1000ms)
    [Browsable(false)]
    public float TrayScanAntennaDuration
    {
      // Hidden from the grid; together with TrayScanSwitchDuration it feeds TrayScanTimeout, so
      // changing either changes the timeout.
      get
      {
        return m_TrayScanAntennaDuration;
      }
      set
      {
        m_TrayScanAntennaDuration = value;
        OnPropertyChanged("TrayScanAntennaDuration");
      }
    }

    // Scan duration of whole tray when switching its rows in ms (10ms .. 1000ms)
    [Browsable(false)]
    public float TrayScanSwitchDuration
    {
      get
      {
        return m_TrayScanSwitchDuration;
      }
      set
      {
        m_TrayScanSwitchDuration = value;
        OnPropertyChanged("TrayScanSwitchDuration");
      }
    }

    // Total number of tray rows
    [Browsable(false)]
    public int TrayRowCount
    {
      get
      {
        // Fixed tray geometry of 5 rows here and 4 columns below; TrayPassingCount and
        // TrayScanTimeout are derived from these two values.
        return 5;
      }
    }

    // Total number of tray columns
    [Browsable(false)]
    public int TrayColCount
    {
      get
      {
        return 4;
      }
    }

    // Total number of tray passings (rows * cols * 2)
    [Browsable(false)]
    public int TrayPassingCount
    {
      get
      {
        // Each row is passed in both directions: 5 rows * 4 columns * 2 gives 40 passings.
        return ((TrayRowCount * TrayColCount) * 2);  // (row L->R, row R->L)
      }
    }

    // calculate tray scan timeout from scann durations (adding some ms for mid tolerance)
    [Browsable(false)]
    public float TrayScanTimeout
    {
      get
      {
        // One row pass, one row switch, one column pass plus tolerance; with the constructor
        // defaults this is 5 * 50 + 600 + 4 * 50 + 500 = 1550 ms.
        return (((TrayRowCount * m_TrayScanAntennaDuration) +  // row scan
          m_TrayScanSwitchDuration +                           // row switch
          (TrayColCount * m_TrayScanAntennaDuration)) +        // column scan
          TRAY_SCAN_TIMEOUT_TOLERANCE);                        // mid tolerance
      }
    }

    // tray data transmission timeout
    [Browsable(false)]
    public float TrayReadTimeout
    {
      get
      {
        // Fixed at 500 ms, independent of the scan durations.
        return (TRAY_READ_TIMEOUT);  
      }
    }

    // constructurs
    public SettingsDeviceReaderActive()
    {
      // Configurable defaults; status fields such as temperature, battery and loop state are left
      // at zero or their first enum value until set.
      m_AutoShutdown = true;
      m_ChargingViaUsb = true;
      m_Channel = 0;
      m_LoopId = 0;
      m_ReadPower = 15;
      m_TrayScanPasses = 1;
      m_TrayScanAntennaDuration = 50;
      m_TrayScanSwitchDuration = 600;
    }
  }

  // serializeable settings class for barcode readers
  public class SettingsDeviceReaderBarcode : SettingsDeviceReader
  {
    /// <summary>
    /// Both barcode timing values are XmlIgnore, so neither is saved with the settings.
    /// </summary>
    protected int m_ReadTimeout;
    protected int m_LastScanDuration;

    // Timeout for reading a barcode in ms
    [XmlIgnore]
    [ReadOnly(true)]
    [DisplayName("Read Timeout")]
    [Category("  General")]
    [Description("Timeout for reading a barcode in ms.")]
    public int ReadTimeout
    {
      get
      {
        return m_ReadTimeout;
      }
      set
      {
        // Unlike the reader settings above, this setter and the one of LastScanDuration raise no
        // change notification.
        m_ReadTimeout = value;
      }
    }

    // Duration of last barcode scan in ms
    [XmlIgnore]
    [ReadOnly(true)]
    [DisplayName("Last Scan Duration")]
    [Category("  General")]
    [Description("Duration of last barcode scan in ms.")]
    public int LastScanDuration
    {
      get
      {
        return m_LastScanDuration;
      }
      set
      {
        m_LastScanDuration = value;
      }
    }

    // constructurs
    public SettingsDeviceReaderBarcode()
    {
    }

    public override void LoadDefaults()
    {
      // Base defaults run first so this read timeout of 1000 ms is applied on top of them;
      // m_LastScanDuration is left unchanged.
      base.LoadDefaults();
      m_ReadTimeout = 1000;
    }
  }

  // serializeable settings class for DeviceReaderPassive
  public class SettingsDeviceReaderPassive : SettingsDeviceReader
  {
    protected int m_ReadPower;

    // LOOP power
    [Range(Min = 0.0F, Max = 100.0F)]
    [DisplayName("Loop Power (%)")]
    [Category("  Loop")]
    [Description("Loop power in % (0 .. 100).")]
    public int ReadPower
    {
      get
      {
        return m_ReadPower;
      }
      set
      {
        m_ReadPower = value;
        OnPropertyChanged("ReadPower");
      }
    }

    // constructurs
    public SettingsDeviceReaderPassive()
    {
      // Passive readers start at 10 % loop power, against 15 % for active readers.
      m_ReadPower = 10;
    }
  }

  // serializeable settings class for DeviceReaderPassiveRD200
  public class SettingsDeviceReaderPassiveRD200 : SettingsDeviceReaderPassive
  {
    // available frequency bands
    public enum FreqBand : int
    {
      /// <summary>
      /// EU is 0 and therefore also the default value of a FreqBand field; XmlSerializer writes
      /// enum members by name, so renaming a member changes what saved XML is read as.
      /// </summary>
      EU = 0,
      US,
      AUS
    }

    protected FreqBand m_FrequencyBand;
    protected bool m_DetectionBeep;

    // frequency band
    [DisplayName("Region")]
    [Category("  Loop")]
    [Description("....")]
    public FreqBand FrequencyBand
    {
      get
      {
        return m_FrequencyBand;
      }
      set
      {
        m_FrequencyBand = value;
        OnPropertyChanged("FrequencyBand");
      }
    }

    // BEEP for RFID detection
    [DisplayName("Beep on Detection")]
    [Category(" Settings")]
    [Description("....")]
    public bool DetectionBeep
    {
      get
      {
        return m_DetectionBeep;
      }
      set
      {
        m_DetectionBeep = value;
        OnPropertyChanged("DetectionBeep");
      }
    }

    // constructurs
    public SettingsDeviceReaderPassiveRD200()
    {
      // The base constructor has already run and set ReadPower to 10, so an RD200 starts with 10
      // %, the EU band and the detection beep on.
      m_FrequencyBand = FreqBand.EU;
      m_DetectionBeep = true;
    }
  }

  // serializeable base settings class for wireless devices
  public abstract class SettingsDeviceWireless : SettingsDevice
  {
    public enum ChargingStates
    {
      Charging,
      ChargingSlow,
      Discharging,
      Error,
      Unknown
    };

    /// <summary>
    /// Backing fields shared by all wireless devices; m_Channel is 0-based like the reader channel.
    /// </summary>
    protected int m_Channel;
    protected ChargingStates m_ChargingState;
    protected int m_BatteryPercentage;
    protected float m_ExternalSupplyVoltage;
    protected int m_Rssi;

    // channel id 1 .. 8, which is represanted in CSV as read from/written to 1 .. 8
    [Range(Min = 1.0F, Max = 8.0F)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Channel")]
    [Category("Advanced")]
    [Description("...")]
    public int ChannelDisplay
    {
      // Reads m_Channel directly, while the setter goes through Channel so its notification fires.
      get
      {
        return m_Channel + 1;
      }
      set
      {
        Channel = (value - 1);
      }
    }

    // channel id 0 .. 7, which is represanted in CSV as read from/written to 1 .. 8
    [Browsable(false)]
    public int Channel
    {
      get
      {
        return m_Channel;
      }
      set
      {
        m_Channel = value;
        OnPropertyChanged("Channel");
      }
    }

    // current charging status
    [ReadOnly(true)]
    [XmlIgnore]
    [DisplayName("  Status")]
    [Category(" Battery")]
    [Description("...")]
    public ChargingStates ChargingState
    {
      get
      {
        return m_ChargingState;
      }
      set
      {
        m_ChargingState = value;
        OnPropertyChanged("ChargingState");
      }
    }

    // current battery charging status in percentage
    [ReadOnly(true)]
    [DisplayName(" Level (%)")]
    [Category(" Battery")]
    [Description("...")]
    public int BatteryPercentage
    {
      get
      {
        return m_BatteryPercentage;
      }
      set
      {
        m_BatteryPercentage = value;
        OnPropertyChanged("BatteryPercentage");
      }
    }

    // voltage of external supply
    [ReadOnly(true)]
    [DisplayName("External Supply (V)")]
    [Category(" Battery")]
    [Description("...")]
    public float ExternalSupplyVoltage
    {
      get
      {
        return m_ExternalSupplyVoltage;
      }
      set
      {
        m_ExternalSupplyVoltage = value;
        OnPropertyChanged("ExternalSupplyVoltage");
      }
    }

    // current rssi from GSM network
    [Browsable(false)]
    [ReadOnly(true)]
    [Scope(Property.Scopes.Extended)]
    [XmlIgnore]
    [DisplayName("RSSI (dBm)")]
    [Category(" Battery")]
    [Description("...")]
    public int Rssi
    {
      // Browsable(false) and XmlIgnore together mean the RSSI is neither shown in the grid nor
      // saved, despite its display name; it is only set and read in code.
      get
      {
        return m_Rssi;
      }
      set
      {
        m_Rssi = value;
        OnPropertyChanged("Rssi");
      }
    }

    // constructurs
    public SettingsDeviceWireless()
    {
      // Set through the property, so OnPropertyChanged already fires during construction.
      this.Channel = 0;
    }
  }

  // serializeable settings class for trackboxes
  public class SettingsDeviceWirelessTrackbox : SettingsDeviceWireless
  {
    public enum SimStates
    {
      Ok,
      PinError,
      SimError,
      Unknown
    };
    public enum NetworkStates
    {
      Available, // network available, no ping yet
      Online, // network available and ping successful
      Active,
      Error,
      Unknown
    };

    /// <summary>
    /// Unknown is represented by null, not by an empty string, so code testing for an unknown value
    /// must check for null; XmlSerializer omits null strings, so unknown values produce no element
    /// in saved XML.
    /// </summary>
    public const string UNKNOWN = null;

    protected string m_Name;
    protected string m_Customer;
    protected SimStates m_SimState;
    protected string m_Pin;
    protected string m_Apn;
    protected string m_ApnUser;
    protected string m_ApnPass;
    protected string m_ModemIcc;
    protected string m_ModemImsi;
    protected NetworkStates m_NetworkState;
    protected string m_ModemImei;
    protected string m_ModemVersion;
    protected string m_Session;
    protected string m_TrackPingUrl;
    protected string m_StatusUrl;
    protected string m_FirmwareUrl;

    // name of trackbox as shown in callsigns and reports
    [DisplayName("Device Name")]
    [Category("Advanced")]
    [Description("...")]
    [Scope(Property.Scopes.Extended)]
    public string Name
    {
      get
      {
        return m_Name;
      }
      set
      {
        m_Name = value;
        OnPropertyChanged("Name");
      }
    }

    // customer id
    [DisplayName("Customer ID")]
    [Category("  General")]
    [Description("...")]
    public string Customer
    {
      get
      {
        return m_Customer;
      }
      set
      {
        m_Customer = value;
        OnPropertyChanged("Customer");
      }
    }

    // sim card status
    [ReadOnly(true)]
    [DisplayName("  Status")]
    [Category("  SIM")]
    [Description("...")]
    public SimStates SimState
    {
      get
      {
        return m_SimState;
      }
      set
      {
        m_SimState = value;
        OnPropertyChanged("SimState");
      }
    }

    // sim card pin
    [DisplayName(" PIN")]
    [Category("  SIM")]
    [Description("...")]
    public string Pin
    {
      get
      {
        return m_Pin;
      }
      set
      {
        m_Pin = value;
        OnPropertyChanged("Pin");
      }
    }

    // APN domain
    [DisplayName("APN Domain")]
    [Category("  SIM")]
    [Description("...")]
    public string Apn
    {
      get
      {
        return m_Apn;
      }
      set
      {
        m_Apn = value;
        OnPropertyChanged("Apn");
      }
    }

    // APN user
    [DisplayName("APN User")]
    [Category("  SIM")]
    [Description("...")]
    public string ApnUser
    {
      get
      {
        return m_ApnUser;
      }
      set
      {
        m_ApnUser = value;
        OnPropertyChanged("ApnUser");
      }
    }

    // APN password
    [DisplayName("APN Password")]
    [Category("  SIM")]
    [Description("...")]
    public string ApnPass
    {
      get
      {
        return m_ApnPass;
      }
      set
      {
        m_ApnPass = value;
        OnPropertyChanged("ApnPass");
      }
    }

    // ICC, uniqe ID number of chip card
    [ReadOnly(true)]
    [DisplayName("ICC")]
    [Category("  SIM")]
    [Description("...")]
    public string ModemIcc
    {
      get
      {
        return m_ModemIcc;
      }
      // This setter and those of ModemImsi, ModemImei and ModemVersion store the value without
      // raising OnPropertyChanged, unlike the other trackbox properties.
      set
      {
        m_ModemIcc = value;
      }
    }

    // IMSI, uniqe ID number of SIM id
    [ReadOnly(true)]
    [DisplayName("IMSI")]
    [Category("  SIM")]
    [Description("...")]
    public string ModemImsi
    {
      get
      {
        return m_ModemImsi;
      }
      set
      {
        m_ModemImsi = value;
      }
    }

    // network status
    [ReadOnly(true)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName(" Network Status")]
    [Category(" Modem")]
    [Description("...")]
    public NetworkStates NetworkState
    {
      get
      {
        return m_NetworkState;
      }
      set
      {
        m_NetworkState = value;
        OnPropertyChanged("NetworkState");
      }
    }

    // IMEI, uniqe ID number of chip modem
    [ReadOnly(true)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName("IMEI")]
    [Category(" Modem")]
    [Description("...")]
    public string ModemImei
    {
      get
      {
        return m_ModemImei;
      }
      set
      {
        m_ModemImei = value;
      }
    }

    // modem version
    [ReadOnly(true)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Version")]
    [Category(" Modem")]
    [Description("...")]
    public string ModemVersion
    {
      get
      {
        return m_ModemVersion;
      }
      set
      {
        m_ModemVersion = value;
      }
    }

    // current tracking session
    [Browsable(false)]
    [ReadOnly(true)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Session ID")]
    [Category("Advanced")]
    [Description("...")]
    public string Session
    {
      get
      {
        return m_Session;
      }
      set
      {
        m_Session = value;
        OnPropertyChanged("Session");
      }
    }

    // ping URL
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Track Ping URL")]
    [Category("Advanced")]
    [Description("...")]
    public string TrackPingUrl
    {
      get
      {
        return m_TrackPingUrl;
      }
      set
      {
        m_TrackPingUrl = value;
        OnPropertyChanged("TrackPingUrl");
      }
    }

    // status URL
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Status URL")]
    [Category("Advanced")]
    [Description("...")]
    public string StatusUrl
    {
      get
      {
        return m_StatusUrl;
      }
      set
      {
        m_StatusUrl = value;
        OnPropertyChanged("StatusUrl");
      }
    }

    // firmware URL
    [Browsable(false)]
    [Scope(Property.Scopes.Extended)]
    [DisplayName("Firmware URL")]
    [Category("Advanced")]
    [Description("...")]
    public string FirmwareUrl
    {
      get
      {
        return m_FirmwareUrl;
      }
      set
      {
        m_FirmwareUrl = value;
        OnPropertyChanged("FirmwareUrl");
      }
    }

    // constructurs
    public SettingsDeviceWirelessTrackbox()
    {
      // LoadDefaults runs after the wireless base constructor has set Channel to 0, so a new
      // trackbox starts with channel 0 and every string and state unknown.
      LoadDefaults();
    }

    public override void LoadDefaults()
    {
      // The base defaults run first so the assignments below take precedence over anything they
      // set.
      base.LoadDefaults();

      // wireless
      m_Name = UNKNOWN;
      // Fields are written directly, so resetting defaults raises no change notifications.
      m_Customer = UNKNOWN;
      // Resets the status inherited from the wireless base; m_Channel, m_BatteryPercentage and
      // m_ExternalSupplyVoltage are not touched here.
      m_Rssi = 0;
      m_ChargingState = ChargingStates.Unknown;

      // modem
      m_SimState = SimStates.Unknown;
      m_NetworkState = NetworkStates.Unknown;
      m_Pin = UNKNOWN;
      m_Apn = UNKNOWN;
      m_ApnUser = UNKNOWN;
      m_ApnPass = UNKNOWN;
      m_ModemVersion = UNKNOWN;
      m_ModemImei = UNKNOWN;
      m_ModemImsi = UNKNOWN;
      m_ModemIcc = UNKNOWN;

      // other
      m_TrackPingUrl = UNKNOWN;
      m_StatusUrl = UNKNOWN;
      m_FirmwareUrl = UNKNOWN;
    }
  }

  // buffers URL checks, so an URL is requested again only after the validity time
  public class BufferedUrlCheck
  {
    // an URL port
    protected class UrlCheck
    {
      /// <summary>
      /// Lookup key in m_UrlChecks, compared with ==, so URLs differing only in case or a trailing
      /// slash get separate entries and separate requests.
      /// </summary>
      public string Url  // unique URL identifier
      {
        get;
        set;
      }
      /// <summary>
      /// Starts as DateTime.MinValue for a new entry, which makes its age exceed any validity time,
      /// so the first BufferedUrlCheck.Check of a URL always sends a request.
      /// </summary>
      public DateTime CheckTime  // remember when checking
      {
        get;
        set;
      }
      public HttpStatusCode StatusCode  // remember code for validity
      {
        get;
        set;
      }
      /// <summary>
      /// Stays false until a request has completed and set it.
      /// </summary>
      public bool IsValid  // validity flag
      {
        get;
        set;
      }

      // constructor
      public UrlCheck(string url)
      {
        Url = url;
      }

      // checkking an URL port
      public void Check(int timeout = 1000)
      {
        Dbg.Log(Dbg.Level.Detail, this, string.Format("Checking URL {0}", Url));

        // Sends one synchronous HTTP request and records the status code and validity; exceptions
        // other than WebException, such as one from WebRequest.Create for a malformed URL, pass
        // through after the finally block has run.
        try
        {
          // send and an URL request
          HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
          // Timeout in milliseconds for GetResponse; BufferedUrlCheck calls with the default of
          // 1000 ms.
          request.Timeout = timeout;                                   // timeout anfordern
          request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

          // request port / check http status
          using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
          {
            // Only a 200 OK response counts as valid on the success path; other success codes such
            // as 204 leave IsValid false.
            StatusCode = response.StatusCode;
            IsValid = (StatusCode == HttpStatusCode.OK);
          }
        }
        catch (WebException we)
        {
          // HTTP error answers arrive as WebException with a response attached; timeouts and
          // connection or name-resolution failures have no response.
          HttpWebResponse rsp = (HttpWebResponse)we.Response;
          if (rsp != null)
          {
            StatusCode = rsp.StatusCode;
            rsp.Close();
          }
          else
          {
            // NoContent marks a request that got no HTTP answer at all, so it appears in the log
            // and in StatusCode.
            StatusCode = HttpStatusCode.NoContent;
          }
          // An answer of 400 Bad Request counts as valid here, while 404, 500 or the NoContent
          // marker count as invalid; e.g. a server answering 400 gives IsValid true.
          IsValid = (StatusCode == HttpStatusCode.BadRequest);
        }
        finally
        {
          // Set in finally so a failed check is cached for the validity window too, instead of
          // being repeated on every call.
          CheckTime = DateTime.Now;
          Dbg.Log(Dbg.Level.Detail, this, string.Format("URL is {0} ({1})", IsValid ? "valid" : "invalid", StatusCode));
        }
      }
    }

    /// <summary>
    /// One entry per distinct URL string, searched linearly; this class never removes entries, so
    /// the list grows with each new URL.
    /// </summary>
    protected List<UrlCheck> m_UrlChecks;

    /// <summary>
    /// Maximum age of a cached result in milliseconds, 5000 by default.
    /// </summary>
    public int CheckValidityTime
    {
      get;
      set;
    }

    public BufferedUrlCheck()
    {
      CheckValidityTime = 5000;
      m_UrlChecks = new List<UrlCheck>();
    }

    public bool Check(string url)
    {
      // Null or empty URLs return false before any entry is created, so they never reach the list
      // or the network.
      if (string.IsNullOrEmpty(url))
      {
        return false;
      }

      // search URL
      UrlCheck urlCheck = m_UrlChecks.Find(e => e.Url == url);

      // create? 
      if (urlCheck == null)
      {
        // The new entry has no result yet; its minimal CheckTime forces the check below.
        urlCheck = new UrlCheck(url);
        m_UrlChecks.Add(urlCheck);
      }

      // check again if aged 
      if ((DateTime.Now.Subtract(urlCheck.CheckTime).TotalMilliseconds) > CheckValidityTime)
      {
        // Runs on the caller's thread and can block up to the request timeout; e.g. an entry
        // checked 4000 ms ago is reused, one checked 5001 ms ago is checked again.
        urlCheck.Check();
      }

      // Returns the cached or fresh result; for a URL checked before, this may be up to
      // CheckValidityTime old.
      return urlCheck.IsValid;
    }
  }
}
