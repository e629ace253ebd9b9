using System.Collections.Generic;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.GameHandlers.Moves;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A level as loaded from its file: its settings and goals, and the board it is played on.
	/// </summary>
	public class Level
	{
		public int LevelNo;
		public string LevelName;
		public string VariantId;
		public string GroundImageName;
		public string BackgroundImageName;

		public Board CurrentBoard;
		public BlockGroups BlockGroups;
		public HatItemBag HatItemBag;
		public List<BlockType> ColorChangingCubeTypes;
		public readonly KontagentData CurrentKontagentData = new KontagentData();
		public FallDownAndLeftHandler CurrentFallDownAndLeftHandler;
		public AiMoveHandler CurrentAiMoveHandler;
		public readonly ItemGeneratorHandler CurrentItemGeneratorHandler = new ItemGeneratorHandler();

		public readonly IDictionary<CollectGoal, int> CollectGoals = new Dictionary<CollectGoal, int>();
		public readonly IDictionary<ToyGoal, int> ToyGoals = new Dictionary<ToyGoal, int>();
		public SInt PercentGoal;
		public SInt ScoreGoal;

		public SInt MoveGoal;
		public SInt StageCount;
		public SInt ThrowCount;
		public bool FullColumnBlaster;

		public bool IsTimeMode;
		public bool IsThereTimeLimit;
		public int TimeToCompleteInSeconds;
		public int InitialTimeToCompleteInSeconds;
		public int TimeAdded;

		/// <summary>
		/// The scores for one to four stars.
		/// </summary>
		public SInt StarOne;
		public SInt StarTwo;
		public SInt StarThree;
		public int StarFour;

		/// <summary>
		/// Starts a new turn for the drop groups' per-turn counts.
		/// </summary>
		public void ResetTurnDataForBlockGroups()
		{
			if (BlockGroups != null)
			{
				BlockGroups.ResetTurnData();
			}
		}
	}
}
