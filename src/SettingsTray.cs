/*
 * Holds tray printing settings, and defaults the printer name to the system's default printer.
 */
using System.Drawing.Printing;

namespace TagTool {
    public class SettingsTray : SettingsBase {
        public string PrinterName { get; set; }
        public bool AutoPrint { get; set; }

        public SettingsTray() {
            PrinterSettings prnSettings = new PrinterSettings();
            PrinterName = prnSettings.PrinterName;
        }
    }
}
