using System;
using System.Xml.Serialization;

namespace TagTool
{
  [Serializable]

  public class OutputList : SerializableList<Output>
  {
    protected Manager m_Manager;

    public OutputList() : base()
    {
    }

    public OutputList(Manager manager) : this()
    {
      m_Manager = manager;
    }

    /// <summary>
    /// Adds two disabled sample outputs only when loading produced an empty list.
    /// </summary>
    public override void LoadDefaults()
    {
      base.LoadDefaults();

      if (Count == 0)
      {
        OutputFile outputFile = new OutputFile();
        outputFile.TypedSettings.Enabled = false;
        outputFile.TypedSettings.Name = "File Output";
        // These placeholder names contain spaces and differ from the class defaults; with missing
        // fields ignored, unknown names yield empty text.
        outputFile.TypedSettings.DataLine = "{{Last Seen}} {{Transponder ID}}";
        outputFile.TypedSettings.OutputFileName = @"%USERPROFILE%\Documents\TagTool.txt";

        OutputKeyboard outputKeyboard = new OutputKeyboard();
        outputKeyboard.TypedSettings.Enabled = false;
        outputKeyboard.TypedSettings.Name = "Keyboard Output";
        outputKeyboard.TypedSettings.DataLine = "{{Transponder ID}}{Enter}";

        Add(outputFile);
        Add(outputKeyboard);
      }
    }

    public virtual void Save(string filename)
    {
      base.Save(filename, KNOWN_TYPES);
    }

    public static OutputList Load(string filename, Manager manager)
    {
      // Every concrete output and settings type must appear in KNOWN_TYPES to be serialized or
      // read back.
      OutputList instance = SerializableList<Output>.Load(typeof(OutputList), filename, KNOWN_TYPES) as OutputList;
      instance.m_Manager = manager;

      return instance;
    }

    /// <summary>
    /// Outputs are never created from mapped data, so this is empty.
    /// </summary>
    protected override void AddItemFromData(string[] mappedItems)
    {
    }

    static private Type[] KNOWN_TYPES = new Type[]
    {
      typeof(OutputFile),
      typeof(OutputKeyboard),
      typeof(OutputHttp),

      typeof(SettingsOutputFile),
      typeof(SettingsOutputKeyboard),
      typeof(SettingsOutputHttp)
    };
  }
}
