/*
 * Turns bucket collections on a match board into timed animation items and feeds them to the
 * level's animation queue manager, either directly or through a nested queue that a starter item
 * hands to the manager when it is reached. The normal path builds a cube-trail animation into the
 * bucket, destroy animations (one per space, or ring by ring around the bucket), a score rise and
 * a final touch-enable item. The booster path spawns a large bucket sprite below the camera,
 * slides it up, flies every collected block into it along a curve, then shrinks it away and
 * restores input, screen orientation and the score. User interaction is switched off at the start
 * of both paths and back on only by the last step of each. All board, UI, audio and queue access
 * goes through the single LevelManager reference, which must be set before any method is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.MatchEngine.Libs.Tasks;
using UnityEngine;

using Random = UnityEngine.Random;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    /// <summary>
    /// Holds no state but the level manager, so one instance can serve many collections in a row;
    /// each public method reads the current board UI at call time.
    /// </summary>
    public class BucketCollectCubesAnimation
    {
        /// <summary>
        /// Flight-time range for every booster cube except the last one, which always takes exactly
        /// 1 second so that it lands no earlier than any other cube.
        /// </summary>
        private const float CubeToBucketDurationMin = 0.6f;
        private const float CubeToBucketDurationMax = 1f;
        /// <summary>
        /// Seconds the booster bucket takes to shrink to zero scale after the last cube lands.
        /// </summary>
        private const float BucketGoingDuration = 0.25f;
        /// <summary>
        /// Height above the raised landing point where each cube's curve begins; the two random
        /// offsets below are added to it.
        /// </summary>
        private const float AboveBucketYPosition = 4f;
        private const float YAxisRandomizaiton = 1f;
        /// <summary>
        /// Horizontal jitter for cubes left of the bucket. With NextFloat giving 0.5, a left cube
        /// gets -0.1 + 0.5 * -0.1 = -0.15 and a right cube 0.1 + 0.5 * 0.1 = 0.15, so cubes start
        /// on their own side of the bucket.
        /// </summary>
        private const float XAxisRandominization = 0.1f;
        private const float MinXAxisDistance = 0.1f;
        /// <summary>
        /// Length of the booster's blocking wait when more than one block is collected; a single
        /// block waits only 0.125 seconds.
        /// </summary>
        private const float TotalDuration = 1.125f;
        /// <summary>
        /// Depth given to the booster bucket and to each cube as it flies, so they share one z
        /// plane.
        /// </summary>
        private const float ZIndexOfBucket = -8;
        public LevelManager CurrentLevelManager;
        /// <summary>
        /// Scale forced onto the spawned booster bucket after it is placed.
        /// </summary>
        private static readonly Vector3 bucketImageScale = new Vector3(2f, 2f, 2f);

        public BucketCollectCubesAnimation(LevelManager currentLevelManager)
        {
            CurrentLevelManager = currentLevelManager;
        }

        /// <summary>
        /// Swaps the block sprite at once and ends; written as a coroutine so it can be wrapped in
        /// an animation item.
        /// </summary>
        private IEnumerator PaintBlockToRainbowBucket(BlockUi blockUi)
        {
            blockUi.BlockSprite.sprite = CurrentLevelManager.CurrentBoardUi.RainbowBucketImage;
            yield break;
        }

        /// <summary>
        /// Returns quietly when the space has no block UI or that block has no puzzle box object.
        /// The coroutine is created here but only runs once the queue manager reaches the queued
        /// item.
        /// </summary>
        public void OnStartPuzzleRotateAnimation(BlockSpace bs)
        {
            BlockSpaceUi blockSpaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
            if (blockSpaceUi.CurrentBlockUi == null || blockSpaceUi.CurrentBlockUi.GetPuzzleBoxObject() == null) return;
            GameObject bucket = blockSpaceUi.CurrentBlockUi.GetPuzzleBoxObject();
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(
                new AnimationItem { DelayedCoroutine = StartRotatePuzzle(bucket) });
        }

        /// <summary>
        /// Runs in a single step; the object must carry a PuzzleCubeTrail component or GetComponent
        /// yields null and the call throws.
        /// </summary>
        private IEnumerator StartRotatePuzzle(GameObject puzzleBox)
        {
            puzzleBox.GetComponent<PuzzleCubeTrail>().CurrentRandomStateAnimator.ForceAnimation(10);
            yield break;
        }

        /// <summary>
        /// Expects collectedBlockSpaces to be non-empty with the bucket's own space first, because
        /// its block UI, puzzle box and score color drive everything; cagesAndTies must be non-null
        /// on this path. currentQueue and newQueue pick where items go, bucketBucket picks
        /// ring-by-ring explosions, and bucketCollectAnimations maps spaces to nested queues of
        /// their own.
        /// </summary>
        public void OnCollectByBucket(List<BlockSpace> collectedBlockSpaces, bool isBooster, int increaseScore,
            List<BlockSpace> cagesAndTies, bool rainbow = false, Queue<AnimationItem> currentQueue = null,
            Queue<AnimationItem> newQueue = null, bool bucketBucket = false, Dictionary<BlockSpace, Queue<AnimationItem>> bucketCollectAnimations = null)
        {
            // The booster path ignores cagesAndTies, bucketBucket and bucketCollectAnimations.
            if (isBooster)
            {
                OnCollectByBucketBooster(collectedBlockSpaces, increaseScore, rainbow, currentQueue, newQueue);
                return;
            }

            // Input stays off until the touch-enable item queued at the very end is consumed.
            CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = false;
            BoardUi boardUi = CurrentLevelManager.CurrentBoardUi;
            BlockSpace firstBlockSpace = collectedBlockSpaces[0];
            BlockSpaceUi firstBlockSpaceUi = boardUi.CurrentBlockSpaceUiGrid[firstBlockSpace.X, firstBlockSpace.Y];
            BlockUi firstBlockUi = firstBlockSpaceUi.CurrentBlockUi;
            GameObject bucketObject = firstBlockUi.GetPuzzleBoxObject();
            CharColor scoreColor = firstBlockUi.ScoreColor;

            if (bucketObject == null)
            {
                firstBlockUi.PlayPuzzleBoxAnimation(1);
                bucketObject = firstBlockUi.GetPuzzleBoxObject();
            }

            // Built now but enqueued after every destroy item, so the score rises only after the
            // explosions.
            AnimationItem scoreAnim = AnimationItemFactory.CreateStopBasedAnimationWithType(
                $"ilScore", CurrentLevelManager.CurrentCanvasManager.RaiseScoreEnumerator(increaseScore, firstBlockSpaceUi, scoreColor), AnimationItemType.Score);

            PuzzleCubeTrail puzzleCubeTrail = bucketObject.GetComponent<PuzzleCubeTrail>();
            List<BlockUi> collectedBlockUis = new List<BlockUi>(collectedBlockSpaces.Count);
            // Spaces whose block UI is already gone are skipped, so the list can be shorter than
            // the input.
            for (int i = 0; i < collectedBlockSpaces.Count; i++)
            {
                BlockSpace bs = collectedBlockSpaces[i];
                if (boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].CurrentBlockUi != null)
                {
                    collectedBlockUis.Add(boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].CurrentBlockUi);
                }
            }
            
            List<BlockUi> collectedCagesAndTiesHolders = new List<BlockUi>(cagesAndTies.Count);
            for (int i = 0; i < cagesAndTies.Count; i++)
            {
                BlockSpace bs = cagesAndTies[i];
                if (boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].CurrentBlockUi != null)
                {
                    collectedCagesAndTiesHolders.Add(boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].CurrentBlockUi);
                }
            }
            
            // Counts only the UIs actually found. One bucket UI and no cages gives 1, so no
            // WaitAll items are added; two or more UIs give WaitAll items here and again near the
            // end.
            bool waitAllAnimation = collectedBlockUis.Count + collectedCagesAndTiesHolders.Count > 1;
            // The trail coroutine receives the found block UIs plus the cage and tie holders and
            // runs only when its item is consumed.
            AnimationItem collectAnim = AnimationItemFactory.CreateStopBasedAnimationWithType(firstBlockUi.name, puzzleCubeTrail.PlayTrails(collectedBlockUis, CurrentLevelManager, bucketBucket, scoreColor, collectedCagesAndTiesHolders), AnimationItemType.BucketCollect);

            List<AnimationItem> animationItems;
            // Bucket-on-bucket: explosions spread outward from the bucket in rings, and other
            // buckets' nested queues are started as their ring is reached.
            if (bucketBucket)
            {
                animationItems = new List<AnimationItem>();

                // The union holds the collected spaces plus every space that owns a nested queue;
                // the bucket itself is removed because it is destroyed first on its own.
                HashSet<BlockSpace> blocksInsideBucketRadius = new HashSet<BlockSpace>(collectedBlockSpaces);
                
                if (bucketCollectAnimations != null)
                    blocksInsideBucketRadius.UnionWith(bucketCollectAnimations.Keys);
               
                blocksInsideBucketRadius.Remove(firstBlockSpace);
                Dictionary<int, HashSet<BlockSpace>> positionsGroupedByDistances =
                    CircleExplosionHelper.Calculate(blocksInsideBucketRadius, firstBlockSpace);

                // The bucket's own block is destroyed first and followed by a 0.07-second wait
                // before ring 0 starts.
                var destroyBlockAnim =
                    boardUi.CurrentBlockSpaceUiGrid[firstBlockSpace.X, firstBlockSpace.Y]
                        .DestroyCurrentBlockUi(false);

                destroyBlockAnim.AnimationItemType = AnimationItemType.Explode;

                animationItems.Add(destroyBlockAnim);

                var delayBetweenExplosions = AnimationItemFactory.CreateBlockingAnimation(0.07f);
                delayBetweenExplosions.AnimationItemType = AnimationItemType.ExplodeWait;

                animationItems.Add(delayBetweenExplosions);

                // Spaces in this set get a destroy item; any other grouped space only has its
                // nested queue started.
                var visitedPositions = new HashSet<BlockSpace>(collectedBlockSpaces);

                // Only distance keys 0 to 9 are visited, so a group stored under 10 or more is not
                // played here.
                for (int radius = 0; radius < 10; radius++)
                {
                    if (positionsGroupedByDistances.ContainsKey(radius))
                    {
                        var blocksAtRadius = positionsGroupedByDistances[radius];

                        // At radius 0 the bucket's own nested queue, if one exists, is started by
                        // an item placed ahead of the ring-0 destroys.
                        if (radius == 0 && bucketCollectAnimations != null && bucketCollectAnimations.Keys.Contains(firstBlockSpace))
                        {
                            Queue<AnimationItem> animQueue = null;

                            bucketCollectAnimations.TryGetValue(firstBlockSpace, out animQueue);

                            if (animQueue != null)
                            {
                                animationItems.Add(AnimationItemFactory.CreateStopBasedAnimationWithType(null, QueueStarter(animQueue), AnimationItemType.Explode));
                            }
                        }

                        if (blocksAtRadius != null)
                        {
                            foreach (var pos in blocksAtRadius)
                            {
                                // Tying the queue start to OnAnimationStarted makes the nested
                                // queue begin on the same frame as this block's destroy, instead
                                // of waiting in line behind it.
                                if (visitedPositions.Contains(pos))
                                {
                                    var remainingBlock = boardUi.CurrentBlockSpaceUiGrid[pos.X, pos.Y].DestroyCurrentBlockUi(false);
                                    remainingBlock.AnimationItemType = AnimationItemType.Explode;
                                    animationItems.Add(remainingBlock);

                                    if (bucketCollectAnimations != null)
                                    {
                                        Queue<AnimationItem> animQueue = null;
                                        
                                        bucketCollectAnimations.TryGetValue(pos, out animQueue);


                                        if(animQueue!=null)
                                        {
                                            remainingBlock.OnAnimationStarted += () => CurrentLevelManager.CurrentAnimationQueueManager.StartConsumingNewQueue(animQueue);
                                        }
                                    }
                                }
                                else
                                {
                                    // Spaces outside the collected list get no destroy item here;
                                    // their own queue is started instead.
                                    Queue<AnimationItem> animQueue = null;

                                    bucketCollectAnimations.TryGetValue(pos, out animQueue);

                                    if (animQueue != null)
                                    {
                                        animationItems.Add(AnimationItemFactory.CreateStopBasedAnimationWithType(null, QueueStarter(animQueue), AnimationItemType.Explode));
                                    }
                                }
                            }
                        }
                    }

                    // Added after every radius, empty or not. Rings at 0, 1 and 2 still give
                    // eleven 0.07-second waits in all: one after the bucket and one per radius 0
                    // to 9.
                    var delayToBlockExplosions = AnimationItemFactory.CreateBlockingAnimation(0.07f);

                    delayToBlockExplosions.AnimationItemType = AnimationItemType.ExplodeWait;

                    animationItems.Add(delayToBlockExplosions);
                }
            }
            else
            {
                // One destroy item per collected space, in input order, with no waits between
                // them.
                animationItems = new List<AnimationItem>();
                for (int i = 0; i < collectedBlockSpaces.Count; i++)
                {
                    BlockSpace bs = collectedBlockSpaces[i];
                    var destroyAnim = boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].DestroyCurrentBlockUi(false);
                    destroyAnim.AnimationItemType = AnimationItemType.Explode;
                    animationItems.Add(destroyAnim);
                }
            }

            // Nested path: the items fill newQueue in the order trail, optional WaitAll, destroys,
            // score, and one starter item in the outer queue hands newQueue to the manager when
            // reached.
            if (newQueue != null)
            {
                if (collectAnim != null)
                {
                    newQueue.Enqueue(collectAnim);

                    if (waitAllAnimation)
                    {
                        AnimationItem waitAnim = AnimationItemFactory.CreateStopBasedAnimation("WaitAllAnimation", null);
                        waitAnim.Priority = AnimationItem.AnimationItemPriority.WaitAll;
                        newQueue.Enqueue(waitAnim);
                    }
                }

                for (int i = 0; i < animationItems.Count; i++)
                {
                    newQueue.Enqueue(animationItems[i]);
                }

                newQueue.Enqueue(scoreAnim);

                AnimationItem queueStarter = AnimationItemFactory.CreateStopBasedAnimation(null, QueueStarter(newQueue));

                // Without an outer queue the starter goes straight onto the manager's main queue.
                if (currentQueue == null)
                {
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(queueStarter);
                }
                else
                {
                    currentQueue.Enqueue(queueStarter);
                }

                // This blocking item goes onto the main queue, not into newQueue.
                if (waitAllAnimation)
                {
                    var dynamicBlocker =  AnimationItemFactory.CreateDynamicBlockingAnimation("waitSubQueue");
                    dynamicBlocker.AnimationItemType = AnimationItemType.DynamicBlocking;
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(dynamicBlocker);
                }
            }
            else
            {
                // Direct path: same order as the nested path, but every item goes onto the main
                // queue.
                if (collectAnim != null)
                {
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(collectAnim);

                    if (waitAllAnimation)
                    {
                        AnimationItem waitAnim = AnimationItemFactory.CreateStopBasedAnimation("WaitAllAnimation", null);
                        waitAnim.Priority = AnimationItem.AnimationItemPriority.WaitAll;
                        CurrentLevelManager.CurrentAnimationQueueManager.Queue(waitAnim);
                    }
                }

                for (int i = 0; i < animationItems.Count; i++)
                {
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItems[i]);
                }

                CurrentLevelManager.CurrentAnimationQueueManager.Queue(scoreAnim);
                
            }

            // A second WaitAll after either path keeps the touch-enable item from running while
            // earlier items are still playing.
            if (waitAllAnimation)
            {
                AnimationItem waitAnim = AnimationItemFactory.CreateStopBasedAnimation("WaitAllAnimation", null);
                waitAnim.Priority = AnimationItem.AnimationItemPriority.WaitAll;
                CurrentLevelManager.CurrentAnimationQueueManager.Queue(waitAnim);
            }

            CurrentLevelManager.CurrentAnimationQueueManager.Queue(
                AnimationItemFactory.CreateTouchEnableAnimation(CurrentLevelManager)
            );
        }

        /// <summary>
        /// Removes all collected block UIs from the grid at call time, while the bucket flight and
        /// cube motion run later from queue callbacks; input, orientation and the bottom panel are
        /// restored by those callbacks.
        /// </summary>
        public void OnCollectByBucketBooster(List<BlockSpace> collectedBlockSpaces, int increaseScore,
            bool rainbow = false, Queue<AnimationItem> currentQueue = null, Queue<AnimationItem> newQueue = null)
        {
            CurrentLevelManager.CurrentCanvasManager.HideBottomPanel(false, false, false);

            BoardUi boardUi = CurrentLevelManager.CurrentBoardUi;
            CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = false;
            BlockSpace firstBlockSpace = collectedBlockSpaces[0];
            BlockSpaceUi blockSpaceUi = boardUi.CurrentBlockSpaceUiGrid[firstBlockSpace.X, firstBlockSpace.Y];
            BlockUi firstBlockUi = blockSpaceUi.CurrentBlockUi;
            // For a first space at (3, 5) the bucket rests at (3, 3, -8) and starts two units
            // below the camera's bottom edge.
            Vector3 primaryTarget = new Vector3(firstBlockSpace.X, firstBlockSpace.Y - 2, ZIndexOfBucket);
            Vector3 secondaryTarget =
                new Vector3(firstBlockSpace.X,
                    CurrentLevelManager.CurrentOrientationManager.MainCamera.CurrentBottomY() - 2f,
                    ZIndexOfBucket);
            // SwitchImages sets the sprites before the bucket is first shown; position and scale
            // are then set again explicitly.
            GameObject bucketImage = Object.Instantiate(boardUi.BucketPrefab, secondaryTarget, Quaternion.identity) as GameObject;
            SwitchImages(firstBlockUi, bucketImage, rainbow);
            bucketImage.transform.position = secondaryTarget;
            bucketImage.transform.localScale = bucketImageScale;

            // A 0.5-second CubeOut slide from below the screen to the resting point, created now
            // and run when consumed.
            AnimationItem moveToPosition =
                AnimationItemFactory.CreateStopBasedAnimationWithType($"{firstBlockUi.name}",
                    bucketImage.transform.MoveTo(primaryTarget, 0.5f, EaseType.CubeOut), AnimationItemType.BucketCollect);
            // Orientation changes stay off until the bucket's shrink task finishes.
            if (CurrentLevelManager.CurrentOrientationManager.MainCamera != null)
            {
                OrientationManager.DisableOrientationChange(CurrentLevelManager.CurrentOrientationManager
                    .MainCamera);
            }

            moveToPosition.Priority = AnimationItem.AnimationItemPriority.Wait;
            moveToPosition.AnimationItemType = AnimationItemType.BucketCollect;
            // The bucket object is activated and the booster sound played only when the slide
            // starts, not when it is queued.
            moveToPosition.OnAnimationStarted += () =>
            {
                {
                    bucketImage.SetActive(true);
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType
                        .BucketBoosterClip);
                }
            };

            // Block UIs are taken out of the grid right away, before any animation plays; the list
            // keeps them so the end handler can fly them into the bucket.
            List<BlockUi> blockUisInRow =
                collectedBlockSpaces.Select(bs => boardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].DestroyCurrentWithoutAnimation()).ToList();

            // Each cube is drawn one sorting order behind this back sprite, so it appears to drop
            // inside the bucket.
            SpriteRenderer bucketRenderer = bucketImage.GetComponent<BucketImageHolderScript>().BackGo.GetComponent<SpriteRenderer>();

            moveToPosition.OnAnimationEnded += () =>
            {
                BlockUi lastBlock = blockUisInRow.Last();
                // The lambda captures primaryTarget, so this raises the shared landing point once,
                // e.g. from (3, 3, -8) to (3, 4, -8), for every cube below.
                primaryTarget.y += 1;
                for (int i = 0; i < blockUisInRow.Count; i++)
                {
                    BlockUi blockUi = blockUisInRow[i];
                    GameObject blockObject = blockUi.gameObject;
                    blockObject.GetComponent<BlockUi>().BlockSprite.GetComponent<Renderer>().sortingLayerID =
                        bucketRenderer.GetComponent<Renderer>().sortingLayerID;
                    blockObject.GetComponent<BlockUi>().BlockSprite.GetComponent<Renderer>().sortingOrder =
                        bucketRenderer.GetComponent<Renderer>().sortingOrder - 1;
                    blockUi.SyncExtras();
                    // Only z changes here; the cube keeps its board x and y until MoveToBucket
                    // takes over.
                    Vector3 tPos = blockObject.transform.position;
                    tPos.z = primaryTarget.z;
                    blockObject.transform.position = tPos;
                    Vector3 sPos = primaryTarget;
                    sPos.y += AboveBucketYPosition +
                              Statistics.NextFloat() * YAxisRandomizaiton;
                    sPos.x +=
                        (blockUi.transform.position.x < primaryTarget.x
                                ? -XAxisRandominization + Statistics.NextFloat() * -XAxisRandominization
                                : MinXAxisDistance + Statistics.NextFloat() * MinXAxisDistance)
                        ;
                    // Built per cube but run only for the last one: it shrinks the bucket, then
                    // re-enables input and orientation, hides the bucket, destroys it after 2
                    // seconds and starts the score rise on the first space with the default color.
                    System.Action destroyAction = () =>
                    {
                        Task scaleTask = new Task(bucketImage.transform.ScaleTo(Vector3.zero, BucketGoingDuration,
                            EaseType.SineOut), false);
                        scaleTask.Finished += (a, b) =>
                        {
                            CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
                            bucketImage.SetActive(false);
                            Object.Destroy(bucketImage, 2f);
                            OrientationManager.EnableOrientationChange();
                            CurrentLevelManager.CurrentCanvasManager.StartCoroutine(
                                CurrentLevelManager.CurrentCanvasManager.RaiseScoreEnumerator(increaseScore,
                                    blockSpaceUi, CharColor.defaultColor));
                        };
                        scaleTask.Start();
                    };
                    if (blockUisInRow.Count != 0)
                    {

                        // Non-last cubes take 0.6 to 1 second; the last takes exactly 1, and since
                        // all start in the same loop, its finish comes no earlier than any other
                        // cube's.
                        Task moveToTask = new Task(
                            MoveToBucket(sPos, primaryTarget, blockObject,
                            lastBlock != blockUi ? UnityEngine.Random.Range(CubeToBucketDurationMin, CubeToBucketDurationMax) : 1) ,false);

                        if (lastBlock == blockUi)
                        {
                            moveToTask.Finished +=
                                (a, b) => destroyAction();
                        }
                        // Each cube goes back to the pool and is deactivated when its flight ends.
                        moveToTask.Finished += (a, b) => blockObject.GetComponent<BlockUi>().ReturnToPool(5);
                        moveToTask.Finished += (a, b) => blockObject.SetActive(false);
                        moveToTask.Start();
                    }
                    else
                    {
                        destroyAction();
                    }
                }
            };

            // Keeps the queue blocked while the cubes fly. TotalDuration is 1.125 seconds, just
            // over the longest 1-second flight; on end it restores the booster canvas and the
            // bottom panel.
            AnimationItem waitAnim =
                AnimationItemFactory.CreateBlockingAnimation(blockUisInRow.Count > 1 ? TotalDuration : 0.125f);
            waitAnim.AnimationItemType = AnimationItemType.BucketCollect;
            waitAnim.OnAnimationEnded += () =>
            {
                CurrentLevelManager.CurrentBoosterManagerUi.SetBoostCanvas(true);
                CurrentLevelManager.CurrentCanvasManager.ShowBottomPanel(false);
            };
            // Nested path: slide, wait, then a MoveDown-typed placeholder with no coroutine, all
            // in newQueue, with a QueueStarter-typed item in the outer queue or the main queue.
            if (newQueue != null)
            {
                newQueue.Enqueue(moveToPosition);
                newQueue.Enqueue(waitAnim);
                newQueue.Enqueue(AnimationItemFactory.CreateStopBasedAnimationWithType("FallBlocker", null, AnimationItemType.MoveDown));
                AnimationItem queueStarter = AnimationItemFactory.CreateStopBasedAnimation(null, QueueStarter(newQueue));
                queueStarter.AnimationItemType = AnimationItemType.QueueStarter;
                if (currentQueue != null)
                {
                    currentQueue.Enqueue(queueStarter);
                }
                else {
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(queueStarter);
                }
                return;
            }
            // Direct path queues only the slide and the wait; no MoveDown placeholder is added
            // here.
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(moveToPosition);
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(waitAnim);
        }

        /// <summary>
        /// Hands the queue to the manager and finishes in the same step; it does not wait for that
        /// queue to drain.
        /// </summary>
        private IEnumerator QueueStarter(Queue<AnimationItem> queue)
        {
            CurrentLevelManager.CurrentAnimationQueueManager.StartConsumingNewQueue(queue);
            yield break;
        }

        /// <summary>
        /// Wraps CurveTo from the first point (the caller's sPos) to the landing point and passes
        /// each of its yielded values through, adding spin and a shrink near the end.
        /// </summary>
        private IEnumerator MoveToBucket(Vector3 primaryTarget, Vector3 secondaryTarget,
            GameObject blockObject, float duration)
        {
            IEnumerator enumerator =
                blockObject.transform.CurveTo(primaryTarget, secondaryTarget, duration,
                    EaseType.BackIn);
            // Random.Range with ints excludes the upper bound, so this picks 1 or 2 and spins
            // clockwise or counter-clockwise with equal chance.
            bool direction = Random.Range(1, 3) == 1;
            while (enumerator != null && enumerator.MoveNext())
            {
                Vector3 rotation = blockObject.transform.eulerAngles;
                // Spins at 100 degrees per second whatever the frame rate.
                rotation.z = rotation.z + 100 * Time.deltaTime * (direction ? 1 : -1);
                blockObject.transform.eulerAngles = rotation;

                float distanceFromBottom = Vector3.Distance(blockObject.transform.position, secondaryTarget);
                // Within 1 unit of the landing point the cube shrinks by 1 per second on each axis
                // while x is at least 0.8; at 60 fps each frame removes about 0.0167, so it
                // settles just under 0.8.
                if (distanceFromBottom < 1)
                {
                    Vector3 scale = blockObject.transform.localScale;
                    if (scale.x >= 0.8)
                    {
                        scale.x -= 1 * Time.deltaTime;
                        scale.y -= 1 * Time.deltaTime;
                        scale.z -= 1 * Time.deltaTime;
                    }

                    blockObject.transform.localScale = scale;
                }

                yield return enumerator.Current;
            }
        }

        /// <summary>
        /// Picks back and front sprites for the booster bucket. Rainbow overrides color;
        /// SolidColor1 to SolidColor5 map to indices 0 to 4 and any other solid-color result to
        /// index 5, so both sprite arrays need at least six entries.
        /// </summary>
        private void SwitchImages(BlockUi block, GameObject bucketImage, bool rainbow = false)
        {
            BoardUi boardUi = CurrentLevelManager.CurrentBoardUi;
            SpriteRenderer frontRenderer =
                bucketImage.GetComponent<BucketImageHolderScript>().FrontGo.GetComponent<SpriteRenderer>();
            SpriteRenderer backRenderer =
                bucketImage.GetComponent<BucketImageHolderScript>().BackGo.GetComponent<SpriteRenderer>();
            BlockType blockType = block.BlockObject.BlockType.AsSolidColor();
            if (rainbow)
            {
                backRenderer.sprite = boardUi.RainbowBucketImage;
                frontRenderer.sprite = boardUi.RainbowBucketFrontImage;
            }
            else
            {
                switch (blockType)
                {
                    case BlockType.SolidColor1:
                        backRenderer.sprite = boardUi.BucketImages[0];
                        frontRenderer.sprite = boardUi.BucketFrontImages[0];
                        break;
                    case BlockType.SolidColor2:
                        backRenderer.sprite = boardUi.BucketImages[1];
                        frontRenderer.sprite = boardUi.BucketFrontImages[1];
                        break;
                    case BlockType.SolidColor3:
                        backRenderer.sprite = boardUi.BucketImages[2];
                        frontRenderer.sprite = boardUi.BucketFrontImages[2];
                        break;
                    case BlockType.SolidColor4:
                        backRenderer.sprite = boardUi.BucketImages[3];
                        frontRenderer.sprite = boardUi.BucketFrontImages[3];
                        break;
                    case BlockType.SolidColor5:
                        backRenderer.sprite = boardUi.BucketImages[4];
                        frontRenderer.sprite = boardUi.BucketFrontImages[4];
                        break;
                    default:
                        backRenderer.sprite = boardUi.BucketImages[5];
                        frontRenderer.sprite = boardUi.BucketFrontImages[5];
                        break;
                }
            }
        }

        /// <summary>
        /// The bool casts use Unity's object check, so a destroyed block, bucket or animator also
        /// ends the call; on those early returns the callback is never invoked.
        /// </summary>
        public void OnPlayBucketEmoticonAnimation(BlockSpace blockSpace, System.Action cb)
        {
            var blockSpaceUiGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            var blockSpaceUi = blockSpaceUiGrid[blockSpace.X, blockSpace.Y];
            var blockUi = blockSpaceUi.CurrentBlockUi;
            if (!(bool)blockUi)
                return;

            var bucket = blockUi.GetPuzzleBoxObject();
            if (!(bool)bucket)
                return;

            var anim = bucket.GetComponent<Animator>();
            if (!(bool)anim)
                return;

            // Bucket1 to Bucket6 map to indices 0 to 5; any other type keeps index 0.
            var type = blockSpace.CurrentBlock.BlockType;
            var blockTypeIndex = 0;
            switch (type)
            {
                case BlockType.Bucket1:
                    blockTypeIndex = 0;
                    break;
                case BlockType.Bucket2:
                    blockTypeIndex = 1;
                    break;
                case BlockType.Bucket3:
                    blockTypeIndex = 2;
                    break;
                case BlockType.Bucket4:
                    blockTypeIndex = 3;
                    break;
                case BlockType.Bucket5:
                    blockTypeIndex = 4;
                    break;
                case BlockType.Bucket6:
                    blockTypeIndex = 5;
                    break;
            }
            blockUi.BlockSprite.sprite = CurrentLevelManager.CurrentBoardUi.PuzzleEmoticons[blockTypeIndex];

            // The bucket is hidden while the emoticon sprite shows on the block, and the coroutine
            // runs on the space's UI.
            bucket.SetActive(false);
            blockSpaceUi.StartCoroutine(PlayBucketEmoticonAnimation(blockUi, anim, cb));
        }

        /// <summary>
        /// After about a third of a second it shows the bucket again (the animator's object),
        /// clears the emoticon sprite and invokes the callback if one was given.
        /// </summary>
        private IEnumerator PlayBucketEmoticonAnimation(BlockUi blockUi, Animator blockAnimation, System.Action cb)
        {
            yield return new WaitForSeconds(0.3333f);

            blockAnimation.gameObject.SetActive(true);
            blockUi.BlockSprite.sprite = null;

            cb?.Invoke();
        }
    }
}
