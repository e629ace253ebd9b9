/*
 * Keys for kinds of board item and one counter; values are implicit and follow declaration order,
 * from NormalBlock as 0 to ToastBlock as 51.
 */
namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// All keys for board items
	/// </summary>
	public enum BoardItemKeys
	{
		NormalBlock,
		TntBlock,
		BucketBlock,
		ToyBlock1,
		ToyBlock2,
		ToyBlock3,
		ToyBlock4,
		ToyBlock5,
		ToyBlock6,
		ToyBlock7,
		ToyBlock8,
		ToyBlock,
		LostBlock,
		BlueLegoBlock,
		RedLegoBlock,
		YellowLegoBlock,
		PurpleLegoBlock,
		OrangeLegoBlock,
		GreenLegoBlock,
		/// <summary>
		/// TotalBlockCreated sits among the block kinds as value 19; inserting or moving a member
		/// above it changes its value and every later value.
		/// </summary>
		TotalBlockCreated,
		RotorBlock,
		IceBlock,
		BeachBallBlock,
		CandyJarBlock,
		EasterEggBlock,
		PumpkinBlock,
		WaffleBlock,
		LegoBlock,
		ColorLegoBlock,
		CinnamonBlock,
		MoveBombBlock,
		TimeBlock,
		BlueCubeBlock,
		RedCubeBlock,
		YellowCubeBlock,
		PurpleCubeBlock,
		OrangeCubeBlock,
		GreeenCubeBlock,
		RockBlock,
		PinWheel,
		MagicHat,
		ColorChangingCube,
		ColorChangingCubeYellow,
		ColorChangingCubeRed,
		ColorChangingCubeBlue,
		ColorChangingCubeGreen,
		ColorChangingCubePurple,
		ColorChangingCubeOrange,
		BowlingBlock,
		GiftItem,
		ToyBlockMk,
		ToastBlock,
	}
}
