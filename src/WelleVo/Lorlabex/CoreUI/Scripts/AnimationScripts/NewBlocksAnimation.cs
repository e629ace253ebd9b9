/*
 * Queues fall-in animations for newly spawned blocks. Each block starts a few rows above its
 * target, stacked by how many blocks spawn in the same column. Its fall time follows a square-root
 * law on that height. A final blocking item lasts as long as the longest fall.
 */
using System;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using UnityEngine;
using System.Collections.Generic;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class NewBlocksAnimation
    {
        public LevelManager CurrentLevelManager;

        public NewBlocksAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        public void OnNewBlocks(List<BlockSpaceRouteMove> newBlocks, float decreaseBlockingDuration = 0)
        {
            if (newBlocks == null || newBlocks.Count == 0)
                return;
            // One spawn counter per column. The board is taken to be at most 9 columns wide, so
            // From.X must be 0 to 8.
            var spawnsPerColumn = new int[9];

            float totalDuration = 0;
            for (int i = 0; i < newBlocks.Count; i++)
            {
                var block = newBlocks[i];
                bool isFirst = spawnsPerColumn[block.From.X] == 0;
                ++spawnsPerColumn[block.From.X];
                BlockSpaceRouteMove realMove = block;
                BlockSpacePoint from = block.From;
                // The start row rises by the column count plus 2. The first block in a column
                // starts 3 rows up and the second starts 4 rows up, so they do not overlap.
                from.Y += spawnsPerColumn[block.From.X] + 2;
                realMove.From = from;
                float distance = spawnsPerColumn[block.From.X] + 2;
                // The fall time is sqrt(0.1 * distance / Gravity). A block falling 4 rows takes
                // sqrt(4/3), about 1.15 times as long as one falling 3 rows.
                float duration = (float)Math.Sqrt(0.1f * distance / CurrentLevelManager.CurrentBoardUi.SpecialFallHelper.Gravity);

                totalDuration = Math.Max(totalDuration, duration);
                AnimationItem animation = CurrentLevelManager.CurrentBoardUi.CreateNewBlocksInBlockSpace(realMove, duration, isFirst);
                animation.Priority = AnimationItem.AnimationItemPriority.WaitTeleportFallDown;
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(animation);
            }
          
            // decreaseBlockingDuration shortens the wait, so later animations can start before the
            // last block lands.
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateBlockingAnimation(totalDuration - decreaseBlockingDuration, AnimationItemType.MoveDown));
        }
    }
}
