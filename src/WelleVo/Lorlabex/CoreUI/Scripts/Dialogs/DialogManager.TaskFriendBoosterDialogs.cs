/*
 * Builds and queues the task, activity, friend and booster dialogs of DialogManager. Most Show
 * methods run the same steps: load the prefab from Resources if its field is still null,
 * instantiate it through PrepareForShow, read the dialog component, pass callbacks and the UI
 * camera through ArrangePopup, subscribe a hide method to CloseMethod, share the audio manager,
 * then queue it with ShowPopupAnimation or ShowFullScreenPopupAnimation. The ask dialogs share the
 * _askForHelpActiveShown and _askForLiveActiveShown flags. CheckAsk4Live fills _friendDatas, and
 * ShowAsk4LiveDialog reads it, so the check must run and return true first. The buy-booster
 * dialogs can close and reopen themselves around a balance top-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using net.pomelo;
using Newtonsoft.Json;
using FendeNor.Lorlabex.Core;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    public partial class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Shows the new-player task dialog from the data already held in NPlayer.Instance.NewTask.
        /// Unlike ShowNewTaskDialogOnReady, it makes no request and checks nothing, so NewTask and
        /// its activityNewbieTaskList must already be set; the log line reads the list's Count.
        /// </summary>
        public void ShowNewTaskDialog(
            Action buttonClicked,
            Action onCancelClicked, bool isMapScene = false, int requiredAmount = 0)
        {
            // The prefab is loaded once and cached in the field, so later calls reuse it.
            if (NewTaskDialogPrefab == null)
            {
                NewTaskDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "NewPlayerTaskDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(NewTaskDialogPrefab);


            var newTask = NPlayer.Instance.NewTask;
            var taskDialog = dialog.GetComponent<NewPlayerTaskDialog>();
            taskDialog.Task = newTask.activityNewbieTaskList;
            taskDialog.TaskRecords = newTask.newbieTaskRecords;
            // NPlayer gets the same list references the dialog holds, so other code reading Tasks
            // and TaskRecords sees the lists this dialog shows.
            NPlayer.Instance.Tasks = taskDialog.Task;
            NPlayer.Instance.TaskRecords = taskDialog.TaskRecords;
            Debug.Log("TaskList:=================" + newTask.activityNewbieTaskList.Count);
            taskDialog.ArrangePopup(UiCamera, this, onCancelClicked);
            // The full-screen hide method is used here because the dialog is queued with the
            // full-screen animation below.
            taskDialog.CloseMethod += HideCurrentFullScreenDialog;
            taskDialog.CurrentAudioManager = this.CurrentAudioManager;
            var dialogGo = taskDialog.ParentGO;


            // The final argument is an empty callback, so nothing extra runs when the animation
            // completes.
            ShowFullScreenPopupAnimation(
                "NewPlayerTaskDialog",
                dialog,
                null,
                null,
                true, dialogGo, null, null, () => { });
        }

    

        /// <summary>
        /// Coroutine that fetches the new-player task data from the server and shows the task
        /// dialog only if the reply holds tasks. It yields once and ends at once. The request's
        /// callbacks run whenever the reply arrives, and the coroutine does not wait for them.
        /// </summary>
        private IEnumerator ShowNewTaskDialogOnReady(
            Action buttonClicked,
            Action onCancelClicked, bool isMapScene = false, int requiredAmount = 0)
        {
            if (NewTaskDialogPrefab == null)
            {
                NewTaskDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "NewPlayerTaskDialogPrefab") as GameObject;
            }
            // Takes two callbacks: the first gets the raw JSON reply, and the second runs when the
            // request fails.
            PomeloHelper.GetNewTask(Constants.NewTask, Constants.Channel, result => {

                // The reply replaces NPlayer.Instance.NewTask even when it has no tasks, so
                // ShowNewTaskDialog afterwards sees this latest data.
                NPlayer.Instance.NewTask = JsonConvert.DeserializeObject<NewPlayerTask>(result);
                var newTask = NPlayer.Instance.NewTask;

                // A null object, a null list and an empty list all take the "NoCheckActivity" tip
                // branch. For example, a reply whose list holds 0 items shows no dialog.
                if (newTask != null && newTask.activityNewbieTaskList != null && newTask.activityNewbieTaskList.Count > 0)
                {
                    var dialog = PrepareForShow(NewTaskDialogPrefab);

                    var taskDialog = dialog.GetComponent<NewPlayerTaskDialog>();
                    taskDialog.Task = newTask.activityNewbieTaskList;
                    taskDialog.TaskRecords = newTask.newbieTaskRecords;
                    NPlayer.Instance.Tasks = taskDialog.Task;
                    NPlayer.Instance.TaskRecords = taskDialog.TaskRecords;
                    Debug.Log("TaskList:=================" + newTask.activityNewbieTaskList.Count);
                    taskDialog.ArrangePopup(UiCamera, this, onCancelClicked);
                    taskDialog.CloseMethod += HideCurrentFullScreenDialog;
                    taskDialog.CurrentAudioManager = this.CurrentAudioManager;
                    var dialogGo = taskDialog.ParentGO;

                    ShowFullScreenPopupAnimation(
                        "NewPlayerTaskDialog",
                        dialog,
                        null,
                        null,
                        true, dialogGo, null, null, () => { });
                }
                else
                {
                    ShowTips(TranslationHelper.Instance.GetTextValue("NoCheckActivity"));
                }
                // Runs after either branch of the success callback. The failure callback below
                // never calls it.
                LoadingMask.Instance.PausePlay();
            }, () => {
                // On a failed request, the player sees a network tip and nothing else is changed.
                ShowTips(TranslationHelper.Instance.GetTextValue("strCheckNetwork"));
                Debug.Log("ShowActivitiesDialogOnReady url err");
            });

            yield return null;
        }

        /// <summary>
        /// Shows the activity rank dialog full-screen. It does not load the prefab on demand, so
        /// ActivityRankDialogPrefab must already be assigned.
        /// </summary>
        public void ShowActivityRankDialog(
            Action onOkClick)

        {

            var dialog =
                PrepareForShow(
                    ActivityRankDialogPrefab);

            var activityRankDialog = dialog.GetComponent<ActivityRankDialog>();
            activityRankDialog.CloseMethod += HideCurrentFullScreenDialog;
            activityRankDialog.CurrentAudioManager = this.CurrentAudioManager;
            activityRankDialog.ArrangePopup(UiCamera,this, onOkClick);
            var dialogGo = activityRankDialog.ParentGO;
            ShowFullScreenPopupAnimation(
                        "ShowActivityRankDialog",
                        dialog,
                        null,
                        null, true, dialogGo, null, null, null);
        }

        /// <summary>
        /// Shows the activity reward popup and passes status straight through to the dialog's
        /// ArrangePopup. ActivityRankRewardDialogPrefab must already be assigned, because there is
        /// no Resources fallback here.
        /// </summary>
        public void ShowActivityRewardDialog(
            int status,
             Action onOkClick)

        {

            var dialog =
                PrepareForShow(
                    ActivityRankRewardDialogPrefab);

            var activityRewardDialog = dialog.GetComponent<CheckActivityRewardPopDialog>();
            // Arranges the popup before CloseMethod and the manager reference are set, unlike most
            // methods in this class.
            activityRewardDialog.ArrangePopup(UiCamera, onOkClick, status);
            activityRewardDialog.CloseMethod += HideCurrentDialog;
            activityRewardDialog.CurrentDialogManager = this;
            activityRewardDialog.CurrentAudioManager = this.CurrentAudioManager;
            var dialogGo = activityRewardDialog.ParentGO;

            ShowPopupAnimation(
                "ShowActivityRewardDialog",
                dialog,
                null,
                null, true, dialogGo, null, null, null);
        }

        /// <summary>
        /// Shows the add-friend popup and hands both callbacks to the dialog script. The dialog
        /// gets a reference back to this manager.
        /// </summary>
        public void ShowAddFriendDialog(
            Action buttonClicked,
            Action onCancelClicked)

        {
            if (AddFriendDialogPrefab == null)
            {
                AddFriendDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "AddFriendDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(AddFriendDialogPrefab);


            var dialogHelper = dialog.GetComponent<AddFriendDialogScript>();
            dialogHelper.ArrangePopup(UiCamera, buttonClicked, onCancelClicked);
            dialogHelper.CloseMethod += HideCurrentDialog;
            dialogHelper.CurrentAudioManager = this.CurrentAudioManager;
            dialogHelper.CurrentDialogManager = this;
            var dialogGo = dialogHelper.ParentGO;
            // The queue name is kept as "ShareExchangeCode" even though it is the add-friend
            // dialog.
            ShowPopupAnimation(
                "ShareExchangeCode",
                dialog,
                null,
                null, true, dialogGo, null, null, null);
        }

        /// <summary>
        /// When NetworkHelper.CanConnect() is true, it returns without showing anything. Only the
        /// offline case makes UI: the no-connection dialog, which gets onCancelClicked. It does not
        /// call ShowAskForHelpDialogReal.
        /// </summary>
        public void ShowAskForHelpDialog(
            System.Action<FriendData[], HelpType> onSendClickHandler,
            Action onCancelClicked, string title, HelpType mainHelpType = HelpType.AskLife)
        {
            if (NetworkHelper.CanConnect())
                return;
            ShowNoConnectionDialog(onCancelClicked);
        }
        /// <summary>
        /// Shows the ask-for-help dialog with game friends and invitable friends.
        /// _askForHelpActiveShown stops a second call from stacking another dialog while the first
        /// is loading or open.
        /// </summary>
        public void ShowAskForHelpDialogReal(
          System.Action<FriendData[], HelpType> onSendClickHandler,
          Action onCancelClicked, string title, HelpType mainHelpType)
        {
            if (_askForHelpActiveShown)
            {
                return;
            }

            // Set before the async fetch, so repeated taps during the network wait return at once.
            // Only the failure path or the dialog's CloseMethod clears it.
            _askForHelpActiveShown = true;
            BackendCaller.ShowLoader();
            List<FriendData> gameFriendDatas = new List<FriendData>();
            // Game friends are collected at once from the helper's lookup keyed by Facebook id.
            // Invitable friends come later in the callback.
            foreach (var gameFriend in GameFriendsHelper.GetFriendsByFacebookId().Values)
            {
                gameFriendDatas.Add(new FriendData(gameFriend));
            }
            GameFriendsHelper.GetInvitableFriendsAsync((status, invitableFriends) =>
            {
                BackendCaller.HideLoader();
                // On a failed fetch, the flag is cleared only when the no-connection dialog's
                // callback runs, and then the caller's cancel runs too.
                if (!status)
                {
                    ShowNoConnectionDialog(() =>
                    {
                        _askForHelpActiveShown = false;
                        onCancelClicked.Invoke();
                    });
                    return;
                }
                List<FriendData> invitableFriendDatas = new List<FriendData>();
                foreach (var invitableFriend in invitableFriends)
                {
                    invitableFriendDatas.Add(new FriendData(invitableFriend));
                }
                if (AskForHelpDialogPrefab == null)
                {
                    AskForHelpDialogPrefab =
                        Resources.Load(string.Concat(new object[] { "Prefabs/", "Dialog/", "AskForHelpDialogPrefab" }))
                            as GameObject;
                }
                var dialog = PrepareForShow(AskForHelpDialogPrefab);
                var helper = dialog.GetComponent<AskForHelpDialogScript>();
                helper.CloseMethod += HideCurrentDialog;
                // The second CloseMethod handler clears the guard flag, so the dialog can be shown
                // again after this one closes.
                helper.CloseMethod +=
                    ((go, okClickHandler, cancelClickHandler) => { _askForHelpActiveShown = false; });
                helper.OnCancelButtonClickedEvents += onCancelClicked;
                helper.CurrentAudioManager = CurrentAudioManager;
                var allFriendDatas = new List<FriendData>();
                allFriendDatas.AddRange(gameFriendDatas);
                allFriendDatas.AddRange(invitableFriendDatas);
                // The first array holds only game friends. The second holds game friends followed
                // by invitable friends, so with 3 game friends and 5 invitable friends the dialog
                // gets 3 and 8 entries.
                helper.ArrangePopup(gameFriendDatas.ToArray(), allFriendDatas.ToArray(), UiCamera, onSendClickHandler, title,
                    mainHelpType);
                var dialogGo = helper.ParentGO;
                ShowPopupAnimation("askforhelp", dialog, null, null, true, dialogGo);
            }, true, true);
        }

        /// <summary>
        /// Shows the ask-for-lives dialog with game friends who haven't been asked yet. It returns
        /// at once while an ask-for-help dialog is active, judged by _askForHelpActiveShown.
        /// </summary>
        public void ShowAskForLiveDialog(
            System.Action<FriendData[], HelpType> onSendClickHandler,
            Action onCancelClicked, string title, HelpType mainHelpType = HelpType.AskLife)
        {
            if (_askForHelpActiveShown)
            {
                return;
            }

            // This flag stays true only while this method runs. Every return path below sets it
            // back to false.
            _askForLiveActiveShown = true;
            var friendDatas = new List<FriendData>();
            var friends = GameFriendsHelper.GetGameFriends();
            for (var i = 0; i < friends.Count; i++)
            {
                // Friends already asked for a heart are skipped. The player's own entry is dropped
                // by comparing PlayerId as a string to the friend's FacebookId. With friends A
                // (already asked), B (matching the player's id) and C, only C is kept.
                if (FriendOffLineDataHelper.IsAskforHeartById(friends[i].FacebookId))
                    continue;
                if (!NPlayer.Instance.PlayerId.ToString().Equals(friends[i].FacebookId))
                {
                    friendDatas.Add(new FriendData(friends[i]));
                }
            }

            // The two early exits tell apart "no game friends at all" and "friends exist but none
            // are left after filtering". Each shows its own tip and calls onCancelClicked if it is
            // non-null.
            if (GameFriendsHelper.GetGameFriends().Count <= 0)
            {
                ShowTips(TranslationHelper.Instance.GetTextValue("strNoFriendS"));
                onCancelClicked?.Invoke();
                _askForLiveActiveShown = false;
                return;
            }

            if (friendDatas.Count <= 0)
            {
                ShowTips(TranslationHelper.Instance.GetTextValue("strNoAskForLive"));
                onCancelClicked?.Invoke();
                _askForLiveActiveShown = false;
                return;
            }


            if (AskForHelpDialogPrefab == null)
            {
                AskForHelpDialogPrefab = Resources.Load("Prefabs/Dialog/" + "AskForHelpDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(AskForHelpDialogPrefab);


            var helper = dialog.GetComponent<AskForHelpDialogScript>();
            helper.CurrentDialogManager = this;
            helper.CloseMethod += HideCurrentDialog;
            // Closing this dialog clears _askForHelpActiveShown, the same flag the help dialog
            // uses. So an open lives dialog and an open help dialog share one reset path.
            helper.CloseMethod += (go, okClickHandler, cancelClickHandler) =>
            {
                _askForHelpActiveShown = false;
            };
            helper.OnCancelButtonClickedEvents += onCancelClicked;
            helper.CurrentAudioManager = this.CurrentAudioManager;
            // tempList is a separate list with the same entries, so both arrays passed to
            // ArrangePopup hold the same friends.
            var tempList = new List<FriendData>();
            tempList.AddRange(friendDatas);
            helper.ArrangePopup(friendDatas.ToArray(), tempList.ToArray(), UiCamera,
                onSendClickHandler, title, mainHelpType);
            var dialogGo = helper.ParentGO;
            ShowPopupAnimation("askforhelp", dialog, null, null, true, dialogGo);

            _askForLiveActiveShown = false;
        }

        /// <summary>
        /// Runs the same friend filtering as ShowAskForLiveDialog, but stores the result in
        /// _friendDatas for ShowAsk4LiveDialog and returns whether there is anyone to ask. On the
        /// false returns it shows a tip but does not call any cancel callback.
        /// </summary>
        private bool CheckAsk4Live()
        {
            // Returns false here without rebuilding _friendDatas, so any earlier list stays in the
            // field.
            if (_askForHelpActiveShown)
            {
                return false;
            }

            // This method never clears the flag. Of the methods here, only ShowAsk4LiveDialog
            // resets it after showing.
            _askForLiveActiveShown = true;
            _friendDatas = new List<FriendData>();
            var friends = GameFriendsHelper.GetGameFriends();
            for (var i = 0; i < friends.Count; i++)
            {
                if (FriendOffLineDataHelper.IsAskforHeartById(friends[i].FacebookId))
                    continue;
                if (!NPlayer.Instance.PlayerId.ToString().Equals(friends[i].FacebookId))
                {
                    _friendDatas.Add(new FriendData(friends[i]));
                }
            }

            if (GameFriendsHelper.GetGameFriends().Count <= 0)
            {
                ShowTips(TranslationHelper.Instance.GetTextValue("strNoFriendS"));
                return false;
            }

            if (_friendDatas.Count <= 0)
            {
                ShowTips(TranslationHelper.Instance.GetTextValue("strNoAskForLive"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the ask-for-lives dialog from _friendDatas. It has no guard of its own, so callers
        /// should call CheckAsk4Live first and go on only when it returns true; otherwise the list
        /// may be stale or empty.
        /// </summary>
        public void ShowAsk4LiveDialog(
            System.Action<FriendData[], HelpType> onSendClickHandler,
            Action onCancelClicked, string title, HelpType mainHelpType = HelpType.AskLife)

        {
            if (AskForHelpDialogPrefab == null)
            {
                AskForHelpDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "AskForHelpDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(AskForHelpDialogPrefab);


            var helper = dialog.GetComponent<AskForHelpDialogScript>();
            helper.CurrentDialogManager = this;
            helper.CloseMethod += HideCurrentDialog;
            helper.CloseMethod += (go, okClickHandler, cancelClickHandler) =>
            {
                _askForHelpActiveShown = false;
            };
            helper.OnCancelButtonClickedEvents += onCancelClicked;
            helper.CurrentAudioManager = this.CurrentAudioManager;
            var tempList = new List<FriendData>();
            // List.AddRange throws ArgumentNullException if _friendDatas is still null, so the
            // field must have been filled first.
            tempList.AddRange(_friendDatas);
            helper.ArrangePopup(_friendDatas.ToArray(), tempList.ToArray(), UiCamera,
                onSendClickHandler, title, mainHelpType);

            var dialogGo = helper.ParentGO;
            ShowPopupAnimation("askforhelp", dialog, null, null, true, dialogGo);
            // Cleared right after queueing, so the flag marks the check-to-show sequence and not
            // the dialog's lifetime.
            _askForLiveActiveShown = false;
        }

        /// <summary>
        /// Queues a banner animation that slides bannerGo in and, if given, then brings in
        /// lorlabexGo. While a level is loaded, it pauses the board's time goal, and nothing here
        /// resumes it.
        /// </summary>
        void ShowBannerAnimation(string animationName, GameObject bannerGo, GameObject lorlabexGo = null,
            Action onAnimationStarted = null, float duration = 0.5f)
        {
            if (CurrentLevelManager != null)
            {
                CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = true;
            }

            bool isPortrait = OrientationManager.IsPortrait(UiCamera);

            // The wait-all item moves the banner with Auto.MoveFrom from (-1000, 0, 0) over
            // duration seconds, which is 0.5 by default.
            var item = AnimationItemFactory.CreateWaitAllAnimation(animationName,
                Auto.MoveFrom(bannerGo.transform, new Vector3(-1000, 0, 0), duration, EaseType.MiniBackOut));

            // The caller's start callback is subscribed before the bookkeeping handler below. With
            // ordinary multicast invocation, it runs first.
            if (onAnimationStarted != null)
                item.OnAnimationStarted += () =>
                {
                    onAnimationStarted();
                };

            if (lorlabexGo != null)
            {
                item.OnAnimationEnded += () =>
                {
                    lorlabexGo.SetActive(true);
                    // Vector3 is a struct, so changing pos.x does not move the object. Only the
                    // copy is passed to MoveFrom as the start point, with x at -500 and y and z
                    // unchanged. This second slide always lasts 0.5 seconds, whatever the duration
                    // argument is.
                    Vector3 pos = lorlabexGo.transform.position;
                    pos.x = -500;
                    StartCoroutine(Auto.MoveFrom(lorlabexGo.transform, pos, 0.5f, EaseType.MiniBackOut));
                };
            }

            // The dialog count, the displayed event, ActiveDialog and the hider update only when
            // the queued item actually starts, not when it is enqueued.
            item.OnAnimationStarted += () =>
            {
                ModifyDialogCount(1);
                OnDialogDisplayed?.Invoke();
                ActiveDialog = bannerGo.GetComponent<DialogScript>();
                TriggerHider();
            };

            QueueDialog(item);
        }

        /// <summary>
        /// Shows the booster-unlocked popup for the given booster type, which may be null. When
        /// autoClose is true, nothing is animated: the dialog's OkClicked runs right away, so its
        /// OK path runs without the player seeing the popup.
        /// </summary>
        public void ShowBoosterUnlockedDialog(Action shareButtonClicked, Action onCancelButtonClicked,
            BoosterType? unlockedBoosterType, bool enqueue = true, bool autoClose = false)
        {
            var dialog = PrepareForShow(BoosterUnlockedDialogPrefab);


            var helper = dialog.GetComponent<BoosterUnlockedDialogScript>();
            helper.ArrangePopup(shareButtonClicked, onCancelButtonClicked, unlockedBoosterType, UiCamera, this);
            helper.CloseMethod += HideCurrentDialog;
            helper.CurrentAudioManager = this.CurrentAudioManager;
            if (autoClose == false)
            {
                var dialogGo = helper.ParentGO;
                ShowPopupAnimation("boosterunlock",
                    dialog, null, null, true, dialogGo);
            }
            else
            {
                helper.OkClicked();
            }
        }

        /// <summary>
        /// Shows the buy-booster popup for a sale package. The balance button closes the popup and
        /// opens the matching top-up flow. Either way that flow ends, backCall reopens this same
        /// popup with the same arguments, so each reopen builds a new dialog with new handlers.
        /// </summary>
        public void ShowBuyBoosterDialog(Action<SalePackage> onButtonClicked, Action onCancelClicked,
            SalePackage salePackage, SaleItemType type = SaleItemType.Diamond)
        {
            if (BuyBoosterDialogPrefab == null)
            {
                BuyBoosterDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "BuyBoosterDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(BuyBoosterDialogPrefab);


            var boosterDialog = dialog.GetComponent<BuyBoosterDialogScript>();
            boosterDialog.ArrangePopup(onButtonClicked, onCancelClicked, UiCamera, salePackage, CurrentLevelManager,
                type);
            boosterDialog.CloseMethod += HideCurrentDialog;
            boosterDialog.CurrentAudioManager = this.CurrentAudioManager;
            // Any type other than Diamond goes to the gold top-up, and Diamond goes to the general
            // balance top-up.
            if (type != SaleItemType.Diamond)
            {
                boosterDialog.OnBalanceButtonClickedEvents += delegate
                {
                    Action backCall = () =>
                    {
                        ShowBuyBoosterDialog(onButtonClicked, onCancelClicked, salePackage, type);
                    };
                    Action preparePurchaseFnCall = () =>
                    {
                        MoreGoldButtonTapped(backCall, backCall);
                    };
                    boosterDialog.CloseAndExecute(preparePurchaseFnCall);
                };
            }
            else
            {
                boosterDialog.OnBalanceButtonClickedEvents += delegate
                {
                    Action backCall = () =>
                    {
                        // type is left out here, so the default Diamond is used. That is the same
                        // value, because this branch only runs when type is Diamond.
                        ShowBuyBoosterDialog(onButtonClicked, onCancelClicked, salePackage);
                    };
                    Action preparePurchaseFnCall = () =>
                    {
                        MoreBalanceButtonTapped(backCall, backCall);
                    };
                    boosterDialog.CloseAndExecute(preparePurchaseFnCall);
                };
            }

            var dialogGo = boosterDialog.ParentGO;
            ShowPopupAnimation("buybooster", dialog, null, null, true, dialogGo);
        }

        /// <summary>
        /// In-game version of ShowBuyBoosterDialog, built from a ShopOfferData and
        /// ArrangePopupInGame. The click callback also gets an int. The balance-button routing and
        /// the self-reopening after top-up are the same.
        /// </summary>
        public void ShowBuyBoosterDialogInGame(Action<ShopOfferData, int> onButtonClicked, Action onCancelClicked,
            ShopOfferData offerData, SaleItemType type = SaleItemType.Diamond)
        {
            if (BuyBoosterDialogPrefab == null)
            {
                BuyBoosterDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "BuyBoosterDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(BuyBoosterDialogPrefab);


            var boosterDialog = dialog.GetComponent<BuyBoosterDialogScript>();
            boosterDialog.ArrangePopupInGame(onButtonClicked, onCancelClicked, UiCamera, offerData, CurrentLevelManager,
                type);
            boosterDialog.CloseMethod += HideCurrentDialog;
            boosterDialog.CurrentAudioManager = this.CurrentAudioManager;
            if (type != SaleItemType.Diamond)
            {
                boosterDialog.OnBalanceButtonClickedEvents += delegate
                {
                    Action backCall = () =>
                    {
                        ShowBuyBoosterDialogInGame(onButtonClicked, onCancelClicked, offerData, type);
                    };
                    Action preparePurchaseFnCall = () =>
                    {
                        MoreGoldButtonTapped(backCall, backCall);
                    };
                    boosterDialog.CloseAndExecute(preparePurchaseFnCall);
                };
            }
            else
            {
                boosterDialog.OnBalanceButtonClickedEvents += delegate
                {
                    Action backCall = () =>
                    {
                        // As in ShowBuyBoosterDialog, the Diamond branch relies on the default
                        // type, which equals the actual type here.
                        ShowBuyBoosterDialogInGame(onButtonClicked, onCancelClicked, offerData);
                    };
                    Action preparePurchaseFnCall = () =>
                    {
                        MoreBalanceButtonTapped(backCall, backCall);
                    };
                    boosterDialog.CloseAndExecute(preparePurchaseFnCall);
                };
            }

            var dialogGo = boosterDialog.ParentGO;
            ShowPopupAnimation("buybooster", dialog, null, null, true, dialogGo);
        }

        /// <summary>
        /// Shows the buy-booster popup for a package offer with a count num. The click callback
        /// gets an extra Action from the dialog. There is no SaleItemType here, so the balance
        /// button always goes to the general balance top-up.
        /// </summary>
        public void ShowBuyBoosterDialogForPackage(Action<ShopOfferData, int, Action> onButtonClicked,
            Action onCancelClicked,
            ShopOfferData shopOfferData, int num)
        {
            if (BuyBoosterDialogPrefab == null)
            {
                BuyBoosterDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "BuyBoosterDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(BuyBoosterDialogPrefab);


            var boosterDialog = dialog.GetComponent<BuyBoosterDialogScript>();
            boosterDialog.ArrangePopup(onButtonClicked, onCancelClicked, UiCamera, shopOfferData, num,
                CurrentLevelManager);
            boosterDialog.CloseMethod += HideCurrentDialog;
            // Every close also calls onCancelClicked through Invoke with no null check, so callers
            // must pass a non-null action.
            boosterDialog.CloseMethod += (arg1, arg2, arg3) => { onCancelClicked.Invoke(); };
            boosterDialog.CurrentAudioManager = this.CurrentAudioManager;
            boosterDialog.OnBalanceButtonClickedEvents += () =>
            {
                // Unlike the methods above, the top-up is opened with no return callbacks, so this
                // popup is not reopened afterwards. The caller's cancel runs right after the
                // top-up is opened instead.
                Action backCall = () => { MoreBalanceButtonTapped(); };
                boosterDialog.CloseAndExecute(() =>
                {
                    backCall();
                    onCancelClicked.Invoke();
                });
            };

            var dialogGo = boosterDialog.ParentGO;
            ShowPopupAnimation("buybooster", dialog, null, null, true, dialogGo);
        }

        /// <summary>
        /// Shop version of the package popup, with no count and with a SaleItemType passed to
        /// ArrangePopup. Whatever the type, the balance button always opens the general balance
        /// top-up. It then calls onCancelClicked instead of reopening.
        /// </summary>
        public void ShowBuyBoosterDialogForShop(Action<ShopOfferData, int, Action> onButtonClicked, Action onCancelClicked,
            ShopOfferData shopOfferData, SaleItemType type = SaleItemType.Diamond)
        {
            if (BuyBoosterDialogPrefab == null)
            {
                BuyBoosterDialogPrefab =
                    Resources.Load("Prefabs/Dialog/" + "BuyBoosterDialogPrefab") as GameObject;
            }

            var dialog = PrepareForShow(BuyBoosterDialogPrefab);


            var boosterDialog = dialog.GetComponent<BuyBoosterDialogScript>();
            boosterDialog.ArrangePopup(onButtonClicked, onCancelClicked, UiCamera, shopOfferData,
                CurrentLevelManager, type);
            boosterDialog.CloseMethod += HideCurrentDialog;
            // As in the package version, each close also runs onCancelClicked, so it must not be
            // null.
            boosterDialog.CloseMethod += (arg1, arg2, arg3) => { onCancelClicked.Invoke(); };
            boosterDialog.CurrentAudioManager = this.CurrentAudioManager;
            boosterDialog.OnBalanceButtonClickedEvents += () =>
            {
                Action backCall = () => { MoreBalanceButtonTapped(); };
                boosterDialog.CloseAndExecute(() =>
                {
                    backCall();
                    onCancelClicked.Invoke();
                });
            };

            var dialogGo = boosterDialog.ParentGO;
            ShowPopupAnimation("buybooster", dialog, null, null, true, dialogGo);
        }
    }
}
