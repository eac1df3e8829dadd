namespace TagTool
{
using System.Xml.Serialization;
using TagTool.Properties;
/// <summary>
/// Base class for custom chafon based passive readers
/// </summary>
public abstract class DeviceReaderPassive : DeviceReader
{
    #region Properties

    /// <summary>
    /// Settings
    /// </summary>
    [XmlIgnore]
    public SettingsDeviceReaderPassive TypedSettings { get => Settings as SettingsDeviceReaderPassive; }

    /// <summary>
    /// The key for configurations and logs
    /// Only one controller per key allowed
    /// </summary>
    public override string Group => TagTool.Properties.Resources.RR_NameShort + " Passive Readers";
    #endregion

    #region Construction

    public DeviceReaderPassive()
        : base()
    {

    }

    public DeviceReaderPassive(Manager manager, UsbDevice device) : base(manager, device)
    { }

    protected override void InitializeObject()
    {
        base.InitializeObject();
    }

    #endregion

    #region Send/Receive

    void M_Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
    }

    #endregion
}
}
