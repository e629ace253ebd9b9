/*
 * Drives gift-block visuals through the animation queue. Collecting a gift removes its block UI at
 * once, queues a two-second hidden hold before pooling it, and raises a gift collect event on the
 * board. Changing a gift's type queues an item whose start callback repaints the block and calls
 * OnPlayGiftSpine. That method either borrows a pooled Spine skeleton to play the opened gift and
 * returns it after 1.2 seconds, or plays the exposed-gift particles and sound. Each queueing
 * method uses the caller's queue when one is given, otherwise the manager's.
 */
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts {
  public class GiftAnimation {
    public LevelManager CurrentLevelManager;
    public GiftAnimation(LevelManager levelManager) {
      CurrentLevelManager = levelManager;
    }

    

    public void OnCollectGiftItem(TurnSessionContext context, BlockSpace bs, Queue<AnimationItem> queue = null) {
      var blockSpaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
      // The old block UI is taken out of the cell now and handed to CollectAnimation, which hides
      // it and later returns it to the pool.
      var oldBlockUi = blockSpaceUi.DestroyCurrentWithoutAnimation();
      var animationStopBasedItem = AnimationItemFactory.CreateStopBasedAnimation(blockSpaceUi.name, CollectAnimation(bs, oldBlockUi));
      animationStopBasedItem.Priority = AnimationItem.AnimationItemPriority.Wait;
      if (queue == null) {
        CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationStopBasedItem);
      }
      else {
        queue.Enqueue(animationStopBasedItem);
      }
      var goal = CurrentLevelManager.CurrentCanvasManager.GoalPanel.GetComponent<GoalsPanel>().GetGoalUi(CollectGoal.GiftItem);
      // Particles are blocked when the gift goal is missing from the panel or has no count left.
      var blockParticle = goal == null || goal.CountLeft <= 0;
      // The emitter is offset by -0.14 on x and 0 on y and z.
      var emitterPosition = Vector3.zero;
      emitterPosition.x -= 0.14f;
      // The same caller queue is passed on, so when one was given the collect animations land in
      // it alongside this item.
      CurrentLevelManager.CurrentLevel.CurrentBoard.TriggerCollectEvents(context,
          new System.Collections.Generic.List<CollectItem>(2) { new CollectItem(CollectGoal.GiftItem, bs, 4, 0, BlockType.Blocking) },
          exploded: true,
          overrideAnimationQueues: queue,
          disableDynamicCollect: false,
          forceShowToast:true,
          blockParticle:blockParticle, emitterPosition:emitterPosition);
    }

    private IEnumerator CollectAnimation(BlockSpace bs, BlockUi oldBlockUi) {
      // The sprites hide at once and the object stays for two seconds before going back to its
      // pool. With no old UI the coroutine ends immediately.
      if (oldBlockUi != null) {
        oldBlockUi.BlockSprite.enabled = oldBlockUi.EmoticonSprite.enabled = false;
        yield return new WaitForSeconds(2f);
      }

      if (oldBlockUi != null) {
        oldBlockUi.ReturnToPoolNow();
      }
    }

    public void OnGiftAnimation(BlockSpace bs, BlockType newType, Queue<AnimationItem> queue = null) {
      var blockSpaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
      var animationStopBasedItem = UpdateVisual(bs, blockSpaceUi, newType);
      if (queue == null) {
        CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationStopBasedItem);
      }
      else {
        queue.Enqueue(animationStopBasedItem);
      }
    }

    private AnimationItem UpdateVisual(BlockSpace bs, BlockSpaceUi blockSpaceUi, BlockType type) {
      var blockUi = blockSpaceUi.CurrentBlockUi;
      // There is no enumerator, because all the work happens in the start callback. The block UI
      // is read here, when the item is built, not when it starts.
      var animationStopBasedItem = AnimationItemFactory.CreateStopBasedAnimation(blockSpaceUi.name, null);
      animationStopBasedItem.AnimationItemType = AnimationItemType.MagicHat;
      animationStopBasedItem.OnAnimationStarted += delegate {
        blockUi.WaitReturnToPool = true;
        CurrentLevelManager.CurrentBoardUi.PaintBlocks(blockUi.gameObject, type, false, CharColor.defaultColor, null);
        OnPlayGiftSpine(bs, blockUi, type, CurrentLevelManager);
      };
      return animationStopBasedItem;
    }



    /// <summary>
    /// Static, so it needs only a level manager. Both paths hide the block and emoticon sprites,
    /// and only the opened path shows the block sprite again.
    /// </summary>
    public static void OnPlayGiftSpine(BlockSpace oldBs, BlockUi blockUi, BlockType type, LevelManager levelManager) {
      blockUi.CreateParticleUi();
      blockUi.BlockSprite.enabled = blockUi.EmoticonSprite.enabled = false;
      if (type == BlockType.GiftOpenedBlock) {
        // The borrowed skeleton is reparented to the block, and its previous parent is kept so it
        // can be returned there.
        var skeletonObject = levelManager.CurrentGiftAnimationPool.GetPooledObject(SpineAnimationLibrary.DisableSpineForSoftEnable);
        var oldSkeletonObjectParent = skeletonObject.transform.parent;
        skeletonObject.transform.parent = blockUi.transform;
        blockUi.SkeletonAnimation = skeletonObject.GetComponent<Spine.Unity.SkeletonAnimation>();
        var skeletonAnimation = blockUi.SkeletonAnimation;
        // Copies the block sprite's sorting layer and order, so the skeleton draws at the block's
        // depth.
        skeletonAnimation.GetComponent<Renderer>().sortingLayerID = blockUi.BlockSprite.sortingLayerID;
        skeletonAnimation.GetComponent<Renderer>().sortingOrder = blockUi.BlockSprite.sortingOrder;
        var position = blockUi.gameObject.transform.position;
        var localScale = blockUi.gameObject.transform.localScale;
        // The skeleton sits 0.29 below and 0.01 left of the block, scaled to 0.91 in x and y, with
        // its z scale kept from the block.
        position.y -= 0.29f;
        position.x -= 0.01f;
        localScale.x = 0.91f;
        localScale.y = 0.91f;
        skeletonAnimation.gameObject.transform.position = position;
        skeletonAnimation.gameObject.transform.localScale = localScale;
        SpineAnimationLibrary.EnableSpineAnimation("idle", blockUi.SkeletonAnimation.gameObject, true);
        levelManager.StartCoroutine(PlayGiftOpened(blockUi, levelManager, oldSkeletonObjectParent));
      }
      else {
        levelManager.StartCoroutine(PlayGiftExposed(blockUi, levelManager));

      }

    }

    private static IEnumerator PlayGiftOpened(BlockUi blockUi, LevelManager levelManager, Transform oldSkeletonObjectParent) {
      var particle = blockUi.CurrentParticleUi.InitGiftParticle();
      particle.PlayPhase1();
      levelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ItemGiftClosedClip);
      // Plays 0.5 seconds of idle before gift_closed, then waits 0.7 seconds before the skeleton
      // is handed back, 1.2 seconds in all.
      yield return new WaitForSeconds(0.5f);
      SpineAnimationLibrary.EnableSpineAnimation("gift_closed", blockUi.SkeletonAnimation.gameObject, true);
      yield return new WaitForSeconds(0.7f);
      var skeletonObject = blockUi.SkeletonAnimation.gameObject;
      // The skeleton is returned to its old parent, unlinked from the block, moved far off,
      // disabled and recycled.
      skeletonObject.transform.parent = oldSkeletonObjectParent;
      blockUi.SkeletonAnimation = null;
      skeletonObject.transform.position = Vector3.one * 1000;
      SpineAnimationLibrary.DisableSpine(skeletonObject);
      levelManager.CurrentGiftAnimationPool.Recycle(skeletonObject);
      var removeAnim = skeletonObject.GetComponent<Spine.Unity.SkeletonAnimation>();
      // Position and scale are reset after recycling, so the next use starts from defaults. The
      // emoticon sprite stays hidden.
      removeAnim.transform.position = Vector3.zero;
      removeAnim.transform.localScale = Vector3.one;
      blockUi.BlockSprite.enabled = true;
    }

    private static IEnumerator PlayGiftExposed(BlockUi blockUi, LevelManager levelManager) {
      var particle = blockUi.CurrentParticleUi.InitGiftParticle();
      // Phase two plays at the block's position, and the sound follows 0.2 seconds later.
      particle.PlayPhase2(blockUi.transform.position);
      yield return new WaitForSeconds(0.2f);
      levelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ItemGiftOpenedClip);
    }
  }
}
