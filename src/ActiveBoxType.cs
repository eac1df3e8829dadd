/*
 * Holds a box type together with optional display and internal names, which both default to null.
 */
using System;

namespace TagTool
{
	public class ActiveBoxType
	{
		public DeviceReaderRr.BoxTypes Type { get; set; }
		public string InternalName { get; set; }
		public string DisplayName { get; set; }

		public ActiveBoxType() { }

		public ActiveBoxType(DeviceReaderRr.BoxTypes type, string displayName = null, string internalName = null)
		{
			this.Type = type;
			this.InternalName = internalName;
			this.DisplayName = displayName;
		}
	}
}
