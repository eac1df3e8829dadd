using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace TagTool
{
  /// <summary>
  /// Common settings for outputs. DataFormat and Destination give each subtype's template and
  /// target in one shared form.
  /// </summary>
  public abstract class SettingsOutput : SettingsBase
  {
    /// <summary>
    /// The leading space in the category name sorts General first in a property grid.
    /// </summary>
    [DisplayName("Name")]
    [Category(" General")]
    [Description("")]
    public string Name { get; set; }

    [DisplayName("Enabled")]
    [Category(" General")]
    [Description("")]
    public bool Enabled { get; set; }


    [DisplayName("Ignore Missing Fields")]
    [Category("Data")]
    [Description("")]
    public bool IgnoreMissingFields { get; set; }

    [Browsable(false)]
    public virtual string DataFormat { get { return null; } }

    [Browsable(false)]
    public virtual string Destination { get { return null; } }

    /// <summary>
    /// New outputs start disabled, and missing fields produce empty text instead of an error.
    /// </summary>
    public SettingsOutput() : base()
    {
      Enabled = false;
      IgnoreMissingFields = true;
    }
  }

  public class SettingsOutputFile : SettingsOutput
  {
    [Editor(Format = "All Files (*.*)|*.*", Type = PropertyEditorType.FileName)]
    [DisplayName("File Name")]
    [Category("Destination")]
    [Description("")]
    public string OutputFileName { get; set; }

    /// <summary>
    /// Hidden from the grid because it only mirrors OutputFileName.
    /// </summary>
    [Browsable(false)]
    public override string Destination { get { return OutputFileName; } }

    [DisplayName("Data Line")]
    [Category("Data")]
    [Description("")]
    public string DataLine { get; set; }

    [Browsable(false)]
    public override string DataFormat { get { return DataLine; } }

    public SettingsOutputFile()
    {
      Name = "File";
      OutputFileName = @"%USERPROFILE%\Documents\Tags.txt";
      DataLine = "{{LastSeen}} {{TransponderID}}";
    }
  }


  /// <summary>
  /// GetParameters is the query string after "?"; {{IP}} is filled with the local address.
  /// </summary>
  public class SettingsOutputHttp : SettingsOutput
  {
    [DisplayName("Output URL")]
    [Category("Destination")]
    [Description("")]
    public string OutputUrl { get; set; }

    [DisplayName("GET Parameters")]
    [Category("Data")]
    [Description("")]
    public string GetParameters { get; set; }

    [DisplayName("Expected Response")]
    [Category("Settings")]
    [Description("")]
    public string ExpectedResponse { get; set; }

    [Browsable(false)]
    public override string DataFormat { get { return GetParameters; } }
    [Browsable(false)]
    public override string Destination { get { return OutputUrl; } }

    public SettingsOutputHttp()
    {
      Name = "HTTP URL";
      OutputUrl = @"https://www.timing.example/myscript.php";
      GetParameters = @"ip={{IP}}&id={{TransponderID}}&bib={{Participant.Bib}}&order={{ParentTray.Project.Data.OrderID}}&tray={{ParentTray.Index}}";
      ExpectedResponse = "";
    }
  }

  public class SettingsOutputKeyboard : SettingsOutput
  {
    [DisplayName("Target Window Title")]
    [Category("Destination")]
    [Description("")]
    public string TargetWindowTitle { get; set; }


    [DisplayName("Data Line")]
    [Category("Data")]
    [Description("")]
    public string DataLine { get; set; }

    [Browsable(false)]
    public override string DataFormat { get { return DataLine; } }
    [Browsable(false)]
    public override string Destination { get { return TargetWindowTitle; } }

    [DisplayName("Key Press Delay")]
    [Category("Settings")]
    [Description("In ms.")]
    public int KeyPressDelay { get; set; }

    public SettingsOutputKeyboard()
    {
      Name = "Virtual Keyboard";
      TargetWindowTitle = "";
      DataLine = "{{TransponderID}}{ENTER}";
      KeyPressDelay = 10;
    }
  }
}
