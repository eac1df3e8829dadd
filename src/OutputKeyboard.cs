using System;
using System.Windows.Forms;

namespace TagTool
{
  public class OutputKeyboard : Output
  {
    public SettingsOutputKeyboard TypedSettings => Settings as SettingsOutputKeyboard;

    public OutputKeyboard() : base()
    {
      Settings = new SettingsOutputKeyboard();
    }

    public override void Process(SettingsBase dataItem)
    {
      // do not output when our application is in the foreground
      if (Utils.IsApplicationFocused())
        return;

      base.Process(dataItem);

      string dataLine = GetData(TypedSettings.DataLine, dataItem);

      // get current active window
      string activeWindowTitle = Utils.GetActiveWindowTitle();
      LastDestination = activeWindowTitle;

      // With a target title set, a non-matching foreground window throws; an empty active title
      // still lets the keys be sent.
      if (!string.IsNullOrEmpty(TypedSettings.TargetWindowTitle) && !string.IsNullOrEmpty(activeWindowTitle) && !activeWindowTitle.StartsWith(TypedSettings.TargetWindowTitle, StringComparison.OrdinalIgnoreCase))
        throw new Exception("Window title does not match");

      // The data line uses SendKeys syntax, so {Enter} and similar braces are key codes, not text.
      SendKeys.SendWait(dataLine);
      // Clears an earlier error once keys were sent successfully.
      SetError();
    }
  }
}
