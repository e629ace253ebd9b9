/*
 * Lifts the block at the given space to the top of its row's sorting band and plays its swap-show
 * animation for the given way. For Y = 5, glow is 51, sprite 52, front 53 and hint 54. An empty
 * space does nothing.
 */
using WelleVo.Lorlabex.Core.SimpleTypes;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
	public class SwapBoosterAnimation
	{
		public LevelManager CurrentLevelManager;

		public SwapBoosterAnimation(LevelManager levelManager)
		{
			CurrentLevelManager = levelManager;
		}

		public void OnSwapBooster(BlockSpacePoint effectedBlockSpace, int way)
		{
			BlockUi blockUi = 
				CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[effectedBlockSpace.X, effectedBlockSpace.Y].CurrentBlockUi;
			
			if (blockUi != null)
			{
				blockUi.GlowBlockSprite.sortingOrder = effectedBlockSpace.Y * 10 + 1;
				blockUi.BlockSprite.sortingOrder = effectedBlockSpace.Y * 10 + 2;
				blockUi.FrontBlockDecor.sortingOrder = effectedBlockSpace.Y * 10 + 3;
				blockUi.HintDecor.sortingOrder = effectedBlockSpace.Y * 10 + 4;
				blockUi.SyncExtras();

				blockUi.PlayShowSwapAnimation(way);
			
			}
		}
	}
}
