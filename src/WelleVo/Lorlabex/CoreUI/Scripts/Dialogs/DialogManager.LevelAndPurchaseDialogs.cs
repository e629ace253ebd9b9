/*
 * Builds and shows the level-flow, purchase, reward and notice dialogs of DialogManager, each made
 * from a prefab or from an instance the caller passes in, and wires each one to its close handler,
 * audio manager and UI camera. Three private helpers stage a popup's entrance. Each one turns off
 * booster-canvas raycasts, popup input and the back button, and pauses the board's time goal. It
 * then either queues an animation item through QueueDialog or, on one scale path, starts a DOTween
 * scale directly. When the entrance starts, they raise the dialog count, fire OnDialogDisplayed,
 * set ActiveDialog and optionally call TriggerHider; for a single-part popup, the end of the
 * entrance turns the back button and popup input back on. The quit dialog is kept to one at a time
 * through the _quitDialog field, which its close handler clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.Core.ValueObjects;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.Utils;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    public partial class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Stages a popup through the dialog queue without moving it. The queued item comes from
        /// CreateEmptyAnimation and no tween is attached to popupGo, so its start and end events
        /// run the bookkeeping and release steps at the popup's turn in the queue. Input is locked
        /// now and released in the end handler, which is attached only when bottomGo is null. With
        /// a bottom section, this method does not turn the back button or the popup back on, and it
        /// locks orientation change instead.
        /// </summary>
        private void ShowFlyEffectAnimation(string animationName, GameObject popupGo, GameObject bottomGo = null,
            Action onAnimationStarted = null, bool triggerHider = true, GameObject parentGo = null,
            GameObject landscapeLeaderBoard = null, Action actionBeforeLeaderBoard = null,
            Action actionAfterPopupAnimation = null)
        {
            // Switching off the booster canvas's GraphicRaycaster keeps booster buttons from
            // taking taps while the popup enters. None of the helpers in this file switch it back
            // on.
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    false;
            }

            // The CanvasGroup is optional, and without one the popup stays clickable during its
            // entrance. Clearing both interactable and blocksRaycasts means clicks pass through
            // the popup until an end handler sets both back.
            if (popupGo.GetComponent<CanvasGroup>() != null)
            {
                popupGo.GetComponent<CanvasGroup>().interactable = false;
                popupGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

            if (CurrentLevelManager != null)
            {
                // Pauses the board's time goal while the popup is up. Resuming it belongs to the
                // closing path; the close handler in ShowQuitLevelDialog is one example.
                CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = true;
            }

            MapManager.BackButtonDisabled = true;

            var emptyAnimation = AnimationItemFactory.CreateEmptyAnimation();
            // The caller's start callback is subscribed before the bookkeeping handler below. When
            // handlers run in the order they were added, it is called ahead of the dialog-count
            // change and the ActiveDialog assignment.
            if (onAnimationStarted != null)
            {
                emptyAnimation.OnAnimationStarted +=
                    delegate { onAnimationStarted(); };
            }

            // A non-null bottomGo marks a two-part popup. Only a single-part popup gets an end
            // handler here, and that handler is where the back button and popup input come back
            // and actionAfterPopupAnimation runs.
            if (bottomGo == null)
            {
                emptyAnimation.OnAnimationEnded += delegate
                {
                    MapManager.BackButtonDisabled = false;
                    if (popupGo.GetComponent<CanvasGroup>() != null)
                    {
                        popupGo.GetComponent<CanvasGroup>().interactable = true;
                        popupGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }

                    if (actionAfterPopupAnimation != null)
                    {
                        actionAfterPopupAnimation();
                    }
                };
            }
            else
            {
                // For a two-part popup, screen orientation is frozen while it is shown. A null
                // UiCamera skips the lock.
                if (UiCamera != null)
                {
                    OrientationManager.DisableOrientationChange(UiCamera);
                }
            }

            emptyAnimation.OnAnimationStarted += delegate
            {
                // The dialog is counted as open only when the queue starts it, not when it is
                // queued, so a popup still waiting in the queue adds nothing to the count.
                ModifyDialogCount(1);
                if (OnDialogDisplayed != null)
                    OnDialogDisplayed();
                // With a bottom section, popupGo is only one part of a larger dialog, so the
                // DialogScript is read from its parent. The popup must then be a direct child of
                // the object carrying that script, or ActiveDialog becomes null.
                ActiveDialog = bottomGo == null
                    ? popupGo.GetComponent<DialogScript>()
                    : popupGo.transform.parent.GetComponent<DialogScript>();
                if (triggerHider)
                {
                    TriggerHider();
                }
            };
            // Nothing is shown until QueueDialog reaches this item, and every handler above fires
            // from the queue.
            QueueDialog(emptyAnimation);
        }

        /// <summary>
        /// Drops the popup in from above the screen as a queued wait-all animation. For a two-part
        /// popup, it then starts LeaderBoardAnimation once the drop ends. The input locking and
        /// start bookkeeping match ShowFlyEffectAnimation.
        /// </summary>
        private void ShowPopupLevelAnimation(string animationName, GameObject popupGo, GameObject bottomGo = null,
            Action onAnimationStarted = null, bool triggerHider = true, GameObject parentGo = null,
            GameObject landscapeLeaderBoard = null, Action actionBeforeLeaderBoard = null,
            Action actionAfterPopupAnimation = null)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    false;
            }

            if (popupGo.GetComponent<CanvasGroup>() != null)
            {
                popupGo.GetComponent<CanvasGroup>().interactable = false;
                popupGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = true;
            }

            var go = popupGo.transform;
            // The start height scales with camera size: orthographicSize 5 gives y = 5 * 60 + 900
            // = 1200, and 6.4 gives 1284. UiCamera is read here without a null check, so it must
            // be set before this call.
            var startPos = new Vector3(0, UiCamera.orthographicSize * 60 + 900, 0);
            // The drop is built by Auto.MoveFrom from the start point, lasting 0.4 s with BackOut
            // easing, and the item's WaitDuration is then set to 1.4 s.
            var aniItem = AnimationItemFactory.CreateWaitAllAnimation(animationName,
                Auto.MoveFrom(go, startPos, 0.4f, EaseType.BackOut));
            aniItem.WaitDuration = 1.4f;
            if (onAnimationStarted != null)
            {
                aniItem.OnAnimationStarted += delegate { onAnimationStarted(); };
            }

            MapManager.BackButtonDisabled = true;

            // A single-part popup gets its back button, input and actionAfterPopupAnimation back
            // in the end handler, exactly as in ShowFlyEffectAnimation.
            if (bottomGo == null)
            {
                aniItem.OnAnimationEnded += delegate
                {
                    MapManager.BackButtonDisabled = false;
                    if (popupGo.GetComponent<CanvasGroup>() != null)
                    {
                        popupGo.GetComponent<CanvasGroup>().interactable = true;
                        popupGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }

                    if (actionAfterPopupAnimation != null)
                    {
                        actionAfterPopupAnimation();
                    }
                };
            }
            else
            {
                if (UiCamera != null)
                {
                    OrientationManager.DisableOrientationChange(UiCamera);
                }

                // StartCoroutine is needed because LeaderBoardAnimation is an iterator. It is
                // started only after the drop-in ends, so work on the bottom section begins after
                // the top section has arrived. It receives the bottom section, the landscape
                // leaderboard and actionBeforeLeaderBoard.
                aniItem.OnAnimationEnded += delegate
                {
                    StartCoroutine(LeaderBoardAnimation(bottomGo, landscapeLeaderBoard, actionBeforeLeaderBoard));
                };
            }

            aniItem.OnAnimationStarted += delegate
            {
                ModifyDialogCount(1);
                if (OnDialogDisplayed != null)
                    OnDialogDisplayed();
                ActiveDialog = bottomGo == null
                    ? popupGo.GetComponent<DialogScript>()
                    : popupGo.transform.parent.GetComponent<DialogScript>();
                if (triggerHider)
                {
                    TriggerHider();
                }
            };
            QueueDialog(aniItem);
        }

        /// <summary>
        /// Grows the popup into place. When _playScaleAnimation is set it uses a direct DOTween
        /// scale; otherwise it queues a scale-from-zero item. The tween is never passed to
        /// QueueDialog, so it does not wait for earlier queued dialogs, and for a two-part popup it
        /// runs actionBeforeLeaderBoard on completion. The queued path waits its turn and starts
        /// LeaderBoardAnimation instead.
        /// </summary>
        private void ShowPopupScaleAnimation(string animationName, GameObject popupGo, GameObject bottomGo = null,
            Action onAnimationStarted = null, bool triggerHider = true, GameObject parentGo = null,
            GameObject landscapeLeaderBoard = null, Action actionBeforeLeaderBoard = null,
            Action actionAfterPopupAnimation = null)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled =
                    false;
            }

            if (popupGo.GetComponent<CanvasGroup>() != null)
            {
                popupGo.GetComponent<CanvasGroup>().interactable = false;
                popupGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = true;
            }

            if (_playScaleAnimation)
            {
                MapManager.BackButtonDisabled = true;

                // Both callbacks start as null and are built with +=, which combines delegates
                // onto null. Each one ends up holding only the pieces that apply to this popup.
                TweenCallback onStart = null;
                TweenCallback onComplete = null;
                // popupGo must carry a DialogScript on this path, because that script's transform
                // is tweened without a null check.
                var dialog = popupGo.GetComponent<DialogScript>();

                // The caller's start callback is wrapped first into onStart, and the bookkeeping
                // handler is combined after it. When onStart fires, the callback therefore runs
                // before the dialog count changes.
                onStart += delegate
                {
                    if (onAnimationStarted != null)
                    {
                        onAnimationStarted();
                    }
                };
                if (bottomGo == null)
                {
                    onComplete += delegate
                    {
                        MapManager.BackButtonDisabled = false;
                        if (popupGo.GetComponent<CanvasGroup>() != null)
                        {
                            popupGo.GetComponent<CanvasGroup>().interactable = true;
                            popupGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                        }

                        if (actionAfterPopupAnimation != null)
                        {
                            actionAfterPopupAnimation();
                        }
                    };
                }
                else
                {
                    if (UiCamera != null)
                    {
                        OrientationManager.DisableOrientationChange(UiCamera);
                    }

                    // For a two-part popup, the tween's completion runs actionBeforeLeaderBoard
                    // directly with no LeaderBoardAnimation, and neither the back button nor popup
                    // input is restored here.
                    if (actionBeforeLeaderBoard != null)
                    {
                        onComplete += delegate { actionBeforeLeaderBoard(); };
                    }
                }

                onStart += delegate
                {
                    ModifyDialogCount(1);
                    if (OnDialogDisplayed != null)
                        OnDialogDisplayed();
                    ActiveDialog = bottomGo == null
                        ? popupGo.GetComponent<DialogScript>()
                        : popupGo.transform.parent.GetComponent<DialogScript>();
                    if (triggerHider)
                    {
                        TriggerHider();
                    }
                };
                // The scale goes to Vector3.one over FadeInDuration, after FadeDelay, following
                // FadeInCurve. OnStart fires once the delay has passed, so the dialog count and
                // ActiveDialog change only when the growth begins.
                dialog.transform.DOScale(Vector3.one, FadeInDuration).SetDelay(FadeDelay).SetEase(FadeInCurve)
                    .OnStart(onStart).OnComplete(onComplete);
            }
            else
            {
                var go = popupGo.transform;
                // The queued item scales from (0,0,0) over 0.4 s with BackOut easing, the same
                // timing and 1.4 s WaitDuration as the drop-in in ShowPopupLevelAnimation.
                var fromScale = new Vector3(0, 0, 0);
                var aniItem = AnimationItemFactory.CreateWaitAllAnimation(animationName,
                    Auto.ScaleFrom(go, fromScale, 0.4f, EaseType.BackOut));
                aniItem.WaitDuration = 1.4f;
                if (onAnimationStarted != null)
                {
                    aniItem.OnAnimationStarted += delegate { onAnimationStarted(); };
                }

                MapManager.BackButtonDisabled = true;

                if (bottomGo == null)
                {
                    aniItem.OnAnimationEnded += delegate
                    {
                        MapManager.BackButtonDisabled = false;
                        if (popupGo.GetComponent<CanvasGroup>() != null)
                        {
                            popupGo.GetComponent<CanvasGroup>().interactable = true;
                            popupGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                        }

                        if (actionAfterPopupAnimation != null)
                        {
                            actionAfterPopupAnimation();
                        }
                    };
                }
                else
                {
                    if (UiCamera != null)
                    {
                        OrientationManager.DisableOrientationChange(UiCamera);
                    }

                    aniItem.OnAnimationEnded += delegate
                    {
                        StartCoroutine(LeaderBoardAnimation(bottomGo, landscapeLeaderBoard, actionBeforeLeaderBoard));
                    };
                }

                aniItem.OnAnimationStarted += delegate
                {
                    ModifyDialogCount(1);
                    if (OnDialogDisplayed != null)
                        OnDialogDisplayed();
                    ActiveDialog = bottomGo == null
                        ? popupGo.GetComponent<DialogScript>()
                        : popupGo.transform.parent.GetComponent<DialogScript>();
                    if (triggerHider)
                    {
                        TriggerHider();
                    }
                };
                QueueDialog(aniItem);
            }
        }

        /// <summary>
        /// Opens the pre-level dialog for a level unless the gift-package check takes over first.
        /// The dialog's top section drops in through ShowPopupLevelAnimation, and its bottom
        /// section goes with the landscape high scores to LeaderBoardAnimation. The outer dialog
        /// starts non-interactive, and only the delegates handed over here turn its input back on.
        /// </summary>
        public void ShowPrelevelDialog(Level level, Action actionToPerformOnOk, Action actionOnClose,
            List<BoosterType> selectedInGameBoosters = null, bool forceShow = false)
        {
            // Both purchase counters are zeroed every time the pre-level dialog is requested, even
            // when the gift check below returns early.
            SdkPayConfig.Buy_ProductID_extramove_Count = 0;
            SdkPayConfig.Buy_ProductID_movebomb_Count = 0;

            // Unless forceShow is set, the gift check may take over, and the method then returns.
            // The callback it receives re-enters with a SoftClone of the booster list and
            // forceShow false, so a re-entry runs the gift check again rather than skipping it.
            if (!forceShow && GiftPackageData.Instance.CheckOpenGiftPackageByLevelFailure(level, delegate
            {
                ShowPrelevelDialog(level, actionToPerformOnOk, actionOnClose,
                    selectedInGameBoosters.SoftClone(), false);
            }))
            {
                return;
            }

            if (UiCamera != null)
            {
                OrientationManager.DisableOrientationChange(UiCamera);
            }

            // The prefab is loaded from Resources on first use and kept in the field for later
            // calls.
            if (PrelevelDialogPrefab == null)
            {
                PrelevelDialogPrefab = Resources.Load("Prefabs/Dialog/PrelevelDialogPrefab") as GameObject;
            }

            // Level taps on the map are switched off so the map does not respond behind the
            // dialog. This method does not switch them back on.
            if (CurrentMapManager != null)
            {
                CurrentMapManager.CurrentTouchManager.DisableLevelSelection();
            }

            var preLevelDialog = PrepareForShow(PrelevelDialogPrefab);
            var prelevelDialogScript = preLevelDialog.GetComponent<PrelevelDialogScript>();

            // The stars already won come from saved per-level data looked up by level number, and
            // are passed to ArrangePopup alongside the level itself.
            var userLevelData = UserLevelDataHelper.GetDataOfLevel(level.LevelNo);

            prelevelDialogScript.CurrentDialogManager = this;
            prelevelDialogScript.PreLevelCanvas = DialogCanvas;
            prelevelDialogScript.ArrangePopup(level, userLevelData.StarsWon, level.LevelNo, actionToPerformOnOk,
                actionOnClose, UiCamera, selectedInGameBoosters);
            if (actionOnClose != null)
            {
                prelevelDialogScript.OnCancelButtonClickedEvents += actionOnClose;
            }

            // Closing uses HideCurrentLevelDialog, unlike the other dialogs here, which use
            // HideCurrentDialog or HideCurrentFullScreenDialog.
            prelevelDialogScript.CloseMethod += HideCurrentLevelDialog;

            // Only interactable is cleared here, so the dialog still blocks raycasts while it
            // cannot be used. The delegates below set both flags back on.
            if (prelevelDialogScript.GetComponent<CanvasGroup>() != null)
            {
                prelevelDialogScript.GetComponent<CanvasGroup>().interactable = false;
            }

            prelevelDialogScript.CurrentAudioManager = CurrentAudioManager;
            prelevelDialogScript.HighScorePanel.CurrentAudioManager = CurrentAudioManager;

            var parentGoLandscape = prelevelDialogScript.ParentGO;
            var landscapeHighScore = prelevelDialogScript.LandscapeHighScores.gameObject;
            // TopSection is the moving popup and Bottom the bottom section, so when the entrance
            // starts, ActiveDialog is taken from TopSection's parent.
            ShowPopupLevelAnimation("preleveldialog", prelevelDialogScript.TopSection,
                prelevelDialogScript.Bottom, null, true,
                parentGoLandscape, landscapeHighScore, delegate
                {
                    // Passed as actionBeforeLeaderBoard. Along with the next delegate, it is the
                    // only place where the outer dialog's input comes back on, and the landscape
                    // bar is arranged first.
                    prelevelDialogScript.ArrangeLandscapeBarPosition(false);
                    if (prelevelDialogScript.GetComponent<CanvasGroup>() != null)
                    {
                        prelevelDialogScript.GetComponent<CanvasGroup>().interactable = true;
                        prelevelDialogScript.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }
                }, delegate
                {
                    prelevelDialogScript.ArrangeLandscapeBarPosition(false);
                    if (prelevelDialogScript.GetComponent<CanvasGroup>() != null)
                    {
                        prelevelDialogScript.GetComponent<CanvasGroup>().interactable = true;
                        prelevelDialogScript.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }

                    // Only the z of the top section's world position is cleared; x and y stay
                    // where they are.
                    var pos = prelevelDialogScript.TopSection.transform.position;
                    pos.z = 0;
                    prelevelDialogScript.TopSection.transform.position = pos;
                });
        }

        /// <summary>
        /// Runs action after 0.4 s of scaled game time. Calling this method by itself does nothing,
        /// so it must be passed to StartCoroutine, and a null action throws when the wait ends.
        /// </summary>
        public IEnumerator ShowPrelevelDialog_delay(Action action)
        {
            yield return new WaitForSeconds(0.4f);
            action.Invoke();
        }

        /// <summary>
        /// Shows a prize dialog from an instance the caller already holds. PrepareForShow is
        /// therefore not called, unlike for the prefab-based dialogs.
        /// </summary>
        public void ShowPrizeDialog(Action onCancelClicked, LuckyDrawClass info, SalePackage salePackage, string code,
            string url, GameObject prizeDialog)
        {
            var prizeDialogScript = prizeDialog.GetComponent<PrizeDialogScript>();
            prizeDialogScript.ArrangePopup(onCancelClicked, UiCamera, info, salePackage, code, url);
            prizeDialogScript.CloseMethod += HideCurrentDialog;
            prizeDialogScript.CurrentDialogManager = this;
            prizeDialogScript.CurrentAudioManager = CurrentAudioManager;

            var parentGo = prizeDialogScript.ParentGO;

            ShowPopupAnimation("ShowPrize", prizeDialog, null, null, true, parentGo);
        }

        /// <summary>
        /// Shows the purchase confirmation and plays the money sound when its entrance starts. The
        /// prefab is loaded from Resources on first use.
        /// </summary>
        public void ShowPurchaseCompletedDialog(Action onOkClicked, Action onCancelClicked,
            string msgTextCode = "str121", int addCoins = 0)
        {
            LogManager.Debug(LogTags.DIALOG, "DialogManager > ShowPurchaseCompletedDialog");
            if (PurchaseCompletedDialogPrefab == null)
            {
                PurchaseCompletedDialogPrefab =
                    Resources.Load("Prefabs/Dialog/PurchaseCompletedDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(PurchaseCompletedDialogPrefab);
            var purchaseCompletedDialog = dialog.GetComponent<ConfirmDialogScript>();
            purchaseCompletedDialog.ArrangePopup(onOkClicked, onCancelClicked, UiCamera);
            purchaseCompletedDialog.CloseMethod += HideCurrentDialog;

            // Only the default key with a positive coin count gets the number written in: for
            // addCoins 250, the translated text has {s0} replaced by "250". Any other key, or the
            // default key with addCoins of 0 or less, goes through SetWithExpanding instead.
            if (msgTextCode.Equals("str121") && addCoins > 0)
            {
                var msgStr = TranslationHelper.Instance.GetTextValue("str121");
                msgStr = msgStr.Replace("{s0}", "" + addCoins);
                purchaseCompletedDialog.Message.text = msgStr;
            }
            else
            {
                purchaseCompletedDialog.Message.SetWithExpanding(msgTextCode, 0, true);
            }

            purchaseCompletedDialog.CurrentAudioManager = CurrentAudioManager;

            var parentGo = purchaseCompletedDialog.ParentGO;
            // The sound callback reads CurrentAudioManager without a null check, so it must be set
            // by the time the entrance starts.
            ShowPopupAnimation("purchasecompleted", dialog, null, delegate
            {
                CurrentAudioManager.PlayShortAudioEffect(
                    ShortAudioEffectType.PurchaseMoney);
            }, true, parentGo);
        }

        /// <summary>
        /// Shows a purchase failure, with the title and continue-button text taken from translation
        /// keys. PurchaseFailedDialogPrefab is used as it stands, with no Resources load, so it
        /// must already be assigned.
        /// </summary>
        public void ShowPurchaseFailedDialog(Action onOkClicked, Action onCancelClicked, string msg = "")
        {
            var dialog = PrepareForShow(PurchaseFailedDialogPrefab);
            var purchaseFailedDialog = dialog.GetComponent<ConfirmDialogScript>();
            purchaseFailedDialog.ArrangePopup(onOkClicked, onCancelClicked, UiCamera);
            purchaseFailedDialog.CloseMethod += HideCurrentDialog;

            // Empty messages, and messages containing "IAP" or "iap", are replaced with the
            // translated text for key str118. The match is case-sensitive, so a message containing
            // only "Iap" is shown as it is. msg must not be null, because Equals is called on it.
            if (msg.Equals(string.Empty) || msg.Contains("IAP") || msg.Contains("iap"))
            {
                msg = TranslationHelper.Instance.GetTextValue("str118");
            }

            purchaseFailedDialog.Message.text = msg;
            purchaseFailedDialog.Title.SetWithExpanding("shopBuyError", 0, true);
            purchaseFailedDialog.OkButtonText.SetWithExpanding("strCont", 0, true);
            purchaseFailedDialog.CurrentAudioManager = CurrentAudioManager;

            var parentGo = purchaseFailedDialog.ParentGO;
            ShowPopupAnimation("purchasefailed", dialog, null, null, true, parentGo);
        }

        /// <summary>
        /// Shows the in-level quit prompt, or the application-quit prompt when isApplicationQuit is
        /// set, then reports the game as paused.
        /// </summary>
        public void ShowQuitLevelDialog(Action onReplayClicked, Action onQuitClicked, Action onCancelClicked,
            bool isApplicationQuit = false)
        {
            // Only one quit dialog can exist at a time. While _quitDialog is set, a further call
            // returns without showing anything or registering its callbacks, and the close handler
            // below clears the field.
            if (_quitDialog != null)
            {
                return;
            }

            if (QuitLevelDialogPrefab == null)
            {
                QuitLevelDialogPrefab = Resources.Load("Prefabs/Dialog/QuitLevelDialogPrefab") as GameObject;
            }

            var quitDialog = PrepareForShow(QuitLevelDialogPrefab);
            var quitDialogScript = quitDialog.GetComponent<QuitDialogScript>();
            quitDialogScript.SetSoundState();
            quitDialogScript.setReplayBtn();
            quitDialogScript.CancelButton.text =
                TranslationHelper.Instance.GetTextValue("CancelButtonText");
            quitDialogScript.OkButton.text = TranslationHelper.Instance.GetTextValue("OkButtonText");
            quitDialogScript.Title.text = TranslationHelper.Instance.GetTextValue("strQuitLevelTitle");
            // onQuitClicked is attached to both the OK event and OnQuitAction, so either of those
            // events reaches it.
            quitDialogScript.OnOkButtonClickedEvents += onQuitClicked;
            quitDialogScript.OnQuitAction += onQuitClicked;
            quitDialogScript.OnReplayAction += onReplayClicked;
            quitDialogScript.CurrentLevelManager = CurrentLevelManager;
            if (onCancelClicked != null)
            {
                quitDialogScript.OnCancelButtonClickedEvents += onCancelClicked;
            }

            if (UiCamera != null)
            {
                quitDialogScript.DialogCanvas.GetComponent<Canvas>().worldCamera = UiCamera;
            }

            // The close handlers are added in this order: hide the dialog, then clear _quitDialog
            // so a later call can open a new one, then, for an in-level quit only, resume the time
            // goal.
            quitDialogScript.CloseMethod += HideCurrentDialog;
            quitDialogScript.CloseMethod += delegate { _quitDialog = null; };
            // An application quit leaves the time goal paused on close, sets the title, OK text
            // and message from other translation keys, and disables QuitButtonActionImage.
            if (!isApplicationQuit)
            {
                quitDialogScript.CloseMethod += delegate
                {
                    if (CurrentLevelManager != null)
                    {
                        CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = false;
                    }
                };
            }
            else
            {
                quitDialogScript.Title.SetWithExpanding("strQuit", 0, true);
                quitDialogScript.OkButtonText.SetWithExpanding("strQuit2", 0, true);
                quitDialogScript.Message.SetWithExpanding("str316", 0, true);
                quitDialogScript.QuitButtonActionImage.enabled = false;
            }


            quitDialogScript.CurrentAudioManager = CurrentAudioManager;

            // _quitDialog is set before the animation is requested, so a second call made while
            // this dialog is still waiting to appear is already rejected.
            _quitDialog = quitDialog;
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = true;
            }

            var parentGo = quitDialogScript.ParentGO;
            ShowPopupAnimation("quitlevel", quitDialog, null, null, true, parentGo);

            // Both pause hooks are called as soon as the dialog has been set up and its animation
            // requested, not when it actually appears.
            Alronor.AB_SDK.PauseGame();
            SdkAndroid.onGamePause();
        }

        /// <summary>
        /// Shows a rank reward popup. The model, title, content and reward text go straight to the
        /// dialog's ArrangePopup, and the manager is handed over through mCurrentDialogManager.
        /// </summary>
        public void ShowRankGetRewardPopDialog(int model, string title, string content, string rewardString,
            Action onOkClick)
        {
            var dialog = PrepareForShow(RankGetRewardPopDialogPrefab);
            var rewardDialog = dialog.GetComponent<RankGetGiftRewardDialog>();
            rewardDialog.ArrangePopup(model, title, content, rewardString, UiCamera, onOkClick);
            rewardDialog.CloseMethod += HideCurrentDialog;
            rewardDialog.mCurrentDialogManager = this;
            rewardDialog.CurrentAudioManager = CurrentAudioManager;

            var parentGo = rewardDialog.ParentGO;
            ShowPopupAnimation("ShowRankGetRewardPopDialog", dialog, null, null, true, parentGo);
        }

        public void ShowRateUsDialog(Action postButtonClicked, Action onCancelButtonClicked)
        {
            LogManager.Debug(LogTags.DIALOG, "DialogManager > Rate Button Clicked");
            var dialog = PrepareForShow(RateUsDialogPrefab);
            var rateUsDialog = dialog.GetComponent<RateUsDialogScript>();
            rateUsDialog.ArrangePopup(postButtonClicked, onCancelButtonClicked, UiCamera);
            rateUsDialog.CloseMethod += HideCurrentDialog;
            rateUsDialog.CurrentAudioManager = CurrentAudioManager;

            var parentGo = rateUsDialog.ParentGO;
            ShowPopupAnimation("rateus", dialog, null, null, true, parentGo);
        }

        /// <summary>
        /// Both red-rank dialogs pair ShowFullScreenPopupAnimation with
        /// HideCurrentFullScreenDialog, whereas the popup dialogs here close through
        /// HideCurrentDialog.
        /// </summary>
        public void ShowRedRankDialog(Action onOkClick)
        {
            var dialog = PrepareForShow(RedRankDialogPrefab);
            var intro = dialog.GetComponent<RedCraftDialog>();
            intro.CloseMethod += HideCurrentFullScreenDialog;
            intro.CurrentAudioManager = CurrentAudioManager;
            intro.ArrangePopup(UiCamera, this, onOkClick);

            var parentGo = intro.ParentGO;
            ShowFullScreenPopupAnimation("ShowRedRankDialog", dialog, null, null, true, parentGo, null, null, null,
                true, false);
        }

        public void ShowRedResultDialog(Level currentLevel, Action onOkClick)
        {
            var dialog = PrepareForShow(RedRankResultDialogPrefab);
            var intro = dialog.GetComponent<RedCraftResultDialog>();

            intro.ArrangePopup(currentLevel, UiCamera, onOkClick);
            intro.CloseMethod += HideCurrentFullScreenDialog;
            intro.CurrentDialogManager = this;
            intro.CurrentAudioManager = CurrentAudioManager;

            var parentGo = intro.ParentGO;
            ShowFullScreenPopupAnimation("ShowIamWinnerGameResultDialog", dialog, null, null, true, parentGo, null,
                null, null, true, false);
        }

        /// <summary>
        /// Returns at once, with the setup running inside a coroutine on this component, so the
        /// DialogManager's GameObject must be active for StartCoroutine to run it.
        /// </summary>
        public void ShowReloginDialog(Action onOkClick)
        {
            StartCoroutine(ShowReloginDialogOnReady(onOkClick));
        }

        /// <summary>
        /// Sets the dialog up right away; the single yield only makes this a coroutine.
        /// </summary>
        private IEnumerator ShowReloginDialogOnReady(Action onOkClick)
        {
            var dialog = PrepareForShow(ReloginDailogPrefab);
            var reloginDialog = dialog.GetComponent<ReloginDailogScript>();
            reloginDialog.ArrangePopup(UiCamera, onOkClick, null);
            reloginDialog.CloseMethod += HideCurrentDialog;
            reloginDialog.CurrentAudioManager = CurrentAudioManager;

            var parentGo = reloginDialog.ParentGO;
            ShowPopupAnimation("Relogin", dialog, null, null, true, parentGo);

            yield return null;
        }

        /// <summary>
        /// Shows the rewards dialog with no entrance animation and no queue, and returns its script
        /// to the caller. None of the animation helpers is called, so this method raises the dialog
        /// count itself.
        /// </summary>
        public RewardsDialogScript ShowRewardsDialog(Action<RewardsDialogScript> onOkayClicked, bool showCloseBtn)
        {
            // A click sound plays only when an audio manager is present.
            if (CurrentAudioManager != null)
                CurrentAudioManager.PlayShortAudioEffect(
                    ShortAudioEffectType.ButtonClickClip);

            if (RewardDialogPrefab == null)
            {
                RewardDialogPrefab = Resources.Load("Prefabs/Dialog/RewardDialogPrefab") as GameObject;
            }

            var rewardsDialog = PrepareForShow(RewardDialogPrefab);
            var rewardsDialogScript = rewardsDialog.GetComponent<RewardsDialogScript>();
            rewardsDialogScript.DialogCanvas.worldCamera = UiCamera;
            rewardsDialogScript.CloseMethod += HideCurrentDialog;
            rewardsDialogScript.CurrentAudioManager = CurrentAudioManager;
            rewardsDialogScript.CurrentDialogManager = this;
            rewardsDialogScript.Init(onOkayClicked, showCloseBtn);
            // CurrentMapManager is used here without the null check found in ShowPrelevelDialog,
            // so this method must only be called while a map manager is set.
            CurrentMapManager.CurrentTouchManager.DisableLevelSelection();
            // The count goes up at once because there is no start event to raise it later.
            // ActiveDialog and OnDialogDisplayed are left untouched on this path.
            ModifyDialogCount(1);
            return rewardsDialogScript;
        }
    }
}
