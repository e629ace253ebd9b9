namespace WelleVo.Lorlabex.Core.SimpleTypes
{
	/// <summary>
	/// A block's fall from one cell to another.
	/// </summary>
	public class BlockSpaceRouteMove
	{
		public BlockSpacePoint From;
		public BlockSpacePoint To;
	}
}
