namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A block a magic hat of the given level lets out, with the overlay it comes with and its
	/// settings (-1 when unset).
	/// </summary>
	public class HatItem
	{
		public readonly BlockType BlockType;
		public readonly int Level;
		public readonly NegativeEffect NegativeEffect;
		public readonly int TimeToAdd;
		public readonly int MovesLeftToLost;

		public HatItem(BlockType blockType, int level, NegativeEffect negativeEffect, int timeToAdd, int movesLeftToLost)
		{
			BlockType = blockType;
			Level = level;
			NegativeEffect = negativeEffect;
			TimeToAdd = timeToAdd;
			MovesLeftToLost = movesLeftToLost;
		}
	}
}
