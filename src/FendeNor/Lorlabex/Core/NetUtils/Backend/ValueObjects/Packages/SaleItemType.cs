namespace FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
	/// <summary>
	/// What a shop item, an award or an attachment gives, by the server's prop id. A booster's prop
	/// id is its BoosterType number, so the boosters here, the timed ones too, carry those numbers;
	/// the currencies and the in-level extras, which are no boosters, are numbered from 100.
	/// </summary>
	public enum SaleItemType
	{
		Vacuum = 1,
		Rotor = 2,
		Tnt = 3,
		Bucket = 4,
		Drill = 5,
		Paintbrush = 6,
		Swap = 8,
		RotorItem = 9,
		PuzzleCube = 10,
		MidLives = 12,
		BigLives = 13,
		TimeVacuum = 15,
		TimeRotor = 16,
		TimeTnt = 17,
		TimeBucket = 18,
		TimeDrill = 19,
		TimePaintbrush = 20,
		TimeRotorItem = 21,
		TimePuzzleCube = 22,
		Diamond = 100,
		Gold = 101,
		ExtraMove = 102,
		ExtraTime = 103,
		ExtraBombCount = 104
	}
}
