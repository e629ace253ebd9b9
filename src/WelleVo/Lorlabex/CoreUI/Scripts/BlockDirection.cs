namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The side a generator throws its items to.
	/// </summary>
	public enum BlockDirection
	{
		LEFT,
		RIGHT
	}
}
