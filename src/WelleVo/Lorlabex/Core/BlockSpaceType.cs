namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A Normal cell is part of the board; a Ghost cell is a hole in it; a Blocking cell is
	/// walled off.
	/// </summary>
	public enum BlockSpaceType
	{
		Normal,
		Ghost,
		Blocking
	}
}
