namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// Every kind of block a cell can hold, and the two kinds of cell without one.
	/// </summary>
	public enum BlockType
	{
		/// <summary>
		/// A normal cell with no block in it.
		/// </summary>
		Empty,
		/// <summary>
		/// Not a cell: nothing is drawn there and nothing falls through it.
		/// </summary>
		Ghost,
		/// <summary>
		/// A fixed wall that takes up a cell.
		/// </summary>
		Blocking,
		/// <summary>
		/// Plain cubes, by colour: 1 yellow, 2 red, 3 blue, 4 green, 5 purple, 6 orange.
		/// </summary>
		SolidColor1,
		SolidColor2,
		SolidColor3,
		SolidColor4,
		SolidColor5,
		SolidColor6,
		Rotor,
		RotorVertical,
		TntBlock,
		/// <summary>
		/// Buckets, one per cube colour.
		/// </summary>
		Bucket1,
		Bucket2,
		Bucket3,
		Bucket4,
		Bucket5,
		Bucket6,
		/// <summary>
		/// Cubes that count moves down and end the game at zero, one per colour.
		/// </summary>
		TempMoveBombBlock1,
		TempMoveBombBlock2,
		TempMoveBombBlock3,
		TempMoveBombBlock4,
		TempMoveBombBlock5,
		TempMoveBombBlock6,
		/// <summary>
		/// Cubes that carry extra time, one per colour.
		/// </summary>
		TempTimerBlock1,
		TempTimerBlock2,
		TempTimerBlock3,
		TempTimerBlock4,
		TempTimerBlock5,
		TempTimerBlock6,
		/// <summary>
		/// Cubes that change colour each turn, one per colour.
		/// </summary>
		ColorChangingCube1,
		ColorChangingCube2,
		ColorChangingCube3,
		ColorChangingCube4,
		ColorChangingCube5,
		ColorChangingCube6,
		/// <summary>
		/// Magic hats, one per colour.
		/// </summary>
		MagicHat1,
		MagicHat2,
		MagicHat3,
		MagicHat4,
		MagicHat5,
		MagicHat6,
		Ice,
		IceGenerator,
		GiftClosedBlock,
		GiftOpenedBlock,
		GiftExposedBlock,
		Toast,
		Pumpkin,
		EasterEgg,
		RockBlock,
		DoublePiggyBlock,
		BeachBall,
		BeachBallGeneratorLeft,
		BeachBallGeneratorRight,
		BubbleGenerator,
		/// <summary>
		/// Bricks; the number is the layers left.
		/// </summary>
		LegoBlock,
		LegoBlock2,
		LegoBlock3,
		LegoBlock4,
		LegoBlock5,
		/// <summary>
		/// Coloured bricks, broken by a match of their colour.
		/// </summary>
		YellowLegoBlock,
		YellowLegoBlock2,
		YellowLegoBlock3,
		YellowLegoBlock4,
		YellowLegoBlock5,
		RedLegoBlock,
		RedLegoBlock2,
		RedLegoBlock3,
		RedLegoBlock4,
		RedLegoBlock5,
		BlueLegoBlock,
		BlueLegoBlock2,
		BlueLegoBlock3,
		BlueLegoBlock4,
		BlueLegoBlock5,
		GreenLegoBlock,
		GreenLegoBlock2,
		GreenLegoBlock3,
		GreenLegoBlock4,
		GreenLegoBlock5,
		PurpleLegoBlock,
		PurpleLegoBlock2,
		PurpleLegoBlock3,
		PurpleLegoBlock4,
		PurpleLegoBlock5,
		OrangeLegoBlock,
		OrangeLegoBlock2,
		OrangeLegoBlock3,
		OrangeLegoBlock4,
		OrangeLegoBlock5,
		/// <summary>
		/// Candy jars, one per colour.
		/// </summary>
		YellowCandyJarBlock,
		RedCandyJarBlock,
		BlueCandyJarBlock,
		GreenCandyJarBlock,
		PurpleCandyJarBlock,
		OrangeCandyJarBlock,
		/// <summary>
		/// The four quarters of a bowling ball that fills 2x2 cells.
		/// </summary>
		BowlingBlock1,
		BowlingBlock2,
		BowlingBlock3,
		BowlingBlock4,
		/// <summary>
		/// Toys, collected when they reach the bottom.
		/// </summary>
		Toy1,
		Toy2,
		Toy3,
		Toy4,
		Toy5,
		Toy6,
		Toy7,
		Toy8,
		/// <summary>
		/// Pinwheels with 4, 5 or 6 leaves.
		/// </summary>
		PinWheelBlock4,
		PinWheelBlock5,
		PinWheelBlock6,
		/// <summary>
		/// Placeholders filled from the level's drop group of that number.
		/// </summary>
		Group1,
		Group2,
		Group3,
		Group4,
		Group5,
		Group6,
		Group7,
		Group8,
		Group9,
		Group10,
		Group11
	}
}
