namespace WelleVo.Lorlabex.Core.SimpleTypes
{
	/// <summary>
	/// A block's move from one cell to another, as in a shuffle or a swap.
	/// </summary>
	public class BlockSpaceMove
	{
		public BlockSpacePoint From;
		public BlockSpacePoint To;

		/// <summary>
		/// The number of cells between the two, across plus up or down.
		/// </summary>
		public int Distance()
		{
			return System.Math.Abs(From.X - To.X) + System.Math.Abs(From.Y - To.Y);
		}
	}
}
