using System;
using System.Net;

namespace TagTool
{
  public class OutputHttp : Output
  {
    public SettingsOutputHttp TypedSettings => Settings as SettingsOutputHttp;

    public OutputHttp() : base()
    {
      Settings = new SettingsOutputHttp();
    }

    /// <summary>
    /// Builds a GET request from the base URL plus the filled parameter template.
    /// </summary>
    public override void Process(SettingsBase dataItem)
    {
      base.Process(dataItem);

      string url = TypedSettings.OutputUrl;
      if (!string.IsNullOrEmpty(TypedSettings.GetParameters))
      {
        // Parameter values are appended as produced by the template, without URL encoding.
        url += "?" + GetData(TypedSettings.GetParameters, dataItem);
      }
      LastDestination = url;

      Dbg.Log(Dbg.Level.Detail, this, "Outputting to URL: " + url);
      string content;
      using (WebClient client = new WebClient())
      {
        content = client.DownloadString(url);
      }

      // An empty expected response accepts any reply; otherwise the body must match exactly, or
      // the item counts as an error.
      if (!string.IsNullOrEmpty(TypedSettings.ExpectedResponse) && (content != TypedSettings.ExpectedResponse))
        throw new Exception("Unexpected response: " + content);
    }
  }
}
