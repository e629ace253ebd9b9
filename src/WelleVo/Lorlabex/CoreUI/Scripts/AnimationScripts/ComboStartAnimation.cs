/*
 * Queues the board animations for a combo start. The target block is highlighted and, for rotor or
 * TNT types, shows an emoticon. Every other block in the list is taken off its slot and flown to
 * the target's position, and a trailing blocking wait follows. All steps go through the level
 * manager's animation queue, so they play in the order they are queued here. OnPlayEmoticon shares
 * the emoticon coroutines with the combo path and keeps a set of block UIs whose emoticon is still
 * playing.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    using System.Collections;
    using System.Collections.Generic;
    using AnimationQueue;
    using MatchEngine.Libs.AutoMotion.Scripts;
    using UnityEngine;
    using Core;
    using Core.SimpleTypes;
    using Helpers;

    public class ComboStartAnimation
    {
        public LevelManager CurrentLevelManager;

        public ComboStartAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        /// <summary>
        /// targetBs keeps its block, while each slot in currentBsList loses its block UI at once
        /// and only that UI is animated in flight. The flight of the first list entry also finishes
        /// the target block; with an empty list no flight is queued, and the target's glow stays
        /// on.
        /// </summary>
        public virtual void OnCreateComboStartEvents(BlockSpace targetBs, List<BlockSpace> currentBsList,
            bool playParticle = true, BlockType forceBlockType = BlockType.Empty)
        {
            var boardUi = CurrentLevelManager.CurrentBoardUi;
            var bsUi = boardUi.CurrentBlockSpaceUiGrid[targetBs.X, targetBs.Y];
            var currentBlockUi = bsUi.CurrentBlockUi;

            // The target is highlighted before anything is queued, so it is raised above the
            // blocks that fly onto it.
            HighlightBlockUi(currentBlockUi);

            // Only Rotor, RotorVertical and TntBlock queue an emoticon, held for 0.6888 seconds.
            // Any other forceBlockType, including the default Empty, goes straight to the flights.
            if (forceBlockType == BlockType.Rotor || forceBlockType == BlockType.RotorVertical)
            {
                var rotorAnimation = AnimationItemFactory.CreateStopBasedAnimationWithType(
                    currentBlockUi.gameObject.name + "combostart",
                    PlayRotorEmoticonEnumerator(currentBlockUi, 0.6888f),
                    AnimationItemType.SpecialItemCreation);
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(rotorAnimation);
            }
            else if (forceBlockType == BlockType.TntBlock)
            {
                var tntAnimation = AnimationItemFactory.CreateStopBasedAnimationWithType(
                    currentBlockUi.gameObject.name + "combostart", PlayTntEmoticonEnumerator(currentBlockUi, 0.6888f),
                    AnimationItemType.SpecialItemCreation);
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(tntAnimation);
            }

            // The target position is read once, so every moving block flies to the same world
            // point.
            var point = currentBlockUi.transform.position;
            for (var i = 0; i < currentBsList.Count; i++)
            {
                var bs = currentBsList[i];
                var blockSpaceUi = boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
                // The slot is emptied without its own animation, and the returned block UI is what
                // flies in a 0.25 second linear move.
                var currentMovingBlockUi = blockSpaceUi.DestroyCurrentWithoutAnimation();
                var curveAnimation =
                    AnimationItemFactory.CreateStopBasedAnimationWithType(currentMovingBlockUi.gameObject.name + "combostart",
                        Auto.MoveToGlobal(currentMovingBlockUi.transform, point, 0.25f, EaseType.Linear),
                        AnimationItemType.SpecialItemCreation);

                // Each moving block goes back to its pool as soon as its flight ends.
                curveAnimation.OnAnimationEnded +=
                    () =>
                    {
                        // Return to pool
                        currentMovingBlockUi.ReturnToPoolNow();
                    };

                // The finishing handler is attached to entries equal to the first list entry, so
                // it runs when that block lands.
                if (Equals(bs, currentBsList[0]))
                {
                    void AnimationOnAnimationEnded()
                    {
                        currentBlockUi.GlowBlockSprite.enabled = false;
                        currentBlockUi.EmoticonSprite.enabled = false;

                        // Bucket1 to Bucket6 map to puzzle box index 0 to 5, with the block sprite
                        // cleared first; any other type keeps its sprite.
                        switch (forceBlockType)
                        {
                            case BlockType.Bucket1:
                                currentBlockUi.BlockSprite.sprite = null;
                                currentBlockUi.PlayPuzzleBoxAnimation(0);
                                break;
                            case BlockType.Bucket2:
                                currentBlockUi.BlockSprite.sprite = null;
                                currentBlockUi.PlayPuzzleBoxAnimation(1);
                                break;
                            case BlockType.Bucket3:
                                currentBlockUi.BlockSprite.sprite = null;
                                currentBlockUi.PlayPuzzleBoxAnimation(2);
                                break;
                            case BlockType.Bucket4:
                                currentBlockUi.BlockSprite.sprite = null;
                                currentBlockUi.PlayPuzzleBoxAnimation(3);
                                break;
                            case BlockType.Bucket5:
                                currentBlockUi.BlockSprite.sprite = null;
                                currentBlockUi.PlayPuzzleBoxAnimation(4);
                                break;
                            case BlockType.Bucket6:
                                currentBlockUi.BlockSprite.sprite = null;
                                currentBlockUi.PlayPuzzleBoxAnimation(5);
                                break;
                            default:
                                break;
                        }

                        // With playParticle false, the glow is still cleared and the bucket
                        // animation still plays; only the particle and the merge sound are
                        // skipped.
                        if (playParticle) {
                            currentBlockUi.PlaySpecialItemCreationAnimation();
                            CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType
                                .SpecialItemMerged);
                        }
                    }

                    curveAnimation.OnAnimationEnded += AnimationOnAnimationEnded;
                }
                // A moving block is highlighted when its flight starts, not when it is queued.
                curveAnimation.OnAnimationStarted += () => HighlightBlockUi(currentMovingBlockUi);

                CurrentLevelManager.CurrentAnimationQueueManager.Queue(curveAnimation);
            }

            // The 0.75 second blocking item is queued after all flights, so later queue items wait
            // for it.
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(
                AnimationItemFactory.CreateBlockingAnimation(0.75f, AnimationItemType.SpecialItemCreation));
        }

        /// <summary>
        /// A tapped rotor or TNT shows its emoticon, as one a combo makes does, before it goes off.
        /// A piece tapped again while its emoticon plays goes off once.
        /// </summary>
        public void OnPlayEmoticon(BlockSpace blockSpace, BlockType type, System.Action onEnd)
        {
            var blockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y].CurrentBlockUi;
            // HashSet.Add returns false for a block already in the set, so a repeat request
            // returns without queueing and without calling onEnd; a null block UI returns the same
            // way.
            if (blockUi == null || !_emoticons.Add(blockUi))
            {
                return;
            }
            // Taps use a 0.3333 second hold, shorter than the combo's 0.6888. Any type other than
            // TntBlock gets the rotor emoticon.
            var emoticon = AnimationItemFactory.CreateStopBasedAnimation(blockUi.gameObject.name + "emoticon",
                type == BlockType.TntBlock ? PlayTntEmoticonEnumerator(blockUi, 0.3333f) : PlayRotorEmoticonEnumerator(blockUi, 0.3333f));
            emoticon.OnAnimationEnded += () =>
            {
                // The block leaves the set before onEnd runs, so onEnd may request the same block
                // again.
                _emoticons.Remove(blockUi);
                onEnd();
            };
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(emoticon);
        }

        /// <summary>
        /// Block UIs whose emoticon item is queued or playing.
        /// </summary>
        private readonly HashSet<BlockUi> _emoticons = new HashSet<BlockUi>();

        /// <summary>
        /// The rotor path swaps the sprite to the board's RotorEmoticon and draws it on the
        /// VeryFront layer. After the wait it clears the sprite and returns to the Blocks layer.
        /// </summary>
        private IEnumerator PlayRotorEmoticonEnumerator(BlockUi blockUi, float duration)
        {
            blockUi.BlockSprite.sprite = blockUi.CurrentBoardUi.RotorEmoticon;
            blockUi.BlockSprite.sortingLayerName = "VeryFront";
            blockUi.DestroyBlockAnimation();
            yield return new WaitForSeconds(duration);
            blockUi.BlockSprite.sprite = null;
            blockUi.BlockSprite.sortingLayerName = "Blocks";
        }

        /// <summary>
        /// Unlike the rotor path, TNT keeps its current sprite while in front, and it also ends
        /// with a null sprite.
        /// </summary>
        private IEnumerator PlayTntEmoticonEnumerator(BlockUi blockUi, float duration)
        {
            blockUi.BlockSprite.sortingLayerName = "VeryFront";
            blockUi.DestroyBlockAnimation();
            yield return new WaitForSeconds(duration);
            blockUi.BlockSprite.sprite = null;
            blockUi.BlockSprite.sortingLayerName = "Blocks";
        }

        /// <summary>
        /// Sorting orders are increased, not set, so highlighting the same block twice raises it
        /// twice. The glow copies the block's sprite at 200/255 alpha.
        /// </summary>
        private void HighlightBlockUi(BlockUi currentBlockUi)
        {
            currentBlockUi.CreateParticleUi();

            currentBlockUi.CurrentParticleUi.StopComboHint();

            currentBlockUi.BlockSprite.sortingOrder += 1000;
            currentBlockUi.SyncExtras();
            currentBlockUi.GlowBlockSprite.sprite = currentBlockUi.BlockSprite.sprite;
            currentBlockUi.GlowBlockSprite.sortingOrder += 800;
            var glowBlockSpriteColor = currentBlockUi.GlowBlockSprite.color;
            // Color alpha is a 0 to 1 value, so 200 of 255 is given as a fraction.
            glowBlockSpriteColor.a = 200f / 255f;
            currentBlockUi.GlowBlockSprite.color = glowBlockSpriteColor;
            currentBlockUi.GlowBlockSprite.enabled = true;
        }
    }
}
