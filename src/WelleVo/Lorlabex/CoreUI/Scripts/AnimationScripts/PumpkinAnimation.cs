/*
 * Plays the pumpkin hit effect for a block space. OnPumpkinTriggered wraps CreateAnimation in a
 * stop-based item and sends it to the level queue or to a queue the caller supplies. The coroutine
 * reads the pumpkin's remaining PieceCount to choose a particle phase and sound. It then swaps the
 * sprite to match the damage.
 */
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using UnityEngine;
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class PumpkinAnimation
    {
        public LevelManager CurrentLevelManager;
        public PumpkinAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        public void OnPumpkinTriggered(WelleVo.Lorlabex.Core.BlockSpace blockSpace, Queue<AnimationItem> queue = null)
        {
            BlockUi blockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y].CurrentBlockUi;
            // No item is queued when the space has no UI block.
            if (blockUi == null)
                return;

            AnimationItem item = AnimationItemFactory.CreateStopBasedAnimation(blockUi.name + "_Pumpkin", CreateAnimation(blockUi));
            item.AnimationItemType = AnimationItemType.LegoPiece;
            // With a caller queue, the item waits until that queue is consumed.
            if (queue == null)
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(item);
            else
                queue.Enqueue(item);
        }

        IEnumerator CreateAnimation(BlockUi targetBlockUi)
        {
            if (targetBlockUi.gameObject != null)
            {
                // The block is assumed to be a PumpkinBlock. PieceCount is read when the coroutine
                // runs, not when it is queued.
                PumpkinBlock block = targetBlockUi.BlockObject as PumpkinBlock;

                targetBlockUi.CreateParticleUi(true);

                PumpkinParticle pumpkin = targetBlockUi.CurrentParticleUi.InitPumpkinParticles();
                // Two pieces left plays phase 1, one plays phase 2 and none plays phase 3. Any
                // other count plays no particles and no sound.
                if (block.PieceCount == 2)
                {
                    pumpkin.PlayPhase1();
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.PumpkinLevel1);
                }  
                else if (block.PieceCount == 1)
                {
                    pumpkin.PlayPhase2();
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.PumpkinLevel2);
                }
                else if (block.PieceCount == 0)
                {
                    pumpkin.PlayPhase3();
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.PumpkinLevel3);
                }
                // The sprite index is 3 minus the pieces left: 2 pieces gives sprite 1 and 1 piece
                // gives sprite 2. At 0 the sprite is left as it is, since phase 3 handles the
                // final break.
                if(block.PieceCount > 0)
                    targetBlockUi.BlockSprite.sprite = CurrentLevelManager.CurrentBoardUi.Pumpkin[3 - block.PieceCount];
            }
            // All the work is done on the first step.
            yield break;
        }
    }
}
