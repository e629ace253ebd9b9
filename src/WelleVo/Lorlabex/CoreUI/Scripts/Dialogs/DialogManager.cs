/*
 * Hides dialogs by animating them away and then running one teardown sequence in a callback. Most
 * paths wrap a move tween in an animation item handed to QueueDialog, so teardown waits for the
 * queue to report the item ended. When _playScaleAnimation is set, HideCurrentDialog and
 * HideCurrentFullScreenDialog instead run a DOTween scale-to-zero and tear down in its OnComplete.
 * Teardown lowers _activeDialogCounter, raises OnDialogHidden, calls TriggerHider and nextAction,
 * calls ExecuteBeforeDestory, clears the active reference, and destroys the dialog unless it is
 * the map's reusable PrelevelPopup. ChangeHiderBg polls that counter every frame to fade the
 * background hider in or out, while HidePopDialog bypasses the counter and uses a fixed delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.Lorlabex.CoreUI.Scripts.Tutorial;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    public partial class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Chooses the exit by component: a PrelevelDialogScript or LevelFailedDialogScript dialog
        /// first slides its Bottom part for 0.13 s with QuadIn and only queues the whole-dialog
        /// move from inside that slide's trailing lambda, while any other dialog is queued at once
        /// with a near-instant drop.
        /// </summary>
        public void HideCurrentLevelDialog(GameObject dialog, Action nextAction, Action preAction)
        {
            // Turns the raycaster on the level's booster canvas back on as soon as hiding starts,
            // so booster buttons take clicks again; the step is skipped when CurrentLevelManager
            // is null.
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    true;
            }
            HideTopPanel();
            if (null != dialog.GetComponent<PrelevelDialogScript>())
            {
                // Interaction and raycast blocking go off at once so taps during the exit slide
                // are ignored; the teardown turns both back on when the dialog is the kept
                // PrelevelPopup, so its next showing responds again.
                dialog.GetComponent<CanvasGroup>().interactable = false;
                dialog.GetComponent<CanvasGroup>().blocksRaycasts = false;
                var pos = new Vector3(0, -1.4f, 122.7f);
                // The queue item is built inside the trailing lambda, so nothing is queued and
                // DialogOpening stays unchanged until the Bottom slide coroutine reaches that
                // lambda.
                StartCoroutine(dialog.GetComponent<PrelevelDialogScript>().Bottom.transform.MoveToGlobal(pos, 0.13f,
                    EaseType.QuadIn, () =>
                {
                    // These map-canvas flags resume periodic balance and gold refreshes; every
                    // hide path in this class sets the balance flag, and all but
                    // HideCurrentFullScreenDialog also set the gold flag.
                    MapCanvasManager.UpdateBalancePeriodically = true;
                    MapCanvasManager.UpdateGoldPeriodically = true;
                    var topCenter = new Vector3(0, 1200, 0);
                    // The item name joins "hidedialog", the dialog's name and Random.Range(1,
                    // 100), an integer from 1 to 99, so a dialog named Shop could yield
                    // "hidedialogShop42"; the wrapped move sends the dialog to (0, 1200, 0) over
                    // 0.18 s.
                    var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                        ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                    dialog.transform.MoveTo(topCenter, 0.18f, EaseType.QuadOut));

                    item.WaitDuration = 2f;
                    // The handler's order matters: the counter drops first so ChangeHiderBg can
                    // react on its next frame, and nextAction runs while ActiveDialog still points
                    // at this dialog, before ExecuteBeforeDestory and before the reference is
                    // cleared.
                    item.OnAnimationEnded += () =>
                    {
                        ModifyDialogCount(-1);
                        if (OnDialogHidden != null)
                        {
                            OnDialogHidden();
                        }
                        TriggerHider();
                        if (nextAction != null)
                        {
                            nextAction();
                        }
                        // An exception from ExecuteBeforeDestory is only logged, so ActiveDialog
                        // is still cleared and the dialog is still destroyed or reset afterwards.
                        try
                        {
                            if (dialog.GetComponent<DialogScript>() != null)
                                dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                        }
                        catch (Exception e)
                        {
                           LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}",e);
                        }
                        ActiveDialog = null;
                        // The map's PrelevelPopup is kept and reused; any other dialog, and every
                        // dialog when CurrentMapManager is null, is destroyed 0.1 s later.
                        if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                        {
                            Destroy(dialog, 0.1f);
                        }
                        else
                        {
                            if (dialog.GetComponent<PrelevelDialogScript>() != null)
                            {
                                //reset variables
                                dialog.GetComponent<CanvasGroup>().interactable = true;
                                dialog.GetComponent<CanvasGroup>().blocksRaycasts = true;
                            }
                        }
                    };

                    // DialogOpening is cleared only after the 0.13 s Bottom slide, not when
                    // HideCurrentLevelDialog is called.
                    DialogOpening = false;
                    QueueDialog(item);

                }));

            }
            else if (null != dialog.GetComponent<LevelFailedDialogScript>())
            {
                // Same two-stage exit as the prelevel branch, but Bottom slides to y 4.4, and
                // CanvasGroup input is not turned off beforehand.
                var pos = new Vector3(0, 4.4f, 122.7f);
                StartCoroutine(dialog.GetComponent<LevelFailedDialogScript>().Bottom.transform.MoveToGlobal(pos, 0.13f,
                    EaseType.QuadIn, () =>
                    {

                        MapCanvasManager.UpdateBalancePeriodically = true;
                        MapCanvasManager.UpdateGoldPeriodically = true;
                        var topCenter = new Vector3(0, 1200, 0);
                        var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                            ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                        dialog.transform.MoveTo(topCenter, 0.18f, EaseType.QuadOut));
                        item.WaitDuration = 1.8f;
                        item.OnAnimationEnded += () =>
                        {
                            ModifyDialogCount(-1);
                            if (OnDialogHidden != null)
                            {
                                OnDialogHidden();
                            }
                            TriggerHider();
                            if (nextAction != null)
                            {
                                nextAction();
                            }
                            try
                            {
                                if (dialog.GetComponent<DialogScript>() != null)
                                    dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                            }
                            catch (Exception e)
                            {
                                LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                            }
                            ActiveDialog = null;

                            // When the kept PrelevelPopup itself carries a
                            // LevelFailedDialogScript, the raycaster on that script's DialogCanvas
                            // is disabled, so the parked dialog gets no pointer events.
                            if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                            {
                                Destroy(dialog, 0.1f);
                            }
                            else
                            {
                                if (dialog.GetComponent<LevelFailedDialogScript>() != null)
                                {
                                    dialog.GetComponent<LevelFailedDialogScript>().DialogCanvas
                                        .GetComponent<GraphicRaycaster>().enabled = false;
                                }
                            }

                        };

                        DialogOpening = false;
                        QueueDialog(item);
                    }));
            }
            else
            {
                // Plain path, with no two-stage exit: the item is queued at once.
                MapCanvasManager.UpdateBalancePeriodically = true;
                MapCanvasManager.UpdateGoldPeriodically = true;
                // (0, -24, 0) * 55 gives (0, -1320, 0); with a 0.01 s MiniBackIn move the dialog
                // effectively jumps off-screen.
                var pos = new Vector3(0, -24, 0) * 55f;
                var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                    ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                    dialog.transform.MoveTo(pos, 0.01f, EaseType.MiniBackIn));
                item.WaitDuration = 1.8f;
                item.OnAnimationEnded += () =>
                {
                    // Dialogs carrying FlyEffectDialogScript leave _activeDialogCounter unchanged,
                    // so hiding them alone never causes the hider to fade out.
                    if (dialog.GetComponent<FlyEffectDialogScript>() == null)
                    {
                        ModifyDialogCount(-1);
                    }
                    if (OnDialogHidden != null)
                    {
                        OnDialogHidden();
                    }
                    TriggerHider();
                    if (nextAction != null)
                    {
                        nextAction();
                    }
                    try
                    {
                        if (dialog.GetComponent<DialogScript>() != null)
                            dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                    }
                    ActiveDialog = null;

                    if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                    {
                        Destroy(dialog, 0.1f);
                    }
                    else
                    {
                        // For the kept prelevel popup, disabling the PreLevelCanvas raycaster
                        // stops the parked popup from catching clicks until something enables it
                        // again.
                        if (CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>() != null)
                        {
                            CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>().PreLevelCanvas
                                .GetComponent<GraphicRaycaster>().enabled = false;
                        }
                    }

                };
                DialogOpening = false;
                QueueDialog(item);
            }

        }

        /// <summary>
        /// Same behaviour as the plain branch of HideCurrentLevelDialog: top panel hidden, a
        /// near-instant drop to (0, -1320, 0) queued at once, then the shared teardown once the
        /// queue ends the item.
        /// </summary>
        public void HideCurrentTipsDialog(GameObject dialog, Action nextAction, Action preAction)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    true;
            }
            HideTopPanel();
            MapCanvasManager.UpdateBalancePeriodically = true;
            MapCanvasManager.UpdateGoldPeriodically = true;
            var pos = new Vector3(0, -24, 0) * 55f;
            var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                dialog.transform.MoveTo(pos, 0.01f, EaseType.MiniBackIn));
            item.WaitDuration = 1.8f;
            item.OnAnimationEnded += () =>
            {
                if (dialog.GetComponent<FlyEffectDialogScript>() == null)
                {
                    ModifyDialogCount(-1);
                }
                if (OnDialogHidden != null)
                {
                    OnDialogHidden();
                }
                TriggerHider();
                if (nextAction != null)
                {
                    nextAction();
                }
                try
                {
                    if (dialog.GetComponent<DialogScript>() != null)
                        dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                }
                catch (Exception e)
                {
                    LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                }
                ActiveDialog = null;

                if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                {
                    Destroy(dialog, 0.1f);
                }
                else
                {
                    if (CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>() != null)
                    {
                        CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>().PreLevelCanvas
                            .GetComponent<GraphicRaycaster>().enabled = false;
                    }
                }

            };
            DialogOpening = false;
            QueueDialog(item);
        }

        /// <summary>
        /// Has two modes: with _playScaleAnimation it scales the dialog out directly with DOTween
        /// and bypasses the queue; otherwise it queues the same near-instant drop as the plain
        /// level-dialog path.
        /// </summary>
        public void HideCurrentDialog(GameObject dialog, Action nextAction, Action preAction)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    true;
            }
            HideTopPanel();
            MapCanvasManager.UpdateBalancePeriodically = true;
            MapCanvasManager.UpdateGoldPeriodically = true;
            if (_playScaleAnimation)
            {
                // In scale mode DialogOpening is cleared and MapManager.BackButtonDisabled is set
                // at once, before the tween begins; this method does not set BackButtonDisabled
                // back to false.
                DialogOpening = false;
                MapManager.BackButtonDisabled = true;
                TweenCallback onStart = null;
                TweenCallback onComplete = null;
                // The tween runs on this DialogScript's transform, so in scale mode the dialog
                // must carry a DialogScript or the DOScale call fails.
                var dialogScript = dialog.GetComponent<DialogScript>();
                if (preAction != null)
                {
                    // preAction is wrapped into onStart, which DOTween fires when the tween
                    // actually starts, after FadeDelay, not when HideCurrentDialog is called.
                    onStart += () =>
                    {
                        preAction();
                    };
                }
                onComplete += () =>
               {
                   if (dialog.GetComponent<FlyEffectDialogScript>() == null)
                   {
                       ModifyDialogCount(-1);
                   }
                   if (OnDialogHidden != null)
                   {
                       OnDialogHidden();
                   }
                   TriggerHider();
                   if (nextAction != null)
                   {
                       nextAction();
                   }
                   try
                   {
                       if (dialog.GetComponent<DialogScript>() != null)
                           dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                   }
                   catch (Exception e)
                   {
                       LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                   }
                   ActiveDialog = null;
                   // As in the queued paths, only the map's PrelevelPopup survives; here it also
                   // gets its raycaster disabled and is parked at local y 1000.
                   if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                   {
                       Destroy(dialog, 0.1f);
                   }
                   else
                   {
                       PrelevelDialogScript prelevel = CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>();
                       if (prelevel != null)
                       {
                           prelevel.PreLevelCanvas
                            .GetComponent<GraphicRaycaster>().enabled = false;
                           prelevel.transform.localPosition = new Vector3(0, 1000, 0);
                       }
                   }
               };
                // Scales the dialog to 0 over FadeOutDuration after FadeDelay, eased by
                // FadeOutCurve; onComplete carries the whole teardown, so no QueueDialog call is
                // made and the method returns immediately.
                dialogScript.transform.DOScale(0, FadeOutDuration).SetDelay(FadeDelay).SetEase(FadeOutCurve).OnStart(onStart).OnComplete(onComplete);
                return;
            }
            // Non-scale fallback, the same near-instant drop to (0, -1320, 0) used by the tips and
            // plain level paths.
            var pos = new Vector3(0, -24, 0) * 55f;
            var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                dialog.transform.MoveTo(pos, 0.01f, EaseType.MiniBackIn));
            item.WaitDuration = 1.8f;
            item.OnAnimationEnded += () =>
            {
                if (dialog.GetComponent<FlyEffectDialogScript>() == null)
                {
                    ModifyDialogCount(-1);
                }
                if (OnDialogHidden != null)
                {
                    OnDialogHidden();
                }
                TriggerHider();
                if (nextAction != null)
                {
                    nextAction();
                }
                try
                {
                    if (dialog.GetComponent<DialogScript>() != null)
                        dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                }
                catch (Exception e)
                {
                    LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                }
                ActiveDialog = null;

                if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                {
                    Destroy(dialog, 0.1f);
                }
                else
                {
                    if (CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>() != null)
                    {
                        CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>().PreLevelCanvas
                            .GetComponent<GraphicRaycaster>().enabled = false;
                    }
                }

            };
            DialogOpening = false;
            QueueDialog(item);
        }

        /// <summary>
        /// Same body as HideCurrentTipsDialog; when the dialog carries FlyEffectDialogScript the
        /// counter check in the teardown leaves _activeDialogCounter unchanged.
        /// </summary>
        public void HideFlyEffectDialog(GameObject dialog, Action nextAction, Action preAction)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    true;
            }
            HideTopPanel();
            MapCanvasManager.UpdateBalancePeriodically = true;
            MapCanvasManager.UpdateGoldPeriodically = true;

            var pos = new Vector3(0, -24, 0) * 55f;
            var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                dialog.transform.MoveTo(pos, 0.01f, EaseType.MiniBackIn));
            item.WaitDuration = 1.8f;
            item.OnAnimationEnded += () =>
            {
                if (dialog.GetComponent<FlyEffectDialogScript>() == null)
                {
                    ModifyDialogCount(-1);
                }
                if (OnDialogHidden != null)
                {
                    OnDialogHidden();
                }
                TriggerHider();
                if (nextAction != null)
                {
                    nextAction();
                }
                try
                {
                    if (dialog.GetComponent<DialogScript>() != null)
                        dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                }
                catch (Exception e)
                {
                    LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                }
                ActiveDialog = null;

                if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                {
                    Destroy(dialog, 0.1f);
                }
                else
                {
                    if (CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>() != null)
                    {
                        CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>().PreLevelCanvas
                            .GetComponent<GraphicRaycaster>().enabled = false;
                    }
                }

            };
            DialogOpening = false;
            QueueDialog(item);
        }

        /// <summary>
        /// Only the sign of num counts: ModifyDialogCount(3) adds 1, ModifyDialogCount(-2)
        /// subtracts 1, and 0 does nothing; the counter has no lower bound, and ChangeHiderBg
        /// treats any value at or below 0 as no open dialog.
        /// </summary>
        public void ModifyDialogCount(int num)
        {

            if (num > 0)
            {
                _activeDialogCounter++;
            }
            if (num < 0)
            {
                _activeDialogCounter--;
            }
        }

        /// <summary>
        /// Read-only view of the hider state, which ChangeHiderBg flips as the counter crosses
        /// zero.
        /// </summary>
        public bool HiderActive
        {
            get
            {
                return _hiderActive;
            }
        }

        /// <summary>
        /// Endless coroutine that waits one frame per pass and acts only on transitions: with the
        /// hider off and the counter going 0 to 1 it calls FadeInHiderWindow(1) once; at 2 then 1
        /// nothing changes; when it falls to 0 it calls FadeOutHiderWindow(-1).
        /// </summary>
        private IEnumerator ChangeHiderBg()
        {
            while (true)
            {
                yield return 0;
                // The two checks are mutually exclusive within a pass because each flips
                // _hiderActive, so at most one fade starts per frame.
                if (_hiderActive && _activeDialogCounter <= 0)
                {
                    _hiderActive = false;
                    FadeOutHiderWindow(-1);
                }
                if (!_hiderActive && _activeDialogCounter > 0)
                {
                    _hiderActive = true;
                    FadeInHiderWindow(1);
                }
            }
        }

        /// <summary>
        /// Full-screen variant: it works on ActiveFullDialog, does not call HideTopPanel, resumes
        /// only the balance refresh, always lowers the counter with no FlyEffectDialogScript check,
        /// and re-enables tutorial buttons and the level's animation controller during teardown.
        /// </summary>
        public void HideCurrentFullScreenDialog(GameObject dialog, Action nextAction, Action preAction)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    true;
            }

            MapCanvasManager.UpdateBalancePeriodically = true;
            if (_playScaleAnimation)
            {
                // Unlike HideCurrentDialog, this scale mode neither clears DialogOpening nor sets
                // MapManager.BackButtonDisabled.
                TweenCallback onStart = null;
                TweenCallback onComplete = null;
                var dialogScript = dialog.GetComponent<DialogScript>();
                if (preAction != null)
                {
                    onStart += () =>
                    {
                        preAction();
                    };
                }
                onComplete += () =>
                {
                    ModifyDialogCount(-1);
                    if (OnDialogHidden != null)
                    {
                        OnDialogHidden();
                    }
                    _currentTutorialManager.EnableButtons();
                    if (CurrentLevelManager != null)
                    {
                        if (CurrentLevelManager != null)
                        {
                            // The controller gets HideRequired set to false, then HideIt, then
                            // ShowIt, in that order; this happens only when a level is loaded.
                            CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.HideRequired =
                                false;
                            CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.HideIt();
                        }
                        CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.ShowIt();
                    }
                    TriggerHider();
                    if (nextAction != null)
                    {
                        nextAction();
                    }
                    try
                    {
                        if (dialog.GetComponent<DialogScript>() != null)
                            dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                    }
                    ActiveFullDialog = null;

                    if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                    {
                        Destroy(dialog, 0.1f);
                    }
                    else
                    {
                        // Only the y of the world position is set to 1000, keeping x and z,
                        // whereas HideCurrentDialog sets localPosition in full.
                        Vector3 prevPos = CurrentMapManager.PrelevelPopup.transform.position;
                        prevPos.y = 1000;
                        CurrentMapManager.PrelevelPopup.transform.position = prevPos;
                        if (CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>() != null)
                        {
                            CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>().PreLevelCanvas
                                .GetComponent<GraphicRaycaster>().enabled = false;
                        }
                    }
                };
                // As in HideCurrentDialog, preAction runs when the scale tween starts.
                dialogScript.transform.DOScale(0, FadeOutDuration).SetDelay(FadeDelay).SetEase(FadeOutCurve).OnStart(onStart).OnComplete(onComplete);
                return;
            }
            // The move targets the dialog's own current localPosition over 0.2 s with a 0.2 s
            // WaitDuration, so this item mainly sets when the teardown runs through the queue.
            var item = AnimationQueue.AnimationItemFactory.CreateWaitAllAnimation
                ("hidedialog" + dialog.name + UnityEngine.Random.Range(1, 100),
                dialog.transform.MoveTo(dialog.transform.localPosition, 0.2f, EaseType.BackOut));
            item.WaitDuration = 0.2f;
            item.OnAnimationEnded += () =>
            {
                ModifyDialogCount(-1);
                if (OnDialogHidden != null)
                {
                    OnDialogHidden();
                }
                _currentTutorialManager.EnableButtons();
                if (CurrentLevelManager != null)
                {
                    if (CurrentLevelManager != null)
                    {
                        CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.HideRequired = false;
                        CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.HideIt();
                    }
                    CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.ShowIt();
                }
                TriggerHider();
                if (nextAction != null)
                {
                    nextAction();
                }
                try
                {
                    if (dialog.GetComponent<DialogScript>() != null)
                        dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                }
                catch (Exception e)
                {
                    LogManager.Error(LogTags.DIALOG, "DialogManager > Execution Error, is gameobject destroyed? Message:{0}", e);
                }
                ActiveFullDialog = null;

                if (CurrentMapManager == null || dialog != CurrentMapManager.PrelevelPopup)
                {
                    Destroy(dialog, 0.1f);
                }
                else
                {
                    Vector3 prevPos = CurrentMapManager.PrelevelPopup.transform.position;
                    prevPos.y = 1000;
                    CurrentMapManager.PrelevelPopup.transform.position = prevPos;
                    if (CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>() != null)
                    {
                        CurrentMapManager.PrelevelPopup.GetComponent<PrelevelDialogScript>().PreLevelCanvas
                            .GetComponent<GraphicRaycaster>().enabled = false;
                    }
                }

            };
            // Unlike the other queued paths, DialogOpening is left unchanged here.
            QueueDialog(item);
        }


        /// <summary>
        /// Runs onStart at once, then after a 1 s delay restores input, runs nextAction and destroys
        /// the dialog. It changes neither the dialog counter nor ActiveDialog, and it does not raise
        /// OnDialogHidden.
        /// </summary>
        public void HidePopDialog(GameObject dialog, Action nextAction, Action onStart)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    true;
            }
            MapCanvasManager.UpdateBalancePeriodically = true;
            MapCanvasManager.UpdateGoldPeriodically = true;

            if (onStart != null)
            {
                onStart();
            }
            // Teardown order: tutorial buttons and map touches are restored before nextAction
            // runs, then the dialog is destroyed 0.1 s later.
            var action = new Action(() =>
            {
                _currentTutorialManager.EnableButtons();
                if (CurrentMapManager != null)
                {
                    CurrentMapManager.EnableAllTouches();
                }
                if (nextAction != null)
                {
                    nextAction();
                }
                Destroy(dialog, 0.1f);
            });

            // The delay runs as a coroutine on this DialogManager, so if its GameObject is
            // disabled or destroyed within that second, the action never runs and the dialog is
            // not destroyed here.
            StartCoroutine(DelayThread(1.0f, action));
        }
    }
}
