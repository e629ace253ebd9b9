using System.Collections;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A level's drop groups, by layer name.
	/// </summary>
	public class BlockGroups
	{
		private readonly IDictionary _groups;

		public BlockGroups(IDictionary groups)
		{
			_groups = groups;
		}
	}
}
