/*
 * Active transponder tag that reads battery voltage and temperature from its latest detection,
 * cast as a DetectionActive.
 */
using System.ComponentModel;

using BrightIdeasSoftware;

namespace TagTool {
	public class TagActive : Tag
	{
		[Category( "  Details" )]
		[DisplayName( "Battery Voltage" )]
		public Voltage BatteryVoltage {
			get {
				return LatestDetection == null ? null : (LatestDetection as DetectionActive).BatteryVoltage;
			}
		}
		
		[Category( "  Details" )]
		[DisplayName( "Temperature" )]
		public Temperature Temperature {
			get {
				return LatestDetection == null ? null : (LatestDetection as DetectionActive).Temperature;
			}
		}
		
		[Browsable(false)]
		public bool IsBatteryLow {
			get {
				// False whenever the manager, its settings or a voltage reading is missing.
				// Otherwise the battery counts as low when strictly below the configured minimum.
				return Manager == null || Manager.Settings == null || BatteryVoltage == null ? false : BatteryVoltage.ValueVolts < Manager.Settings.General.MinBatteryVoltage;
			}
		}

		public TagActive()
		{
		}

		public TagActive(Manager manager, string id)
			: base(manager, id)
		{
		}
	}
}
