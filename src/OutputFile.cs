using System;
using System.IO;

namespace TagTool
{
  public class OutputFile : Output
  {
    public SettingsOutputFile TypedSettings => Settings as SettingsOutputFile;

    public OutputFile() : base()
    {
      Settings = new SettingsOutputFile();
    }

    /// <summary>
    /// The file name is itself a template, so variables can split output across files after
    /// environment variables are expanded.
    /// </summary>
    public override void Process(SettingsBase dataItem)
    {
      base.Process(dataItem);

      string outputFileName = GetData(Environment.ExpandEnvironmentVariables(TypedSettings.OutputFileName), dataItem);
      string dataLine = GetData(Settings.DataFormat, dataItem);

      // create subfolders if they don't exists
      if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(outputFileName))))
        Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));

      // output data in file
      File.AppendAllText(outputFileName, dataLine + Environment.NewLine);
      LastDestination = outputFileName;
    }
  }
}
