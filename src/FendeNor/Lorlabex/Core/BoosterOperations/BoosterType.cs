namespace FendeNor.Lorlabex.Core.BoosterOperations
{
	/// <summary>
	/// The boosters, lives packs and timed boosters a player can hold or buy.
	/// </summary>
	public enum BoosterType
	{
		Null,
		Vacuum,
		Rotor,
		Tnt,
		Bucket,
		Drill,
		Paintbrush,
		PaintbrushStep,
		PaintbrushStep2,
		Swap,
		RotorItem,
		PuzzleCube,
		TinyLives,
		MidLives,
		BigLives,
		TimeVacuum,
		TimeRotor,
		TimeTnt,
		TimeBucket,
		TimeDrill,
		TimePaintbrush,
		TimeRotorItem,
		TimePuzzleCube
	}
}
