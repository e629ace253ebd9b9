namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
	/// <summary>
	/// One step of the level screen's animation queue. The rules pass queues of these to the
	/// board's events, which the level screen plays in order.
	/// </summary>
	public class AnimationItem
	{
	}
}
