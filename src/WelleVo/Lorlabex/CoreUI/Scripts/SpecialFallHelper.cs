namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The pull that sets how fast falling blocks drop.
	/// </summary>
	public class SpecialFallHelper
	{
		public float Gravity = 30f;
	}
}
