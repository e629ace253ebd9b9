namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// One kind of block a drop group can make, with its share of the drops (Ratio, in percent),
	/// the most and least it may make, and the settings the made block starts with (-1 when
	/// unset).
	/// </summary>
	public class BlockGroupObject
	{
		public readonly BlockType BlockType;
		public readonly int Ratio;
		public readonly int MaxDrops;
		public readonly int MinDrops;
		public readonly int TimeToAdd;
		public readonly int MovesLeftToLost;
		public readonly int Stage;
		public readonly int ThrowCount;

		public BlockGroupObject(BlockType blockType, int ratio, int maxDrops, int minDrops, int timeToAdd, int movesLeftToLost, int stage, int throwCount)
		{
			BlockType = blockType;
			Ratio = ratio;
			MaxDrops = maxDrops;
			MinDrops = minDrops;
			TimeToAdd = timeToAdd;
			MovesLeftToLost = movesLeftToLost;
			Stage = stage;
			ThrowCount = throwCount;
		}
	}
}
