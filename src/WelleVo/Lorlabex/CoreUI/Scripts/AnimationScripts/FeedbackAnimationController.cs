/*
 * Turns a feedback number into a queued praise animation with a matching sound. The animation is
 * skipped when the level is already won, out of moves, or a move bomb has gone off.
 */
using System.Collections;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using UnityEngine;
using System.Linq;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts {
  public class FeedbackAnimationController {
    
    public LevelManager CurrentLevelManager;
    /// <summary>
    /// Holds the highest feedback number queued but not yet played, or -1 when none is waiting.
    /// </summary>
    private int _levelToBePlayed = -1;

    public FeedbackAnimationController(LevelManager levelManager) {
      CurrentLevelManager = levelManager;
    }


    public void OnFeedback(int feedbackNo, float waitDuration) {
      // A number lower than one still waiting is dropped, while an equal or higher one is queued.
      // For example, 3 then 2 queues only 3, while 3 then 4 queues both.
      if (feedbackNo < _levelToBePlayed) {
        return;
      }
      _levelToBePlayed = feedbackNo;
      ShortAudioEffectType sfxType;
      switch (feedbackNo) {
        case 2:
          sfxType = ShortAudioEffectType.Feedback2;
          break;
        case 3:
          sfxType = ShortAudioEffectType.Feedback3;
          break;
        case 4:
          sfxType = ShortAudioEffectType.Feedback4;
          break;
        case 5:
          sfxType = ShortAudioEffectType.Feedback5;
          break;
        // Any number outside 2 to 5, including 1, uses the first sound.
        default:
          sfxType = ShortAudioEffectType.Feedback1;
          break;
      }
      CurrentLevelManager.CurrentAnimationQueueManager.QueueAfterLast(
        AnimationItemFactory.CreateStopBasedAnimationWithType("FeedbackAnimation",
          PlayAnimation(feedbackNo, waitDuration, sfxType), AnimationItemType.Fantastic));
    }

    public IEnumerator PlayAnimation(int feedbackNo, float waitDuration, ShortAudioEffectType sfxType) {
      yield return null;
      // The wait is padded by 0.2 seconds, so 0.3 becomes 0.5. It is skipped only when the given
      // value is -0.2 or lower.
      waitDuration += 0.2f;
      if (waitDuration > 0) {
        yield return new WaitForSeconds(waitDuration);
      }
      // Cleared once the wait is over, so any number is accepted again.
      _levelToBePlayed = -1;
      var board = CurrentLevelManager.CurrentLevel.CurrentBoard;
      // For example, 20 moves made with 5 bought against a goal of 15 gives 15 >= 15, so nothing
      // plays.
      if (board.InWinState || (board.MovesPerformed - board.MovesBought >= board.CurrentLevel.MoveGoal)) {
        yield break;
      }
      var moveBombsExploded = board.TempMoveBombBlocks.Any(b => b.MoveCountToExplode <= 0);
      if (moveBombsExploded) {
        yield break;
      }
      var animPlayed = CurrentLevelManager.CurrentFeedbackAnimation.Play(feedbackNo);
      // The character reaction and the sound follow only when the feedback animation reports that
      // it played.
      if (animPlayed) {
        CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.BeHappy();
        CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(sfxType);
      }

    }
  }
}
