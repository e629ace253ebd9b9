/*
 * Turns the listed slots into special items with a move-throw effect. Block colliders are
 * disabled, booster and settings states are closed, and tutorial buttons are disabled. A WaitAll
 * item and a fanfare are then queued. When the fanfare ends, each slot, in shuffled order, gets an
 * item that throws a marker from the moves counter onto its block, repaints the block as its block
 * type and adds 500 score, followed by a 0.25 second blocking item. The blocking item after the
 * last slot clears the AI move handler's AILock.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Core;
    using Core.Helpers;
    using Core.SimpleTypes;
    using AnimationQueue;
    using Helpers;
    using MatchEngine.Libs.AutoMotion.Scripts;
    using UnityEngine;

    public class CreateAIItemEventsAnimation
    {
        public LevelManager CurrentLevelManager;

        public CreateAIItemEventsAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        public void OnCreateAIItemEvents(List<BlockSpace> bsList)
        {
            var blockSpaceUiGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            // Each block on the grid has its Collider2D disabled, which removes it from 2D physics
            // hit tests.
            for (var i = 0; i < blockSpaceUiGrid.XLength; i++)
            {
                for (var j = 0; j < blockSpaceUiGrid.YLength; j++)
                {
                    var blockUi = blockSpaceUiGrid[i, j].CurrentBlockUi;
                    if (blockUi != null)
                    {
                        blockUi.gameObject.GetComponent<Collider2D>().enabled = false;
                    }
                }
            }
            // Any touch state other than Normal leaves the booster use state first.
            if (CurrentLevelManager.CurrentTouchManager.CurrentTouchState != TouchManager.TouchState.Normal)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.ExitBoosterUseState();
            }
            CurrentLevelManager.CurrentTutorialManager.DisableButtons();
            if (CurrentLevelManager.CurrentSettingsManager.IsSettingsActive()) {
                CurrentLevelManager.CurrentSettingsManager.ToggleMenu(false, false, true);
            }

            var flushBreakAnimationTotalDelay = 0.25f;

            // Statistics.Shuffle takes a list of arrays, so bsList is wrapped as the single entry
            // and read back from index 0.
            var shuffledBsArrays = new List<Array> {bsList.ToArray()};
            Statistics.Shuffle(shuffledBsArrays);
            var shuffledBlockSpaces = shuffledBsArrays[0];

            // The WaitAll item is queued before the fanfare, so the fanfare does not start until
            // the animations queued earlier are done.
            var aiItemCreationWait = AnimationItemFactory.CreateStopBasedAnimation("WaitAllAnimation");
            aiItemCreationWait.Priority = AnimationItem.AnimationItemPriority.WaitAll;
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(aiItemCreationWait);
            var toyBlastAnimation = AnimationItemFactory.CreateStopBasedAnimation("toyblast",
                ToyBlastAnimation());
            // The per-slot items are only created once the fanfare ends, so block UIs and block
            // types are read at that moment. With an empty list nothing is queued and AILock is
            // not cleared here.
            toyBlastAnimation.OnAnimationEnded += () =>
            {
                for (var index = 0; index < shuffledBlockSpaces.GetLength(0); index++)
                {
                    // The shuffled array is a plain System.Array, so each value needs a cast back
                    // to BlockSpace.
                    var bs = (BlockSpace) shuffledBlockSpaces.GetValue(index);
                    var blockSpaceUi = CurrentLevelManager.CurrentBoardUi.
                        CurrentBlockSpaceUiGrid[bs.X, bs.Y];
                    var blockUi = blockSpaceUi.CurrentBlockUi;
                    var animationItem = AnimationItemFactory.CreateStopBasedAnimation(blockUi.name,
                        CreateAIItemAnimation(blockUi, bs.CurrentBlock.BlockType, bs));
                    animationItem.AnimationItemType = AnimationItemType.RotorExplode;
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
                    animationItem
                        .OnAnimationStarted += () =>
                        {
                            blockUi.HintDecor.enabled = false;
                            if (CurrentLevelManager.CurrentLevel.MoveGoal > 0)
                            {
                                CurrentLevelManager.CurrentLevel.CurrentBoard.TriggerMoveIncrease();
                            }
                        };
                    // Each slot is followed by a 0.25 second blocking item; for example, 4 slots
                    // give at least 1 second of blocking in total.
                    var animationItemBlockingAnimation = AnimationItemFactory.CreateBlockingAnimationWithName("aiitemcreationblocking",
                        flushBreakAnimationTotalDelay);
                    // Only the blocking item after the last slot releases AILock.
                    if ((index == (shuffledBlockSpaces.GetLength(0) - 1)))
                    {
                        animationItemBlockingAnimation.OnAnimationEnded += () =>
                        {
                            CurrentLevelManager.CurrentLevel.CurrentAiMoveHandler.AILock = false;
    
                        };
                    }
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItemBlockingAnimation);
                }
                
            };
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(toyBlastAnimation);


        }

        /// <summary>
        /// The fanfare is placed at the canvas origin and its animator trigger is set if an
        /// Animator is found. After 1.77 seconds the bonus song starts, which ends this queue item.
        /// </summary>
        private IEnumerator ToyBlastAnimation()
        {
            CurrentLevelManager.CurrentAudioManager
                .PlayLongAudioEffect(LongAudioEffectType.StringerPerfectClip);
            var sourcePosition = Vector3.zero;
            var toyBlastSpine = CurrentLevelManager.CurrentCanvasManager.FanfareSpine;
            toyBlastSpine.SetActive(true);
            toyBlastSpine.GetComponent<RectTransform>().localPosition = sourcePosition;
            var animator = toyBlastSpine.GetComponentInChildren<Animator>();
            if (animator != null) {
                animator.SetTrigger("ToyBlastAnim");
            }
            AudioManager.Instance.PlayLongAudioEffect(LongAudioEffectType.BonesTimeClip);


            yield return new WaitForSeconds(1.77f);
            

            CurrentLevelManager.CurrentAudioManager.PlayBonusSong();
        }


        private IEnumerator PerformActionWithDelay(float delay, Action action)
        {
            // A zero delay still waits one frame before the action runs.
            if (delay == 0)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(delay);
            }
            action();
        }

        private IEnumerator CreateAIItemAnimation(BlockUi blockUi, BlockType blockType, BlockSpace bs)
        {
            // The pooled marker starts 0.1 left of and 1.2 above the moves counter. It curves for
            // 0.25 seconds to the block's position converted into the UI camera.
            var leftMoveGO = CurrentLevelManager.CurrentLeftMovePool.GetPooledObject(null);
            var pos = CurrentLevelManager.CurrentCanvasManager.MovesGO.transform.position;
            pos.x -= 0.1f;
            pos.y += 1.2f;
            leftMoveGO.transform.position = pos;
            var leftMoveScript = leftMoveGO.GetComponent<LeftMoveUi>();
            leftMoveScript.EnableRenderers(true);
            leftMoveScript.MainParticleSystem.Play();
            var duration = 0.25f;
            var scaleDuration = 0.05f;
            CurrentLevelManager.CurrentAudioManager
                .PlayShortAudioEffect(ShortAudioEffectType.LevelRemainingMoveThrow);
            var target = CurrentLevelManager.CurrentOrientationManager
                        .PositionInUiCamera(blockUi.transform.position);
            CurrentLevelManager.StartCoroutine(Auto.CurveToGlobal(leftMoveGO.transform, Vector3.one, target, duration,
                EaseType.SineOut));
            yield return new WaitForSeconds(duration);
            CurrentLevelManager.CurrentAudioManager
                .PlayShortAudioEffect(ShortAudioEffectType.LevelRemainingMovePlace);
            leftMoveScript.MainParticleSystem.Stop();
            leftMoveScript.MainParticleSystem.GetComponent<Renderer>().enabled = false;
            // The particle UI is removed and recreated so the special item creation particles
            // start fresh.
            blockUi.RemoveParticleUi();
            blockUi.RemoveSpineUi();
            blockUi.CreateParticleUi();
            var speItemParticle = blockUi.CurrentParticleUi.InitSpecialItemParticles();
            speItemParticle.SpecialItemCreationExplode.Play();
            speItemParticle.SpecialItemCreationExplode2.startLifetime = .6f;
            speItemParticle.SpecialItemCreationExplode2.Play();
            blockUi.BlockSprite.sortingLayerName = "VeryFront";
            blockUi.SyncExtras();
            // The block shrinks to zero in 0.05 seconds, is repainted as blockType while hidden,
            // then grows back to full size in 0.05 seconds. The item yields 0.25 + 0.05 + 0.05 =
            // 0.35 seconds in all.
            CurrentLevelManager.StartCoroutine(Auto.ScaleTo(blockUi.BlockSprite.transform, new Vector3(0, 0, 0), scaleDuration,
                EaseType.BackIn));
            yield return new WaitForSeconds(scaleDuration);
            leftMoveScript.EnableRenderers(false);
            blockUi.WaitReturnToPool = true;    
            CurrentLevelManager.CurrentBoardUi.PaintBlocks(blockUi.gameObject, blockType, false, CharColor.defaultColor);
            CurrentLevelManager.StartCoroutine(Auto.ScaleTo(blockUi.BlockSprite.transform, new Vector3(1, 1, 1), scaleDuration,
                EaseType.BackOut));
            yield return new WaitForSeconds(scaleDuration);
            CurrentLevelManager.CurrentLevel.CurrentBoard.TriggerAddScore(500, new BlockSpacePoint(bs,
                CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid), true, true);
            blockUi.BlockSprite.sortingLayerName = "Blocks";
            blockUi.SyncExtras();

            // Stopping the particles runs as a separate coroutine on the level manager, so the
            // queue item ends without waiting for it.
            CurrentLevelManager.StartCoroutine(StopParticleRenders(blockUi, leftMoveScript));
        }

        private IEnumerator StopParticleRenders(BlockUi blockUi, LeftMoveUi leftMoveScript)
        {
            // The particles are stopped 1 second after the item has ended.
            yield return new WaitForSeconds(1.0f);

            blockUi.CreateParticleUi();
            blockUi.CurrentParticleUi.StopSpecialItemParticles();
        }
    }
}
