using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The cells of one bowling ball, which fills 2x2 cells.
	/// </summary>
	public class BowlingBlockManager
	{
		public readonly List<BlockSpace> BlockSpaces = new List<BlockSpace>();
	}
}
