/*
 * Queues a short visual for an easter-egg block breaking. The coroutine waits a frame, then plays
 * a sound and phase-one particles. It swaps the block and front-decor sprites to the board's
 * easter-egg sprites and fades the decor from opaque to clear over 0.05 seconds before hiding it.
 */
using System.Collections;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;
using System.Collections.Generic;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts {
  public class EasterEggAnimation {
    public LevelManager CurrentLevelManager;
    public EasterEggAnimation(LevelManager levelManager) {
      CurrentLevelManager = levelManager;
    }
    
    public void OnEasterEggBroken(BlockSpace blockSpace, Queue<AnimationItem> queue = null) {
      BlockUi targetBlockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y].CurrentBlockUi;
      // A cell with no block UI gets no item at all.
      if (targetBlockUi == null){
        return;
      }
      var animationStopBasedItem = AnimationItemFactory.CreateStopBasedAnimation(targetBlockUi.name + "_EasterEgg", CreateAnimation(targetBlockUi));
      animationStopBasedItem.AnimationItemType = AnimationItemType.LegoPiece;
      // When the caller supplies a queue, the item goes there instead of to the manager.
      if (queue == null) {
        CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationStopBasedItem);
      }
      else {
        queue.Enqueue(animationStopBasedItem);
      }
    }
    private IEnumerator CreateAnimation(BlockUi targetBlockUi) {
      // Waits one frame before touching the block, and each later step first checks that the
      // block's object still exists.
      yield return null;
      if (targetBlockUi.gameObject != null) {
        CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.EasterEggLevel1);
        targetBlockUi.CreateParticleUi(false);
        EasterEggParticle easter=targetBlockUi.CurrentParticleUi.InitEasterEggParticles();
        easter.PlayPhase1();
        targetBlockUi.BlockSprite.sprite =
          CurrentLevelManager.CurrentBoardUi.EasterEgg[1];
        targetBlockUi.FrontBlockDecor.sprite =
          CurrentLevelManager.CurrentBoardUi.EasterEgg[0];
        targetBlockUi.FrontBlockDecor.color = Color.white;
        targetBlockUi.FrontBlockDecor.gameObject.SetActive(true);
        targetBlockUi.StartCoroutine(Auto.FadeTo(targetBlockUi.FrontBlockDecor, 1, 0, 0.05f, EaseType.SineIn));
      }
      // After the 0.05-second fade the decor is hidden and set back to opaque white, so it is
      // fully visible the next time it is shown.
      yield return new WaitForSeconds(0.05f);
      if (targetBlockUi.gameObject != null) {
        targetBlockUi.FrontBlockDecor.gameObject.SetActive(false);
        targetBlockUi.FrontBlockDecor.color = Color.white;
      }
    }
  }
}
