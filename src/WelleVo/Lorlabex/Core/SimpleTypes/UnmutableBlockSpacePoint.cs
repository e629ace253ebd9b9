namespace WelleVo.Lorlabex.Core.SimpleTypes
{
	/// <summary>
	/// A position that cannot move, usable as a key.
	/// </summary>
	public struct UnmutableBlockSpacePoint
	{
		public readonly int X;
		public readonly int Y;

		public UnmutableBlockSpacePoint(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
