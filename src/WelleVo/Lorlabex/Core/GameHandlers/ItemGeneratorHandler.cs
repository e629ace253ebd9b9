namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// The generators' side of a turn. While a generator's throw plays, InputBlockerCount is above
	/// zero and taps wait.
	/// </summary>
	public class ItemGeneratorHandler
	{
		public int InputBlockerCount;
	}
}
