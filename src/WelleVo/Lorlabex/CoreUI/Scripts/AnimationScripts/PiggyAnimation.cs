/*
 * Plays the piggy-break effect for a block space. OnPiggyBroken finds the space's UI block and
 * wraps CreateAnimation in a stop-based item. It sends the item either to the level's animation
 * queue or to a queue the caller supplies. When the coroutine runs, a rock block plays its sound
 * and particles. Any block is then flagged for return to the pool and repainted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using UnityEngine;
using Random = UnityEngine.Random;
using UImage = UnityEngine.UI.Image;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class PiggyAnimation
    {
        public LevelManager CurrentLevelManager;
        public PiggyAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        public void OnPiggyBroken(WelleVo.Lorlabex.Core.BlockSpace blockSpace, Queue<AnimationItem> queue = null)
        {
            // When the space has no UI block, nothing is queued.
            BlockUi blockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y].CurrentBlockUi;
            if(blockUi != null)
            {
                AnimationItem item = AnimationItemFactory.CreateStopBasedAnimation(blockUi.name + "_Piggy", CreateAnimation(blockUi));
                item.AnimationItemType = AnimationItemType.LegoPiece;
                // A caller-supplied queue lets this item be gathered with others and consumed
                // later, instead of playing in the shared queue.
                if (queue == null)
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(item);
                else
                    queue.Enqueue(item);
            }
        }

        /// <summary>
        /// All the work is done on the coroutine's first step and it ends at once, so the item
        /// finishes in a single step.
        /// </summary>
        IEnumerator CreateAnimation(BlockUi targetBlockUi)
        {
            if (targetBlockUi.gameObject != null)
            {
                // Only rock blocks get the sound and particle effect. Other block types still get
                // the pool flag and the repaint below.
                if (targetBlockUi.BlockObject.BlockType == BlockType.RockBlock)
                {
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ItemDoublePiggyClip);

                    targetBlockUi.CreateParticleUi(false);

                    RockParticle piggy = targetBlockUi.CurrentParticleUi.InitRockParticles();                 
                    piggy.PlayPhase(targetBlockUi.transform.position);
                }
                // This flag is set before the repaint, whatever the block type.
                targetBlockUi.WaitReturnToPool = true;

                CurrentLevelManager.CurrentBoardUi.PaintBlocks(targetBlockUi.gameObject, targetBlockUi.BlockObject.BlockType, false, CharColor.defaultColor, null);
            }
            yield break;
        }
    }
}
