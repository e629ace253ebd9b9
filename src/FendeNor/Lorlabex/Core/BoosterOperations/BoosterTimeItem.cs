using System;

namespace FendeNor.Lorlabex.Core.BoosterOperations
{
	/// <summary>
	/// One timed booster in its list: when it expires, as DateTime text. Two items with the same
	/// time are equal, so removing one from a list takes out one of that time.
	/// </summary>
	[Serializable]
	public struct BoosterTimeItem
	{
		public string ExpiredTime { get; set; }
	}
}
