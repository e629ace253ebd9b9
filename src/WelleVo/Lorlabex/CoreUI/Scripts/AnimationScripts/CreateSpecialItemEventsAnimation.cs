/*
 * Plays the board animations for special-item creation, bucket combos and ice spreading by queuing
 * animation items on the level's animation queue manager. Most work swaps the block view in a grid
 * cell and then queues coroutines and timed blocking items. Each flow relies on queue order: a
 * board item or a move-and-merge step comes first, then a wait, then the reveal. Both merge paths
 * destroy block views without animation and keep the old view on screen until a queued step
 * returns it to the pool. The new view's sprite stays disabled until it is ready to show.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    using WelleVo.Lorlabex.Core;
    using WelleVo.Lorlabex.Core.Helpers;
    using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
    using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
    using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using WelleVo.Util;

    /// <summary>
    /// Animations for special item, combo and ice creation.
    /// </summary>
    public class CreateSpecialItemEventsAnimation
    {
        /// <summary>
        /// current active levelManager
        /// </summary>
        public LevelManager CurrentLevelManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="levelManager"></param>
        public CreateSpecialItemEventsAnimation(LevelManager levelManager)
        {
            // Every later call reads the board UI, audio and queue through this reference, so it
            // must be set before any event method runs.
            this.CurrentLevelManager = levelManager;
        }

        #region Special Item Creation

        /// <summary>
        /// Animation to show the creation of special Item
        /// </summary>
        /// <param name="bs">Block Space in which special Item will be seated.</param>
        /// <param name="effectedBlockSpaces"> Block Spaces which were taken by special item emergence.</param>
        /// <param name="shouldAnimate">Whether the animation should be done.</param>
        /// <param name="shouldWait">Whether the animation should wait till the end of previous animation</param>
        public void OnCreateSpecialItemEvents(BlockSpace bs, List<BlockSpace> effectedBlockSpaces, bool shouldAnimate, bool shouldWait)
        {
            if (effectedBlockSpaces != null)
            {
                // This removes the target cell from the caller's list, so the list is changed for
                // the caller too. Without it, the loop below would destroy the view of the new
                // special item and move it onto its own position.
                effectedBlockSpaces.Remove(bs);
            }

            // The old view leaves the grid here but stays on screen, highlighted, to stand in for
            // the new item until the queued creation step or the no-animation branch returns it to
            // the pool.
            var oldBlockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].DestroyCurrentWithoutAnimation();

            this.HighlightBlockUi(oldBlockUi);

            // The new item keeps the colour of the block it replaces. Its sprites are hidden next
            // so that only the highlighted old view shows while the merge plays.
            var newBlockUi = CurrentLevelManager.CurrentBoardUi.CreateSpecialItem(bs, oldBlockUi.ScoreColor);

            newBlockUi.BlockSprite.enabled = false;
            newBlockUi.EmoticonSprite.enabled = false;
            newBlockUi.HintDecor.enabled = false;

            var objectivePosition = oldBlockUi.transform.position;

            // Each merged neighbour gets its own queued item. The item moves the neighbour's view
            // onto the target's position in 0.25 seconds with a BackIn ease. It highlights the
            // view when the item starts and pools it when the item ends. These items are queued
            // even when shouldAnimate is false.
            if (effectedBlockSpaces != null)
            {
				for (var i = 0; i < effectedBlockSpaces.Count; i++)
				{
					var effectedBlockSpace = effectedBlockSpaces[i];
					var element = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[effectedBlockSpace.X,effectedBlockSpace.Y];
                    var currentBlockUi      = element.DestroyCurrentWithoutAnimation();

                    AnimationItem handle = AnimationItemFactory.CreateStopBasedAnimationWithType(
					    currentBlockUi.gameObject.name, 
						Auto.MoveToGlobal(currentBlockUi.transform, objectivePosition, 0.25f, EaseType.BackIn), 
						AnimationItemType.SpecialItemCreation
					);
                    handle.OnAnimationEnded += () => currentBlockUi.ReturnToPoolNow();
                    handle.OnAnimationStarted += () => this.HighlightBlockUi(currentBlockUi);

                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(handle);
                }
            }

            if (shouldAnimate)
            {
                if (shouldWait)
                {
                    // The extra 0.25 seconds matches the length of the merge moves queued above.
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateBlockingAnimation(0.25f, AnimationItemType.SpecialItemCreation));
                }

                CurrentLevelManager.CurrentAnimationQueueManager.Queue(
                    AnimationItemFactory.CreateStopBasedAnimationWithType(
                        oldBlockUi.gameObject.name, 
                        this.SpecialItemCreation(bs, oldBlockUi, newBlockUi),
                        AnimationItemType.MoveDown));
                
                // Touch input is re-enabled through the queue, so it returns only after the
                // creation reveal has been reached.
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateTouchEnableAnimation(CurrentLevelManager));
            }
            else
            {
                // Without animation, the swap finishes at once. Only the block sprite is turned
                // back on; the emoticon and hint decor stay disabled.
                oldBlockUi.ReturnToPoolNow();

                newBlockUi.BlockSprite.enabled = true;

				Debug.Log("block sprite enable is true");
            }
        }

        public void OnCreatePrelevelBoosterEvents(BlockSpace bs)
        {
            // This is an instant swap with no queue use: the new special item gets the default
            // colour and the old view is pooled straight away.
            var oldBlockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].DestroyCurrentWithoutAnimation();
            CurrentLevelManager.CurrentBoardUi.CreateSpecialItem(bs, CharColor.defaultColor);
            oldBlockUi.ReturnToPoolNow();
        }

        /// <summary>
        /// highlight current block
        /// </summary>
        /// <param name="currentBlockUi">current block</param>
        private void HighlightBlockUi(BlockUi currentBlockUi)
        {
            // change highlight settings.
            var sprite = currentBlockUi.BlockSprite;
            // Each call adds 1000 to the current order and 800 to the glow order, so a view
            // highlighted twice is raised twice. Raising it lifts the view above its neighbours
            // while it moves.
            sprite.sortingOrder = sprite.sortingOrder + 1000;
            currentBlockUi.SyncExtras();

            // highlight glow block.
            currentBlockUi.GlowBlockSprite.sprite = currentBlockUi.BlockSprite.sprite;
            var glowingSprite = currentBlockUi.GlowBlockSprite;
            glowingSprite.sortingOrder = glowingSprite.sortingOrder + 800;
            var glowingSpriteColor = currentBlockUi.GlowBlockSprite.color;
            // Color alpha is a float in 0..1, so 200 of 255 is given as a fraction.
            glowingSpriteColor.a = 200f / 255f;
            currentBlockUi.GlowBlockSprite.color = glowingSpriteColor;
            currentBlockUi.GlowBlockSprite.enabled = true;
        }

        /// <summary>
        /// special Item creation
        /// </summary>
        /// <param name="bs">block space</param>
        /// <param name="oldBlockUi">old block</param>
        /// <param name="newBlockUi">new block</param>
        /// <returns>Ienumerator</returns>
        private IEnumerator SpecialItemCreation(BlockSpace bs, BlockUi oldBlockUi, BlockUi newBlockUi)
        {
            // This waits one frame before acting, so the swap takes place on the frame after the
            // queue starts this item.
            yield return null;

            // Opened and exposed gifts hand their reveal to GiftAnimation. On this path, this
            // method pools the old view but does not turn on the new block sprite itself.
            if (newBlockUi.BlockObject.BlockType == BlockType.GiftOpenedBlock || newBlockUi.BlockObject.BlockType == BlockType.GiftExposedBlock)
            {
                GiftAnimation.OnPlayGiftSpine(bs, newBlockUi, newBlockUi.BlockObject.BlockType, this.CurrentLevelManager);
                oldBlockUi.ReturnToPoolNow();
                yield break;
            }

            newBlockUi.PlaySpecialItemCreationAnimation(false);

            CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.SpecialItemCreated);

            oldBlockUi.ReturnToPoolNow();

			newBlockUi.BlockSprite.enabled = true;
        }

		public void OnCreateBucketComboEvents(BlockSpace sourceCoordinate, List<BlockSpace> bsList, BlockType type,List<BlockSpace> extraRays, Queue<AnimationItem> subQueue)
		{

			// Let previous animations finish.
			var animation = AnimationItemFactory.CreateStopBasedAnimation("WaitAllAnimation", null);
			// A WaitAll item holds the queue until the earlier animations have finished, so the
			// combo starts on a settled board.
			animation.Priority = AnimationItem.AnimationItemPriority.WaitAll;
			CurrentLevelManager.CurrentAnimationQueueManager.Queue(animation);

			// Now prepare the actual bucket animations.
			var grid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
			var sourceElement = grid[sourceCoordinate.X, sourceCoordinate.Y];
			var sourceBlockUi = sourceElement.CurrentBlockUi;
            sourceBlockUi.StopAllSpecialAnimation();

			// Red is used only when the type is none of Bucket1 to Bucket6. For example, Bucket3
			// plays puzzle box animation 2 and takes a random colour from group 2.
			CharColor charColor = CharColor.red;
			switch (type)
			{
			case BlockType.Bucket1:
                    sourceBlockUi.PlayPuzzleBoxAnimation(0, true);
				charColor = CurrentLevelManager.CurrentBoardUi.GetRandomCharColor(0);
				break;
			case BlockType.Bucket2:
                    sourceBlockUi.PlayPuzzleBoxAnimation(1, true);
				charColor = CurrentLevelManager.CurrentBoardUi.GetRandomCharColor(1);
				break;
			case BlockType.Bucket3:
                    sourceBlockUi.PlayPuzzleBoxAnimation(2, true);
				charColor = CurrentLevelManager.CurrentBoardUi.GetRandomCharColor(2);
				break;
			case BlockType.Bucket4:
                    sourceBlockUi.PlayPuzzleBoxAnimation(3, true);
				charColor = CurrentLevelManager.CurrentBoardUi.GetRandomCharColor(3);
				break;
			case BlockType.Bucket5:
                    sourceBlockUi.PlayPuzzleBoxAnimation(4, true);
				charColor = CurrentLevelManager.CurrentBoardUi.GetRandomCharColor(4);
				break;
			case BlockType.Bucket6:
                    sourceBlockUi.PlayPuzzleBoxAnimation(5, true);
				charColor = CurrentLevelManager.CurrentBoardUi.GetRandomCharColor(5);
                    // Only Bucket6 also clears the source block's sprite.
                    sourceBlockUi.BlockSprite.sprite = null;
				break;
			}

			var puzzleBox = sourceBlockUi.GetPuzzleBoxObject();
            var trail = puzzleBox.GetComponent<PuzzleCubeTrail>();

			// Get all blocks for the box.
			var blockUis = new List<BlockUi> {
				sourceBlockUi
			};

            // This shuffles the caller's list in place. The random order sets both the trail order
            // and the order of the staggered creations below.
            bsList.ShuffleList();

			// The trail targets start with the source view, followed by the views of the affected
			// cells. Cells with no view are skipped.
			for (int i = 0; i < bsList.Count; i++)
			{
				var bs = bsList[i];
				var blockUi = grid[bs.X, bs.Y].CurrentBlockUi;

				if (blockUi != null)
				{
					blockUis.Add(blockUi);
				}

			}


			// This stays null when no extra rays are given, and PlayTrails receives it as null.
			List<BlockUi> blockUiExtra = null;
			if (extraRays != null)
			{
				blockUiExtra = new List<BlockUi>();
				for (int i = 0; i < extraRays.Count; i++) 
				{
					var bs = extraRays[i];
					var blockUi = grid[bs.X, bs.Y].CurrentBlockUi;

					if (blockUi != null)
					{
						blockUiExtra.Add(blockUi);
					}

				}
			}
		
			// Now create the blocking animation... 
			var play = trail.PlayTrails(blockUis, CurrentLevelManager, false, charColor,blockUiExtra);

			var handle = AnimationItemFactory.CreateStopBasedAnimationWithType(sourceBlockUi.name, play, AnimationItemType.BucketCollect);
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(handle);

            if (subQueue != null)
            {
                // The sub-queue is handed to the queue manager only when the trail item ends, so
                // its items follow the trail.
                handle.OnAnimationEnded += () => CurrentLevelManager.CurrentAnimationQueueManager.StartConsumingNewQueue(subQueue);
            }

			// A 0.45-second pause after the trail comes before any cell starts its creation.
			var afterHandle = AnimationItemFactory.CreateBlockingAnimation(0.45f);
			afterHandle.AnimationItemType = AnimationItemType.PuzzleBoxRay;
			CurrentLevelManager.CurrentAnimationQueueManager.Queue(afterHandle);

			// Now iterate over each block space to create the new special item.
			for (var i = 0; i < bsList.Count; i++)
			{
				var blockSpace = bsList[i];
				var element = grid[blockSpace.X, blockSpace.Y];

				var blockUi = element.CurrentBlockUi;

				// If empty...
				if (blockUi == null)
				{
					CurrentLevelManager.CurrentBoardUi.CreateBlockUiInsideBlockSpaceUi(blockSpace, element, true, CharColor.defaultColor);
					blockUi = element.CurrentBlockUi;
                    BlockSpaceUi.ArrangeSortingOrders(blockSpace,blockUi);
				}
				else 
				{
					blockUi.RemoveParticleUi();
                    blockUi.RemoveSpineUi();
				}

				if (blockSpace.HasBlock())
				{
					blockUi.BlockObject = blockSpace.CurrentBlock;
				}


				// The explosion colour is set to None before the creation plays.
				blockUi.CubeExplosionColor = CubeExplodeColor.None;

				// Start the creation animation...
				var creationHandle = AnimationItemFactory.CreateStopBasedAnimation(blockUi.name, CreateSpecialItemAnimation(blockUi, blockSpace.CurrentBlock.BlockType));
				creationHandle.AnimationItemType = AnimationItemType.RotorExplode;
				// Since Rotor is itself not TntBlock, the start hook is attached for every type
				// except TntBlock.
				if (blockSpace.CurrentBlock.BlockType == BlockType.Rotor || blockSpace.CurrentBlock.BlockType != BlockType.TntBlock) 
				{
					creationHandle.OnAnimationStarted += () =>
					{
					    blockUi.PlaySpecialItemCreationAnimation(true);
					    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.SpecialItemCreated);
					};
				}
                

				CurrentLevelManager.CurrentAnimationQueueManager.Queue(creationHandle);

				// The 0.1-second blocking item after each cell staggers the creations. For
				// example, five cells spread their starts over about 0.5 seconds.
				CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateBlockingAnimationWithName("bucketcomboblocking", 0.1f));
			}

			// Wait all animations before going back to normal...

			var waitAnimation = AnimationItemFactory.CreateStopBasedAnimation("WaitAllAnimation", null);
			// A final WaitAll and a 0.5-second pause keep later queue items from running until the
			// combo has fully finished.
			waitAnimation.Priority = AnimationItem.AnimationItemPriority.WaitAll;
			CurrentLevelManager.CurrentAnimationQueueManager.Queue(waitAnimation);

			var waitHandle = AnimationItemFactory.CreateBlockingAnimation(0.5f);
			waitHandle.AnimationItemType = AnimationItemType.PuzzleBoxRay;
			CurrentLevelManager.CurrentAnimationQueueManager.Queue(waitHandle);
		}

        public void CancelIceAnim(BlockSpace blockSpace)
        {
            var toElement = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y];
            if (toElement != null)
            {
                var toBlockUi = toElement.CurrentBlockUi;
                if(toBlockUi != null)
                {
                    // This marks the target view inactive and strips its particle and spine
                    // effects. Cells with no space view or no block view are left as they are.
                    toBlockUi.IsActive = false;
                    toBlockUi.RemoveParticleUi();
                    toBlockUi.RemoveSpineUi();
                }
            }
        }

        /// <summary>
        /// Ice Creation Animation
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public virtual void OnCreateIceEvents(BlockSpace from, BlockSpace to)
        {
            // The item name includes the target's string form, so each target cell gets a distinct
            // name.
            AnimationItem iceAnimation = AnimationItemFactory.CreateStopBasedAnimation("iceExpand"+to, CreateIceAnimation(from, to));
            iceAnimation.AnimationItemType = AnimationItemType.IceExpand;
            // The spread sound plays only when the source is not an ice generator. Generator
            // spreads also get the 0.3-second delay in CreateIceAnimation.
            if (from.CurrentBlock.BlockType != BlockType.IceGenerator) 
            {
                iceAnimation.OnAnimationStarted += () => 
                {
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ItemIceSpreadClip);
                };
            }
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(iceAnimation);
        }
        #endregion

        #region Normal Animation

        private IEnumerator CreateSpecialItemAnimation(BlockUi blockUi, BlockType blockType)
        {
			// The existing effects are cleared before a new particle UI is made, so the creation
			// burst does not stack on an old effect.
			blockUi.RemoveParticleUi();
            blockUi.RemoveSpineUi();
            blockUi.CreateParticleUi(true);

            var specialItemParticle = blockUi.CurrentParticleUi.InitSpecialItemParticles();
            specialItemParticle.SpecialItemCreationExplode.Play();
            // Only the second explosion has its start lifetime set here, to 0.6 seconds, before it
            // plays.
            specialItemParticle.SpecialItemCreationExplode2.startLifetime = 0.6f;
            specialItemParticle.SpecialItemCreationExplode2.Play();

			var softExplode = blockUi.CurrentParticleUi.InitSoftExplode();
			softExplode.SoftExplode.Play();
			softExplode.StarExplosion.Play();

            // The view is flagged to wait before returning to the pool. It is then repainted as
            // the given block type with the default colour.
            blockUi.WaitReturnToPool = true;

            CurrentLevelManager.CurrentBoardUi.PaintBlocks(blockUi.gameObject, blockType, false, CharColor.defaultColor);

            // There is no wait in this coroutine, so all of its work happens the first time it is
            // advanced.
            yield break;
        }

        private IEnumerator CreateIceAnimation(BlockSpace @from, BlockSpace to)
        {
            if ((@from.CurrentBlock.AsBlockType()) == BlockType.IceGenerator)
            {
                yield return new WaitForSeconds(0.3f);
            }

            // Nothing happens unless the target cell holds an Ice block when this coroutine runs
            // after any delay.
            if (to.CurrentBlock != null)
            {
                var type = to.CurrentBlock.AsBlockType();
                if (type == BlockType.Ice)
                {
                    var blockSpaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[to.X, to.Y];
                    var blockUi = blockSpaceUi.CurrentBlockUi;
					//if there is no block
                    if (blockUi == null)
                    {
                        CurrentLevelManager.CurrentBoardUi.CreateBlockUiInsideBlockSpaceUi(to, blockSpaceUi, true, CharColor.defaultColor);
                        blockUi = blockSpaceUi.CurrentBlockUi;
                        // A view created for ice starts hidden, with its sprite and emoticon off.
                        // The freeze end callback shows it.
                        blockUi.BlockSprite.enabled = false;
                        blockUi.EmoticonSprite.enabled = false;
                        BlockSpaceUi.ArrangeSortingOrders(to, blockUi);
                    }
                    else
                    {
                        blockUi.StopPuzzleBoxAnimation();
                    }

					if (to.HasBlock())
					{
						blockUi.BlockObject = to.CurrentBlock;
					}
					blockUi.CubeExplosionColor = CubeExplodeColor.None;
					blockUi.CreateParticleUi(true);

					var softExplode = blockUi.CurrentParticleUi.InitSoftExplode();
					softExplode.SoftExplode.Play();
					softExplode.StarExplosion.Play();

					var freezer = blockUi.CurrentParticleUi.InitIceExtendParticles();
                    // The ice cube renderer uses the block sprite's sorting layer, one order above
                    // the sprite, so it draws just on top of the block.
                    freezer.iceCube.GetComponent<Renderer>().sortingLayerID = blockUi.BlockSprite.sortingLayerID;
                    freezer.iceCube.GetComponent<Renderer>().sortingOrder = blockUi.BlockSprite.sortingOrder + 1;

                    // The direction comes from the source minus the target. dx of 1 gives 3 and dx
                    // of -1 gives 2. Otherwise dy of 1 gives 1 and dy of -1 gives 0, and any other
                    // offset leaves 0. For example, from (4,2) to (3,2) gives dx = 1, so the
                    // direction is 3.
                    int dx = @from.X - to.X;
                    int dy = @from.Y - to.Y;

                    int direction = 0;
                    switch (dx)
                    {
                        case 1:
                            direction = 3;
                            break;
                        case -1:
                            direction = 2;
                            break;
                        case 0:
                        default:
                            switch (dy)
                            {
                                case 1:
                                    direction = 1;
                                    break;
                                case -1:
                                    direction = 0;
                                    break;
                            }
                            break;
                    }

					System.Action onFreezeEnd = () => 
					{
						// When the freeze ends, the view is checked again. If it is gone or no
						// longer holds Ice, for example because the cell changed during the
						// freeze, it is left untouched.
						if (blockUi == null || blockUi.BlockObject == null || blockUi.BlockObject.AsBlockType () != BlockType.Ice) 
						{
							return;
						}
						blockUi.RemoveParticleUi ();
						blockUi.RemoveSpineUi ();
						// The view is repainted as Ice and its sprite is shown only once the
						// freeze effect has finished.
						blockUi.WaitReturnToPool = true;
                        
						CurrentLevelManager.CurrentBoardUi.PaintBlocks (blockUi.gameObject, BlockType.Ice, false, CharColor.defaultColor);

						blockUi.BlockSprite.enabled = true;
					};

					freezer.startFreezeAnimation (direction, onFreezeEnd,blockUi);
                }
            }
        }
        #endregion
    }
}
