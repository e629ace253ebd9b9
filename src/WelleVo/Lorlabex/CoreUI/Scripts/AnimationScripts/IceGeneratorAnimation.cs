/*
 * Queues an ice generator burst. The direction from the generator cell to the target cell picks
 * one of four particle effects, which play with a sound on the generator's block.
 */
using System.Collections;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts {
  public class IceGeneratorAnimation {
    
    public LevelManager CurrentLevelManager;

    public IceGeneratorAnimation(LevelManager levelManager) {
      CurrentLevelManager = levelManager;
    }

    public void OnIceGeneratorAnimationEvents(BlockSpace from, BlockSpace to) {
      var fromUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[from.X, from.Y];
      // An x drop of 1 gives 3 (left effect), an x rise gives 2 (right), a y drop gives 1 (down),
      // and a y rise gives 0 (up). For example, (4,5) to (3,5) gives xDiff 1, so 3. Cells not one
      // step apart leave 0, the up effect.
      var xDiff = (from.X - to.X);
      var yDiff = (from.Y - to.Y);
      var direction = 0;
      if (xDiff == 1) {
        direction = 3;
      }
      else if (xDiff == -1) {
        direction = 2;
      }
      else if (yDiff == 1) {
        direction = 1;
      }
      else if (yDiff == -1) {
        direction = 0;
      }
      
      CurrentLevelManager.CurrentAnimationQueueManager.Queue(
                AnimationItemFactory.CreateStopBasedAnimationWithType("IceGenerator",
                    IceGeneratorEnumerator(fromUi.CurrentBlockUi, direction),AnimationItemType.Bowling));
    }

    private IEnumerator IceGeneratorEnumerator(BlockUi iceGeneratorBlockUi, int direction) {
      CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ItemIceGeneratorClip);
      
      iceGeneratorBlockUi.CreateParticleUi(true);

      var iceParticle = iceGeneratorBlockUi.CurrentParticleUi.InitIceGeneratorParticles();
      
      switch (direction) {
        case 0:
          iceParticle.IceGeneratorUp.Play();
          break;
        case 1:
          iceParticle.IceGeneratorDown.Play();
          break;
        case 2:
          iceParticle.IceGeneratorRight.Play();
          break;
        case 3:
          iceParticle.IceGeneratorLeft.Play();
          break;
      }
      // All the work runs in the first step, and the enumerator ends without waiting.
      yield break;
    }
    
    
  }
}
