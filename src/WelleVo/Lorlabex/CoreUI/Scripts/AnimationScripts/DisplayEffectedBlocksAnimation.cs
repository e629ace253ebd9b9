/*
 * Starts the hover animation on the block views of the given cells to show which blocks an action
 * would affect.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    using WelleVo.Lorlabex.Core;
    using WelleVo.Lorlabex.Core.Helpers;
    using System.Collections.Generic;

    public class DisplayEffectedBlocksAnimation
    {
        /// <summary>
        /// current active levelManager
        /// </summary>
        public LevelManager CurrentLevelManager;

        public DisplayEffectedBlocksAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        /// <summary>
        /// Hightlight all possibilities for clearing....
        /// </summary>
        /// <param name="effectedBlockSpaces">Block spaces.</param>
        public void OnDisplayEffectedBlocks(List<BlockSpace> effectedBlockSpaces)
        {
			var grid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;

			if (effectedBlockSpaces == null || effectedBlockSpaces.Count == 0)
            {
                return;
            }

            for (var i = 0; i < effectedBlockSpaces.Count; i++)
            {
                var bs = effectedBlockSpaces[i];

                // if the blockspace has block.
				if (bs.HasBlock() && bs.CurrentBlock.DoesBehaveLikeNormalBlock() && grid[bs.X, bs.Y].CurrentBlockUi != null && !grid[bs.X, bs.Y].CurrentBlockUi.IsMoveBomb)
                {
					grid[bs.X, bs.Y].CurrentBlockUi.StartOnOverAnimation();
                } 
            }
        }
    }
}
