namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A cube with a move bomb: when its count of moves runs out, the level is lost.
	/// </summary>
	public class MoveBombBlock : Block
	{
		public int MoveCountToExplode;

		public MoveBombBlock(BlockType blockType, int moveCountToExplode) : base(blockType)
		{
			MoveCountToExplode = moveCountToExplode;
		}
	}
}
