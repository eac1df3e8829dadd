/*
 * Serializable record of a parent object's name, its position in a field's SupportedProperties,
 * and the property names browsable on a target type.
 */
using System;

namespace TagTool
{
	[Serializable]
	public class PropertyList
	{
		public int ObjectArrayIndex {
			get;
			set;
		}

		public string ParentName {
			get;
			set;
		}

		public string[] PropertyNames {
			get;
			set;
		}

		public PropertyList()
		{
		}

		public PropertyList(int objectArrayIndex, string parentName, string[] propertyNames)
		{
			ObjectArrayIndex = objectArrayIndex;
			ParentName = parentName;
			PropertyNames = propertyNames;
		}
	}
}
