/*
 * Updates a pin wheel's colours when its colour target changes. It repaints the wheel and plays
 * one of two sounds. If a queue of follow-up animations is given, that queue is started on the
 * animation manager after a fixed pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.MatchEngine.Libs.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;
using UImage = UnityEngine.UI.Image;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class PinWheelAnimation
    {
        public LevelManager CurrentLevelManager;
        public PinWheelAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        public void OnPinWheelColorChange(BlockSpace bs, bool allColored, Queue<AnimationItem> animations = null)
        {
            BlockUi blockUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y].CurrentBlockUi;
            if(blockUi != null)
            {
                // Nothing is painted or played unless the block has a pin wheel object.
                GameObject pinWheel = blockUi.GetPinWheel();
                if (pinWheel != null)
                {
                    pinWheel.GetComponent<WindController>().PaintPinWheel(bs.CurrentBlock as PinWheelBlock, allColored);
                    // The finish sound plays once every colour is filled, and the update sound
                    // plays otherwise.
                    CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(allColored ? ShortAudioEffectType.ColorTargetFinish : ShortAudioEffectType.ColorTargetUpdate);
                }
            }

            // Even without a UI block, a supplied queue is still started after the delay.
            if (animations == null)
                return;

            Task t = new Task(DelayedJob(animations));
        }
        
        /// <summary>
        /// Waits 0.8 seconds, then hands the whole queue to the manager to consume as a new queue.
        /// </summary>
        System.Collections.IEnumerator DelayedJob(Queue<AnimationItem> animations)
        {
            yield return new WaitForSeconds(0.8f);
            CurrentLevelManager.CurrentAnimationQueueManager.StartConsumingNewQueue(animations);
        }
    }
}
