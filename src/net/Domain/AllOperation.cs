using System;
using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// What the player has done since the last sync, as the sync route takes it: the levels
	/// played.
	/// </summary>
	[Serializable]
	public class AllOperation
	{
		public List<LevelOperation> levelOperations;
	}
}
