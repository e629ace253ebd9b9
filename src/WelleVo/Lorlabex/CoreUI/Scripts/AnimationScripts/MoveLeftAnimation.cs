/*
 * Animates blocks sliding left on the board. OnMoveBlocksLeft is the entry point: for each move,
 * MoveBlocksLeft transfers the block's UI object to its destination space and returns a tween,
 * which is queued on the level's animation queue. A blocking item of the same length is queued
 * last. The grid is updated when each move is queued, not when its animation plays.
 */
using System;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;
using System.Collections.Generic;
using WelleVo.MatchEngine.Libs.Tasks;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class MoveLeftAnimation
    {
        public LevelManager CurrentLevelManager;
        public MoveLeftAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }
        public virtual void OnMoveBlocksLeft(List<BlockSpaceMove> blocksToBeMoved)
        {
            if (blocksToBeMoved == null || blocksToBeMoved.Count == 0)
                return;

            // The length comes from the first move only and is shared by every move: a distance of
            // -3 gives 3 * 0.2 = 0.6 seconds.
            float duration = Math.Abs(blocksToBeMoved[0].Distance()) * 0.2f;
            for (int i = 0; i < blocksToBeMoved.Count; i++)
            {
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(MoveBlocksLeft(blocksToBeMoved[i], duration));
            }
            // This is queued after all the tweens and lasts as long as each one.
            AnimationItem blockingAnimation = AnimationItemFactory.CreateBlockingAnimation(duration, AnimationItemType.Moveleft);
            blockingAnimation.OnAnimationStarted += delegate
            {
                Debug.Log($"MoveLeftAnimation -------------------------------- CreateBlockingAnimation Started");
            };
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(blockingAnimation);
        }

        /// <summary>
        /// Hands the block over in the UI grid straight away: the destination space owns the
        /// BlockUi before the tween runs. Any running animation on the block is stopped first. The
        /// tween then moves the block to the destination space's local position with a QuadOut
        /// ease.
        /// </summary>
        public AnimationItem MoveBlocksLeft(BlockSpaceMove move, float duration)
        {          
            BlockSpaceUiGrid currentBlockSpaceUiGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            BlockSpaceUi from = currentBlockSpaceUiGrid[move.From];
            BlockSpaceUi to = currentBlockSpaceUiGrid[move.To];

            BlockUi blockUi = from.RemoveCurrentBlockUi();
            to.CurrentBlockUi = blockUi;
            GameObject parent = to.gameObject;
            Vector3 pos = parent.transform.localPosition;
            blockUi.GetComponent<BlockUi>().StopAnimation();

            return AnimationItemFactory.CreateStopBasedAnimationWithType(blockUi.gameObject.name, Auto.MoveTo(blockUi.gameObject.transform, pos, duration, EaseType.QuadOut), AnimationItemType.Moveleft);
        }
    }
}
