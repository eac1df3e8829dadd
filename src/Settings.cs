using System;
using System.Collections.Generic;


namespace TagTool
{
  /// <summary>
  /// Root of the user settings; also syncs the start-with-Windows flag with the current user's Run
  /// registry key.
  /// </summary>
  public class Settings : SettingsBase
  {
    const string AUTOSTART_REGKEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
    const string VOLTAGE_FORMAT = "{0:0.00} V"; // the bind value the power voltage is converted to.
    const int DEFAULTCAP_TAGS = 32;
    const string TAGFILE_FILTER = "Text Files (*.txt)|*.txt|CSV Files (*.csv)|*.csv";
    const string FIRMWAREFILE_FILTER = "Fimware Files (*.rrfw; *.bin)|*.rrfw;*.bin";

    public SettingsGeneral General { get; set; }
    public bool VirtualKeyboardActive { get; set; }
    public SettingsOutput[] Outputs { get; set; }
    public string WirelessReaderId { get; set; }
    public TrayProjectSettings TrayProjectDefaults { get; set; }
    public View[] Views { get; set; }
    public string SelectedTab { get; set; }

    // List state
    public byte[] DetectionListState { get; set; }
    public byte[] TagListState { get; set; }
    public byte[] ParticipantListState { get; set; }
    public byte[] OutputListState { get; set; }
    public byte[] DeviceListState { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public System.Windows.Forms.ImageList ViewIcons { get; set; }

    /// <summary>
    /// Built-in views. After loading, views with these names are reset to the values here, while
    /// custom views are kept.
    /// </summary>
    protected View[] m_DefaultViews = new View[]
    {
      new View
      (
        "Management",
        "Scan tags, create and compare tag Tags lists, assign bib numbers in a chip file. List your " + Properties.Resources.RR_NameLong + " devices, change device settings, perform firmware updates.",
        "Wrench",
        false,
        new View.Tabs[]
        {
          View.Tabs.Tags,
          View.Tabs.Participants,
          View.Tabs.Devices
        }
      ),
      new View
      (
        "Advanced",
        "Expert mode with all available options.",
        "Ruby"
      )
    };

    public Settings() : base()
    {
      General = new SettingsGeneral();

      // initialize list states
      DetectionListState = new byte[0];
      TagListState = new byte[0];
      ParticipantListState = new byte[0];
      OutputListState = new byte[0];
      DeviceListState = new byte[0];

      TrayProjectDefaults = new TrayProjectSettings();
      // Clone copies only the array, so these views are shared with the defaults until AfterLoad
      // replaces their fields.
      Views = m_DefaultViews.Clone() as View[];

      ViewIcons = new System.Windows.Forms.ImageList();
      ViewIcons.Images.Add("Detection", Properties.Resources.time);
      ViewIcons.Images.Add("Tag", Properties.Resources.tag_red);
      ViewIcons.Images.Add("Tray", Properties.Resources.application_view_tile);
      ViewIcons.Images.Add("Participants", Properties.Resources.group);
      ViewIcons.Images.Add("Chip File", Properties.Resources.script_key);
      ViewIcons.Images.Add("Lightning", Properties.Resources.lightning);
      ViewIcons.Images.Add("Transmit", Properties.Resources.transmit);
      ViewIcons.Images.Add("Device", Properties.Resources.drive);
      ViewIcons.Images.Add("Gear", Properties.Resources.cog);
      ViewIcons.Images.Add("Clock", Properties.Resources.clock);
      ViewIcons.Images.Add("Wrench", Properties.Resources.wrench);
      ViewIcons.Images.Add("Ruby", Properties.Resources.ruby);
      ViewIcons.Images.Add("Heart", Properties.Resources.heart);

    }

    public override void AfterLoad()
    {
      base.AfterLoad();

      // Ensure the views are in their defaults
      List<View> views = new List<View>();
      if (Views != null)
        views.AddRange(Views);

      // add all default views unless they already exist and reset their default values
      foreach (View defView in m_DefaultViews)
      {
        // Matching is by exact, case-sensitive name; a renamed built-in view counts as custom and
        // the default is added again.
        View view = views.Find(e => e.Name.Equals(defView.Name));
        if (view == null)
        {
          view = new View();
          views.Add(view);
        }

        view.Name = defView.Name;
        view.Description = defView.Description;
        view.Icon = defView.Icon;
        view.IsCustom = false;
        // The tab list is copied so edits to a loaded view do not change the defaults.
        view.TabList = defView.TabList.Clone() as View.Tab[];
      }

      Views = views.ToArray();

      try
      {
        // The Run key is the source of truth on load; the flag shows whether an entry for this app
        // exists there.
        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(AUTOSTART_REGKEY, true))
          if (General != null)
            General.RunWithWindows = (key.GetValue(Manager.PATH_APP_NAME) != null);
      }
      catch (Exception e)
      {
        throw new Exception("Could not set autostart of application in registry.", e);
      }
    }

    public void ActivateView(View view)
    {
      // Exactly the given view becomes active; a view not in the list leaves all inactive.
      foreach (View v in Views)
        v.IsActive = v == view;
    }

    public void Save()
    {
      Save(m_Filename);
    }

    public void Save(string filename)
    {
      // Settings are written first, so a registry failure afterwards still leaves the file saved.
      base.Save(filename, TYPELIST);

      // Manage autostart
      try
      {
        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(AUTOSTART_REGKEY, true))
        {
          // The current executable path is written each time, keeping the entry right if the program
          // moved.
          if (General.RunWithWindows)
            key.SetValue(Manager.PATH_APP_NAME, System.Windows.Forms.Application.ExecutablePath);
          else if (key.GetValue(Manager.PATH_APP_NAME) != null)
            key.DeleteValue(Manager.PATH_APP_NAME);
        }
      }
      catch (Exception e)
      {
        throw new Exception("Could not set autostart of application in registry.", e);
      }
    }

    static public Settings Load(string filename)
    {
      return SettingsBase.Load(typeof(Settings), filename, TYPELIST) as Settings;
    }

    /// <summary>
    /// Types needed by the serializer for settings stored through base-class members.
    /// </summary>
    static private Type[] TYPELIST = new Type[]
    {
      typeof(SettingsGeneral),
      typeof(Template),
      typeof(TrayProject)
    };
  }
}
