/*
 * Builds the queued animations for a bubble generator block: a throw effect at the generator, one
 * flying item per target block space, and a stage animation for the generator itself. Each effect
 * is a coroutine wrapped by AnimationItemFactory into a stop-based AnimationItem tagged
 * GeneratorItem. The item goes to the level's animation queue manager, or to a queue the caller
 * passes in. Each flight takes a pooled object, tweens it with DOTween and recycles it, then
 * spawns a particle and adds a bubble to the target block space through the board UI. The tuning
 * fields are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using UnityEngine;
using DG.Tweening;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using Random = UnityEngine.Random;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class BubbleGeneratorAnimation
    {
        /// <summary>
        /// Supplies the board UI grid, object pools, particles, audio, the animation queue manager
        /// and the MonoBehaviour that runs the particle coroutines.
        /// </summary>
        public LevelManager CurrentLevelManager;

        public BubbleGeneratorAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        /// <summary>
        /// TotalDuration is seconds per unit of flight distance, and the distance is clamped to
        /// 5..8, so a flight lasts 0.65 to 1.04 seconds with these values.
        /// </summary>
        public static bool HasShake=true;
        public static float TotalDuration=0.13f;
        public static float ShakeStr=0.4f;
        public static int ShakeVib=15;
        public static float ShakeRand=60f;
        public static Ease ShakeEase = Ease.OutExpo;

        public static float EndShakeDur=0.1f;
        public static float EndShakeStr=0.3f;
        public static int EndShakeVib=4;
        public static float EndShakeRand=50f;
        public static Ease EndShakeEase = Ease.OutBack;
        
        /// <summary>
        /// ScaleDur is a fraction of the flight duration, not seconds: a 0.65 s flight scales up
        /// over 0.26 s.
        /// </summary>
        public static float ScaleDur = 0.4f;
        public static float MaxScale = 0.95f;
        public static Ease ScaleEase = Ease.OutCirc;

        /// <summary>
        /// Duration of the shake on the target space's Constraint after the bubble is placed.
        /// </summary>
        public static float OturmaShake = 0.4f;

        /// <summary>
        /// The scatter radius is the square root of this value, about 0.632 units for 0.4.
        /// </summary>
        public static float LocalMoveRange = 0.4f;
        public static float LocalMoveDur = 0.25f;
        public static Ease LocalMoveEase = Ease.OutQuint;

        public static Ease TotalEasing = Ease.InQuad;
 
        /// <summary>
        /// Queues the generator's throw effect first, then one flight per entry of bsList, in list
        /// order. The end handler on the last flight lowers the item generator handler's
        /// InputBlockerCount by one. With an empty list, no flight is queued and that decrement
        /// does not happen here.
        /// </summary>
        public void OnBubbleGeneratorThrowAnimation(GeneratorBlock generatorBlock, List<BlockSpace> bsList, Queue<AnimationItem> animations = null)
        {
                BlockSpaceUi bsui = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[
                    generatorBlock.CurrentBlockSpace.X,
                    generatorBlock.CurrentBlockSpace.Y];

                // Start point of every flight: grid X/Y used directly as world X/Y, with the same
                // z of -8 that CreateItemAnimation gives each target.
                Vector3 target = new Vector3(generatorBlock.CurrentBlockSpace.X,
                        generatorBlock.CurrentBlockSpace.Y, -8);
                
                BlockUi blockUi = bsui.CurrentBlockUi;

                GameObject controllerObject = blockUi.GetBubbleGenerator();
                AnimationItem animationItem;
                // Without a bubble generator object under the block UI, the throw effect is
                // skipped but the flights are still queued.
                if (controllerObject != null)
                {
                    animationItem = AnimationItemFactory.CreateStopBasedAnimation(blockUi.name + "_bubble_generator",
                        PlayThrowAnimation(controllerObject,generatorBlock.CurrentBlockSpace));
                    animationItem.AnimationItemType = AnimationItemType.GeneratorItem;

                    // A null queue means each item goes straight to the level's queue manager
                    // instead of being collected by the caller.
                    if (animations == null)
                    {
                        CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
                    }
                    else
                    {
                        animations.Enqueue(animationItem);
                    }
                }
        
                if (bsList.Count < 1)
                {
                    return;
                }

                // Index of the last flight, the only one that gets the InputBlockerCount handler.
                int length = bsList.Count - 1;
                
                for (int i = 0; i < bsList.Count; i++)
                {
                    BlockSpace bs = bsList[i];

                    int iClosure = i;


                    BlockUi targetBlockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X,bs.Y].CurrentBlockUi;
                        
                    // Items are named by target coordinates, for example "4_7_bubble_generator".
                    animationItem = AnimationItemFactory.CreateStopBasedAnimation(bs.X + "_" + bs.Y + "_bubble_generator",
                        CreateItemAnimation(target, targetBlockUi, bs,iClosure));
                    
                    animationItem.AnimationItemType = AnimationItemType.GeneratorItem;
                    if (animations == null)
                    {
                        CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
                    }
                    else
                    {
                        animations.Enqueue(animationItem);
                    }

                    // The handler is added after the item is queued, so it is attached before the
                    // item has played.
                    if (iClosure == length)
                    {
                        animationItem.OnAnimationEnded += delegate
                        {
                            CurrentLevelManager.CurrentLevel.CurrentItemGeneratorHandler.InputBlockerCount -= 1;
                        };
                    }
                }
        }

        /// <summary>
        /// Starts the controller's throw animation and spawns two washer particles on the
        /// generator's block space. Each particle is recycled 2 s later by a coroutine on the level
        /// manager. The coroutine itself ends at once, so the queue item does not wait for the
        /// particles.
        /// </summary>
        private IEnumerator PlayThrowAnimation(GameObject controller,BlockSpace bs)
        {
            BubbleGeneratorController bgc = controller.GetComponent<BubbleGeneratorController>();
                
            bgc.PlayThrowAnimation();

            var currentBlockSpaceGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            BlockSpaceUi bsu = currentBlockSpaceGrid[bs.X, bs.Y];

            GameObject w1 = CurrentLevelManager.ParticlePrefabHandler.WasherParticle1.Spawn(bsu.transform);
            w1.GetComponent<ParticleSystem>().Play();

            GameObject w2 = CurrentLevelManager.ParticlePrefabHandler.WasherParticle2.Spawn(bsu.transform);
            w2.GetComponent<ParticleSystem>().Play();

            CurrentLevelManager.StartCoroutine(RecycleParticle(w1.GetComponent<ParticleSystem>(),2f));
            CurrentLevelManager.StartCoroutine(RecycleParticle(w2.GetComponent<ParticleSystem>(),2f));
            yield break;
        }

        /// <summary>
        /// Flight time scales with distance, clamped. From (2,3) to (6,6), distance 5 gives 5 ×
        /// 0.13 = 0.65 s; distance 10 clamps to 8, giving 1.04 s; distance 1 clamps up to 5, giving
        /// 0.65 s.
        /// </summary>
        private IEnumerator CreateItemAnimation(Vector3 sp, BlockUi blockUi, BlockSpace bs,int index)
        {
            Vector3 target = new Vector3(bs.X, bs.Y, -8);

            float distance = Vector3.Distance(sp,target);

            float duration = Mathf.Min(Mathf.Max(distance, 5), 8) * TotalDuration;

            GameObject item = CurrentLevelManager.CurrentBubbleThrowItemPool.GetPooledObject();
            item.transform.position = sp;
            Transform firstChild = item.transform.GetChild(0);

            CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.LevelRemainingMoveThrow);
            
            Sequence animationSeq = DOTween.Sequence();

                Vector3 localRandom = sp;


                // Each index gets its own third of a circle: index 0 picks from 0..2π/3, index 1
                // from 2π/3..4π/3, and index 2 from 4π/3..2π. Index 3 falls in 2π..8π/3, which is
                // the same direction as index 0, so the sectors repeat every three items.
                float randomAngle = Random.Range((float)((double)index/3 * 2 * Mathf.PI), (float)(((double)index+1)/3  * 2 * Mathf.PI));
                float rX = Mathf.Sqrt(LocalMoveRange) * Mathf.Cos(randomAngle);
                float rY = Mathf.Sqrt(LocalMoveRange) * Mathf.Sin(randomAngle);

                localRandom.x = localRandom.x + rX;
                localRandom.y = localRandom.y + rY;


                // The item starts invisible and grows through the scale tween inserted at time 0,
                // which overlaps the scatter move.
                item.transform.localScale = Vector3.zero;

                //Add Local Move Sequence
                animationSeq.Append(item.transform.DOMove(localRandom, LocalMoveDur).SetEase(LocalMoveEase));

                //Append the Item's move animation
                animationSeq.Append(item.transform.DOMove(target, duration).SetEase(TotalEasing));

                //Scale Up Effectivley while Moving
                animationSeq.Insert(0,item.transform.DOScale(MaxScale, duration * ScaleDur).SetEase(ScaleEase));
                //Add Scale while moving
                if (HasShake)
                {
                    // The shake runs on the first child, so it does not fight the root's DOScale
                    // tween.
                    animationSeq.Insert(0,firstChild.DOShakeScale(duration, ShakeStr, ShakeVib, ShakeRand).SetEase(ShakeEase));
                }
                
                animationSeq.Play();

                // The sequence lasts LocalMoveDur plus the flight, 0.25 + 0.65 = 0.9 s in the
                // shortest case, because the inserted tweens are no longer than the flight. The
                // landing steps below wait for it.
                yield return new WaitForSeconds(animationSeq.Duration());

                var currentBlockSpaceGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
                BlockSpaceUi bsu = currentBlockSpaceGrid[bs.X, bs.Y];

                // Landing burst on the target space, recycled after 2 s like the throw particles.
                GameObject w1 = CurrentLevelManager.ParticlePrefabHandler.WasherParticle3.Spawn(bsu.transform);
                w1.GetComponent<ParticleSystem>().Play();
                CurrentLevelManager.StartCoroutine(RecycleParticle(w1.GetComponent<ParticleSystem>(),2f));

                // WE pool the used rendering gameobject here so it doesn't affect the animation
                CurrentLevelManager.CurrentBubbleThrowItemPool.Recycle(item);

                CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.LevelRemainingMovePlace);

                BlockSpaceUi targetBlockSpaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X,bs.Y];

                // The bubble appears only after the flying object is recycled, so the two are not
                // visible together.
                CurrentLevelManager.CurrentBoardUi.AddBubbleToBlockSpace(targetBlockSpaceUi, bs);

                targetBlockSpaceUi.Constraint.transform.DOShakeScale(OturmaShake, 0.4f,10,50).Play();
        }

        /// <summary>
        /// Waits the given seconds of scaled time, stops the particle system and returns its object
        /// to the pool.
        /// </summary>
        private IEnumerator RecycleParticle(ParticleSystem ps, float secs)
        {
            yield return new WaitForSeconds(secs);
            ps.Stop();
            ps.gameObject.Recycle();
        }
        
        /// <summary>
        /// Queues the generator's own stage animation. It does nothing if the space has no block UI
        /// or the block has no bubble generator object.
        /// </summary>
        public void OnBubbleGeneratorAnimation(BlockSpace bs, Queue<AnimationItem> animations = null)
        {
            BlockUi blockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X,bs.Y].CurrentBlockUi;

            if (blockUi == null)
            {
                return;
            }

            GameObject controllerObject = blockUi.GetBubbleGenerator();
            AnimationItem animationItem;
            if (controllerObject != null)
            {
                BubbleGeneratorController bgc = controllerObject.GetComponent<BubbleGeneratorController>();

                animationItem = AnimationItemFactory.CreateStopBasedAnimation(bs.X + "_" + bs.Y + "_bubble_generator",
                    PlayAnim(bgc,blockUi));

                animationItem.AnimationItemType = AnimationItemType.GeneratorItem;
                if (animations == null)
                {
                    CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
                }
                else
                {
                    animations.Enqueue(animationItem);
                }
            }
        }

        private IEnumerator PlayAnim(BubbleGeneratorController controller, BlockUi bui)
        {
            // A null BlockObject passes the cast as null and is skipped by the check below.
            GeneratorBlock gb = (GeneratorBlock)bui.BlockObject;

            if (gb != null && gb.ShouldThrowItems == false)
            {
                // Plays only while the generator is not throwing, so ShouldThrowItems is always
                // passed as false here.
                controller.PlayAnimation(gb.CurrentStageCount, gb.ShouldThrowItems);
            }

            yield break;
        }
    }
}
