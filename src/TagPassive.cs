/*
 * Passive transponder tag with no members of its own; its constructors only forward to Tag.
 */
namespace TagTool {
	public class TagPassive : Tag
	{
		public TagPassive()
		{
		}

		public TagPassive(Manager manager, string id)
			: base(manager, id)
		{
		}
		
		public TagPassive(Manager manager, string id, string orderId)
			: base(manager, id, orderId)
		{
		}
	}
}
