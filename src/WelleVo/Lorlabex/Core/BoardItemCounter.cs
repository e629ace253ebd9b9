using WelleVo.Lorlabex.Core.GameHandlers;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// class handles used items in Match in a game level 
	/// </summary>
    public class BoardItemCounter
    {
		/// <summary>
		/// One slot per enum name, indexed by the enum value; this assumes BoardItemKeys values run
		/// 0..N-1 with no gaps, or an index can fall outside the array.
		/// </summary>
		readonly int[] _usedItemCounts = new int[System.Enum.GetNames(typeof(BoardItemKeys)).Length];

		public BoardItemCounter () 
		{
		}

		/// <summary>
		/// Increases the used count.
		/// </summary>
		/// <param name="itemKey">Item key.</param>
		public void IncreaseUsedCount(BoardItemKeys itemKey)
		{
			// An undefined key cast to int throws IndexOutOfRangeException.
			_usedItemCounts [(int)itemKey]++;
		}

		/// <summary>
		/// Gets the used items count.
		/// </summary>
		/// <returns>The used items count.</returns>
		/// <param name="itemKey">Item key.</param>
		public int GetUsedItemsCount(BoardItemKeys itemKey)
		{
			return _usedItemCounts [(int)itemKey];
		}
	}
}
