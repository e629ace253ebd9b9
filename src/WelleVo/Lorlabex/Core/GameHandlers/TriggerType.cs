//! namespace
namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// Trigger Types
	/// </summary>
	public enum TriggerType
	{
		/// <summary>
		/// Magic Hat Trigger Type
		/// </summary>
		MagicHat,

		/// <summary>
		/// Trigger Type of EasterEgg explode
		/// </summary>
		EasterEgg,

		/// <summary>
		/// MagicHat is 0 and the default. Bowling through Piggy take the values 2 to 5.
		/// </summary>
		Bowling,

		Gift,
		
		GiftExplode,
		
		Piggy,
	}
}
