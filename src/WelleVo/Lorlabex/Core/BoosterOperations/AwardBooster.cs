using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;

namespace WelleVo.Lorlabex.Core.BoosterOperations
{
	/// <summary>
	/// Where a reward tile finds its picture: the index into its sprites, by the prop's name
	/// (a SaleItemType name) or by booster. Gold is the first sprite; a timed booster shows as its
	/// plain one.
	/// </summary>
	public static class AwardBooster
	{
		public static readonly Dictionary<string, int> AwardDictionary = new Dictionary<string, int>
		{
			{ "Gold", 0 }, { "Diamond", 1 }, { "Drill", 2 }, { "Rotor", 3 }, { "Bucket", 4 }, { "Vacuum", 5 },
			{ "Paintbrush", 6 }, { "Tnt", 7 }, { "RotorItem", 8 }, { "PuzzleCube", 9 }, { "MidLives", 10 }, { "BigLives", 11 }
		};

		public static readonly Dictionary<BoosterType, int> BoosterImageDictionary = new Dictionary<BoosterType, int>
		{
			{ BoosterType.Drill, 2 }, { BoosterType.Rotor, 3 }, { BoosterType.Bucket, 4 }, { BoosterType.Vacuum, 5 },
			{ BoosterType.Paintbrush, 6 }, { BoosterType.Tnt, 7 }, { BoosterType.RotorItem, 8 }, { BoosterType.PuzzleCube, 9 },
			{ BoosterType.MidLives, 10 }, { BoosterType.BigLives, 11 },
			{ BoosterType.TimeDrill, 2 }, { BoosterType.TimeRotor, 3 }, { BoosterType.TimeBucket, 4 }, { BoosterType.TimeVacuum, 5 },
			{ BoosterType.TimePaintbrush, 6 }, { BoosterType.TimeTnt, 7 }, { BoosterType.TimeRotorItem, 8 }, { BoosterType.TimePuzzleCube, 9 }
		};
	}
}
