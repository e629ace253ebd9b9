/*
 * Plays the drill booster on one board cell through the level's animation queue. DoDrillAnimation
 * spawns a Spine drill at the cell and queues a stop-based item that slides it up from below the
 * camera. The rest is chained through callbacks. When the slide ends, the drill animation, its
 * sound and the delayed debris start. When the Spine state then reports an end, the caller's
 * follow-up queue starts, the drill slides back out and is recycled, and the bottom panel, booster
 * canvas and board input are restored. OnExplodeDrillBlock runs that sequence and, unless told not
 * to, explodes the target block right away.
 */
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.MatchEngine.Libs.Tasks;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts {
  public class DrillAnimation {
    public LevelManager CurrentLevelManager;
    public DrillAnimation(LevelManager levelManager) {
      CurrentLevelManager = levelManager;
    }
    /// <summary>
    /// The spawn position built from this is overwritten a few lines later by the same x and y with
    /// z set to -7.
    /// </summary>
    private static readonly Vector3 DrillPosition = new Vector3(0,0,-7);
    
    /// <summary>
    /// Waits delay seconds before placing the debris object, shaking the camera and showing it, so the
    /// debris appears only after digging has begun.
    /// </summary>
    private IEnumerator ShowDrillTalasWithDelay(float delay, GameObject talas, Vector3 toPosition)
    {
      var currentBoardUi = CurrentLevelManager.CurrentBoardUi;
      yield return new WaitForSeconds(delay);
      talas.transform.position = toPosition;
      currentBoardUi.StartCoroutine(Auto.Shake(CurrentLevelManager.CurrentOrientationManager.MainCamera.gameObject.transform, 0.1f, 0.5f));
      talas.SetActive(true);

    }

    public void DoDrillAnimation(BlockSpacePoint target, Queue<AnimationItem> animationsToPlayAtEnd = null) {
      CurrentLevelManager.CurrentCanvasManager.HideBottomPanel(false, false, false);

      var currentBoardUi = CurrentLevelManager.CurrentBoardUi;
      
      var targetBlockSpaceUi = currentBoardUi.CurrentBlockSpaceUiGrid[target];

      // Aims at the block when the cell holds one, otherwise at the cell itself.
      var bsPosition = targetBlockSpaceUi.CurrentBlockUi != null ? targetBlockSpaceUi.CurrentBlockUi.transform.position : targetBlockSpaceUi.transform.position;
      var drillAnimSkel = currentBoardUi.DrillBoosterSpineAnimationPrefab.Spawn(bsPosition + DrillPosition);
        
      var boosterStartPosition = bsPosition;
      boosterStartPosition.z = -7;
      // This copy is taken before y changes, so the target keeps the cell's x and y at z -7, while
      // the start drops to two units below the camera's bottom edge.
      var boosterTargetPosition = boosterStartPosition;
      // Mirrors the drill when the cell's x is exactly 0 or 1.
      if (boosterStartPosition.x == 1 || boosterStartPosition.x == 0) {
        drillAnimSkel.transform.localRotation=new Quaternion(0,180,0,0);
      }

      boosterStartPosition.y = CurrentLevelManager.CurrentOrientationManager.MainCamera.CurrentBottomY() - 2;
      drillAnimSkel.transform.position = boosterTargetPosition;
      var spine = drillAnimSkel.GetComponent<Spine.Unity.SkeletonAnimation>();
      SpineAnimationLibrary.EnableSpineAnimation("idle", drillAnimSkel);
      // MoveFrom slides the drill from the off-screen start to its placed position over 0.5
      // seconds, easing out.
      var animationStopBasedItem = AnimationItemFactory.CreateStopBasedAnimation("drillBooster",
                Auto.MoveFrom(drillAnimSkel.transform, boosterStartPosition, .5f, EaseType.CubeOut));
      // Runs once the slide-in item ends, and everything after it is chained from here.
      animationStopBasedItem.OnAnimationEnded += delegate {
        SpineAnimationLibrary.EnableSpineAnimation("drill_anim", drillAnimSkel); 
        CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.DrillUsedClip,0.4f); 
        var drillTalasParticle = CurrentLevelManager.CurrentBoardUi.DrillTalasParticle;
        // The debris appears 0.5 seconds into drilling, at the drill's position, together with a
        // camera shake.
        currentBoardUi.StartCoroutine(ShowDrillTalasWithDelay(0.5f,drillTalasParticle,boosterTargetPosition));
        
       
        
        // The wrap-up is registered only now, so it answers an End event raised after the drill
        // animation was set, not the idle one.
        spine.state.End += (a, b) => {
          if (animationsToPlayAtEnd != null) {
            // The caller's items start as a fresh queue only after the drill finishes.
            CurrentLevelManager.CurrentAnimationQueueManager.StartConsumingNewQueue(animationsToPlayAtEnd);
          }
          
          drillTalasParticle.SetActive(false);
          // Slides back down to the off-screen start over 0.5 seconds, and the drill returns to
          // its pool only when that move finishes.
          var moveOutTask = new Task(Auto.MoveTo(drillAnimSkel.transform, boosterStartPosition, .5f, EaseType.CubeIn));
          moveOutTask.Finished += (manual, task) => { drillAnimSkel.Recycle(); };

          CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.BoosterOutClip,0.2f);
          CurrentLevelManager.CurrentBoosterManagerUi.SetBoostCanvas(true);
          CurrentLevelManager.CurrentCanvasManager.ShowBottomPanel(false);
          // Board input is handed back here, at the very end of the sequence.
          CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
        };
      };

      CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationStopBasedItem);
      // A blocking item built with 1.6 seconds follows the slide-in item in the queue.
      CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateBlockingAnimation(1.6f));
    }

    
    public void OnExplodeDrillBlock(BlockSpacePoint target, bool explodeBlocks = true, Queue<AnimationItem> queue = null, bool hasWaffleRemoved = false) {
      var currentBoardUi = CurrentLevelManager.CurrentBoardUi;
      // The queue passed in is held until the drill ends, while the block explosion below is
      // requested immediately, without waiting for the drill.
      DoDrillAnimation(target, queue);
      var targetBlockSpace = currentBoardUi.CurrentBlockSpaceUiGrid[target].BlockSpaceObject;

      if (explodeBlocks) {
        CurrentLevelManager.CubeExplodeAnimationController.OnExplodeBlocks(new List<BlockSpace> { targetBlockSpace }, true);
      }

    }
    
  }
}
