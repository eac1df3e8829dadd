/*
 * Holds the editable settings of a tray project: a comment, the template and image files that set
 * its appearance, and the timing and power values of the scan. The attributes give each property
 * its shown name, group, editor kind and allowed range. LoadDefaults sets every property after the
 * base defaults are loaded.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace TagTool
{
    public class TrayProjectSettings : SettingsBase
    {
        #region Data
        /// <summary>
        /// The group names differ by leading spaces; under a plain string sort two spaces come
        /// before one and one before none, which places Data ahead of Appearance ahead of Advanced.
        /// </summary>
        [DisplayName("Comment")]
        [Category("  Data")]
        public string Comment { get; set; }
        #endregion

        #region Appearance
        [Editor(Type = PropertyEditorType.TemplateName)]
        [DisplayName(" Tray Template")]
        [Category(" Appearance")]
        public string TemplateName { get; set; }
        [Editor(Type = PropertyEditorType.FileName, Format = "Images (*.bmp; *.jpg; *.png)|*.bmp;*.jpg;*.png")]
        [DisplayName("Background Image")]
        [Category(" Appearance")]
        public string BackgroundImagePath { get; set; }
        [Editor(Type = PropertyEditorType.FileName, Format = "Images (*.bmp; *.jpg; *.png)|*.bmp;*.jpg;*.png")]
        [DisplayName("Logo Image")]
        [Category(" Appearance")]
        public string LogoImagePath { get; set; }
        #endregion

        #region Advanced
        [Range(Min = 0, Max = 8)]
        [DisplayName("Scan Repetitions")]
        [Category("Advanced")]
        public int TrayScanRepetitions { get; set; }
        [Range(Min = 0, Max = 100)]
        [DisplayName("Scan Loop Power (%)")]
        [Category("Advanced")]
        public int TrayScanPower { get; set; }
        [Range(Min = 0, Max = 10000)]
        [DisplayName("Power Ramp Up Time (ms)")]
        [Category("Advanced")]
        public int TrayScanPowerRampUpTime { get; set; }
        [Range(Min = 0, Max = 1000)]
        [DisplayName("Scan Interval (ms)")]
        [Category("Advanced")]
        public int TrayScanInterval { get; set; }
        [Range(Min = 0, Max = 1000)]
        [DisplayName("Row To Column Delay (ms)")]
        [Category("Advanced")]
        public int TrayScanRowColDelay { get; set; }
        #endregion

        public TrayProjectSettings()
        {
        }

        public override void LoadDefaults()
        {
            base.LoadDefaults();

            Comment = "";
            TemplateName = "Default";
            BackgroundImagePath = "";
            LogoImagePath = "";
            // Every default below stays within its declared range, such as 800 ms ramp-up within 0
            // to 10000 and 800 ms row-to-column delay within 0 to 1000.
            TrayScanRepetitions = 0;
            TrayScanPower = 20;
            TrayScanPowerRampUpTime = 800;
            TrayScanInterval = 50;
            TrayScanRowColDelay = 800;
        }
    }
}
