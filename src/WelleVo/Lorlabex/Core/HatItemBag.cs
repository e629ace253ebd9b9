using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The blocks the level's magic hats let out.
	/// </summary>
	public class HatItemBag
	{
		public readonly List<HatItem> Items = new List<HatItem>();

		public void AddItem(HatItem item)
		{
			Items.Add(item);
		}
	}
}
