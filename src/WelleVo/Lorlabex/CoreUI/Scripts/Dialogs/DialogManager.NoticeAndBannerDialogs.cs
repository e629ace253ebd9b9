/*
 * Creates and shows the notice, offer and out-of-resource dialogs of the partial DialogManager.
 * Most Show methods load their prefab from Resources the first time and cache it in a field. Each
 * then creates an instance with PrepareForShow, adds a hide routine to the dialog script's
 * CloseMethod, passes in the UI camera and audio manager, and starts a popup, fly-effect or banner
 * animation. A few dialogs guard against a second copy: the no-connection and no-lives dialogs
 * keep the open instance in a field that their close handler clears, and the out-of-bombs and
 * out-of-time banners check and set _bannerFlag. ShowPopupAnimation blocks input on the popup
 * while it animates. It then either scales the popup with DOTween or queues a move animation, and
 * when that animation starts it counts the dialog and records it as ActiveDialog.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
  using DG.Tweening;
  using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
  using WelleVo.Lorlabex.Core.DataHelpers;
  using WelleVo.Lorlabex.Core.Helpers;
  using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
  using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
  using WelleVo.MatchEngine.Libs;
  using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
  using WelleVo.MatchEngine.Libs.Tasks;
  using UnityEngine;
  using UnityEngine.UI;

  public partial class DialogManager : MonoBehaviour {
    /// <summary>
    /// Shows the dialog with the fly effect instead of a popup and closes it through
    /// HideFlyEffectDialog. It animates under the manager's own ParentGo, not the dialog's
    /// ParentGO, and hands onMoveFinish to the dialog's ArrangePopup.
    /// </summary>
    public void ShowNewFunctionUnlockDialog(FunctionData functionData, MapSystemIcon icon, System.Action onMoveFinish) {
      // The prefab is loaded only once and kept in the field. If nothing is found at the path, or
      // the asset is not a GameObject, the "as" cast gives null, so the field stays null and the
      // load is tried again on the next call.
      if (NewFunctionUnlockDialogPrefab == null) {
        NewFunctionUnlockDialogPrefab = Resources.Load("Prefabs/NewFunctionUnlockPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NewFunctionUnlockDialogPrefab);
      var dialog = showDialog.GetComponent<NewFunctionUnlockDialog>();
      dialog.mCurrentDialogManager = this;
      // CloseMethod is a multicast delegate, so "+=" adds this handler to any handlers the prefab
      // already carries.
      dialog.CloseMethod += HideFlyEffectDialog;
      dialog.CurrentAudioManager = this.CurrentAudioManager;
      dialog.ArrangePopup(functionData, icon, this.UiCamera, onMoveFinish);
      this.ShowFlyEffectAnimation("comingsoondialog", dialog.gameObject, null, null, true, this.ParentGo);
    }

    public void ShowNewLevelsComingSoonDialog(System.Action closeAction = null) {
      if (ComingSoonDialogPrefab == null) {
        ComingSoonDialogPrefab = Resources.Load("Prefabs/Dialog/ComingSoonDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.ComingSoonDialogPrefab);
      var comingSoonDialog = showDialog.GetComponent<ConfirmDialogScript>();
      comingSoonDialog.DialogCanvas.worldCamera = this.UiCamera;
      // Message, title and button texts are looked up by translation key each time the dialog is
      // shown, so they follow the current language.
      comingSoonDialog.Message.text = TranslationHelper.Instance.GetTextValue("ComingSoonMesssage");
      comingSoonDialog.CsTitle.text = TranslationHelper.Instance.GetTextValue("ComingSoonTitle");
      comingSoonDialog.CsOkButtonText.text = TranslationHelper.Instance.GetTextValue("strYes");
      comingSoonDialog.CloseMethod += this.HideCurrentDialog;
      // closeAction is attached only to the cancel event, so confirming the dialog does not run
      // it.
      if (closeAction != null) {
        comingSoonDialog.OnCancelButtonClickedEvents += closeAction;
      }

      comingSoonDialog.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = comingSoonDialog.ParentGO;
      this.ShowPopupAnimation("comingsoondialog", showDialog, null, null, true, parentGo);
    }

    public void ShowNewLevelsDialog(System.Action onOkClicked, System.Action onCancelClicked) {
      // No lazy load here: this relies on NewLevelsPrefab already holding a prefab.
      var showDialog = this.PrepareForShow(this.NewLevelsPrefab);
      var confirmDialog = showDialog.GetComponent<ConfirmDialogScript>();
      confirmDialog.ArrangePopup(onOkClicked, onCancelClicked, this.UiCamera);
      confirmDialog.CloseMethod += this.HideCurrentDialog;
      confirmDialog.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = confirmDialog.ParentGO;
      this.ShowPopupAnimation("newlevels", showDialog, null, null, true, parentGo);
    }

    public void ShowNewPlayerTaskDialog(System.Action onOkClick) {
      if (NewPlayerTaskDialogPrefab == null) {
        NewPlayerTaskDialogPrefab = Resources.Load("Prefabs/Dialog/NewPlayerTaskDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NewPlayerTaskDialogPrefab);
      var dialogScript = showDialog.GetComponent<NewPlayerTaskDialog>();
      dialogScript.ArrangePopup(this.UiCamera, this, onOkClick);
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("showNewPlayerTaskDialog", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// okHandle goes to ArrangePopup, while okButtonClickedEvent is stored separately in OkAction.
    /// That plain assignment replaces any earlier OkAction instead of adding to it.
    /// </summary>
    public void ShowNickName(System.Action okHandle, System.Action okButtonClickedEvent = null, bool isTutorialsOpen = false) {
      var showDialog = this.PrepareForShow(this.NickNameDialogPrefab);
      var dialogScript = showDialog.GetComponent<TransferNickName>();
      dialogScript.DialogCanvas.worldCamera = this.UiCamera;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.ArrangePopup(this.UiCamera, okHandle, isTutorialsOpen);
      dialogScript.OkAction = okButtonClickedEvent;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      dialogScript.CurrentDialogManager = this;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("signdialog", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// Overload for callers that need no close callback and keep the prefab's default text.
    /// </summary>
    public void ShowNoConnectionDialog() {
      this.ShowNoConnectionDialog(null, null);
    }

    public void ShowNoConnectionDialog(System.Action afterClose, string tips = null) {
      // Only one no-connection dialog can be open at a time. While one is open, later calls return
      // at once, and their afterClose and tips are dropped.
      if (this._noConnDialog != null) {
        return;
      }

      var showDialog = this.PrepareForShow(this.NoConnectionPrefab);
      // Remembering the instance is what arms the guard above. The close handler below clears it
      // again.
      this._noConnDialog = showDialog;
      var dialogScript = showDialog.GetComponent<NoConnection>();
      dialogScript.CameraCanvas.worldCamera = this.UiCamera;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      // This handler is added after HideCurrentDialog, so it runs second. It clears the guard so
      // the next call can show the dialog again, then runs the caller's afterClose if one was
      // given.
      dialogScript.CloseMethod += delegate (GameObject p1, System.Action p2, System.Action p3) {
        this._noConnDialog = null;
        if (afterClose != null) {
          afterClose();
        }
      };

      // A null tips keeps whatever text the prefab already has.
      if (tips != null) {
        dialogScript.SetText(tips);
      }

      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("noconndialog", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// Shows the no-connection dialog with custom text and no close callback.
    /// </summary>
    public void ShowNoConnectionDialogTips(string tips) {
      this.ShowNoConnectionDialog(null, tips);
    }

    public void ShowNoMoreLives(System.Action onLivesEarned, string title, System.Action onCancelClicked, System.Action noLivesAndNoConnectionAction = null, bool forceShow = true) {
      // With forceShow false, GiftPackageData first gets a chance to open a gift package instead.
      // If it does, this call stops and passes a callback that later calls ShowNoMoreLives again.
      // That call uses the default forceShow of true, so it skips the gift check and cannot loop.
      if (!forceShow) {
        if (GiftPackageData.Instance.CheckOpenGiftPackageByLives(() => this.ShowNoMoreLives(onLivesEarned, title, onCancelClicked, noLivesAndNoConnectionAction))) {
          return;
        }
      }

      // Same single-instance guard as the no-connection dialog, using _noMoreLivesDialog.
      if (this._noMoreLivesDialog != null) {
        return;
      }

      if (NoMoreLivesPrefab == null) {
        NoMoreLivesPrefab = Resources.Load("Prefabs/Dialog/NoMoreLivesPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NoMoreLivesPrefab);
      this._noMoreLivesDialog = showDialog;
      var dialogScript = showDialog.GetComponent<NoLivesLeftDialogScript>();
      // Prepare receives the level manager and both callbacks, so the dialog can report earned
      // lives through onLivesEarned.
      dialogScript.Prepare(this.UiCamera, title, this, this.CurrentLevelManager, onLivesEarned, onCancelClicked);
      // HideWatchAdVideo is added to the events that run before cancel, so the ad offer is hidden
      // before the cancel handlers run.
      dialogScript.OnCancelBreforeEvents += dialogScript.HideWatchAdVideo;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      // Clears the guard on close so a later call can open a fresh dialog.
      dialogScript.CloseMethod += (p1, p2, p3) => this._noMoreLivesDialog = null;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      if (onCancelClicked != null) {
        dialogScript.OnCancelButtonClickedEvents += onCancelClicked;
      }

      // The handler reopens this dialog with the same arguments. It is passed to the ask-for-life
      // flow both as the continuation after friends are asked and as its cancel action, so the
      // player comes back here either way.
      System.Action handler = () => this.ShowNoMoreLives(onLivesEarned, title, onCancelClicked, noLivesAndNoConnectionAction);
      // The ask-friend button opens the ask-for-life dialog with the title from translation key
      // "str46" and HelpType.AskLife. Chosen friends are passed on to FriendsAskedForlive.
      dialogScript.OnAskFriendClicked += delegate () {
        this.ShowAskForLiveDialog((friends, helpType) => this.FriendsAskedForlive(friends, helpType, handler), handler, TranslationHelper
                                                                                                  .Instance.GetTextValue(
                                                                                                      "str46"),
                                  HelpType.AskLife);
      };

      var parentGo = dialogScript.ParentGO;
      // The watch-ad offer is shown only after the popup animation completes, through
      // actionAfterPopupAnimation. bottomGo is null here, so that completion branch is the one
      // that runs it.
      this.ShowPopupAnimation("nomorelive", showDialog, null, null, true, parentGo, null, null,
                              () => {
                                dialogScript.ShowWatchAdVideo(this.CurrentMapManager);
                              });
    }

    /// <summary>
    /// Both ShowNoteDialog overloads share NoteDialogPrefab. This one passes a callback, a title
    /// and a description to the dialog.
    /// </summary>
    public void ShowNoteDialog(System.Action onOkClick, string title, string desc) {
      if (NoteDialogPrefab == null) {
        NoteDialogPrefab = Resources.Load("Prefabs/Dialog/NoteDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NoteDialogPrefab);
      var dialogScript = showDialog.GetComponent<NoteDialogScript>();
      dialogScript.ArrangePopup(this.UiCamera, onOkClick, title, desc, this);
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("ShowNoteDialog", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// Overload without a callback or texts. ArrangePopup receives only the camera and this
    /// manager.
    /// </summary>
    public void ShowNoteDialog() {
      if (NoteDialogPrefab == null) {
        NoteDialogPrefab = Resources.Load("Prefabs/Dialog/NoteDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NoteDialogPrefab);
      var dialogScript = showDialog.GetComponent<NoteDialogScript>();
      dialogScript.ArrangePopup(this.UiCamera, this);
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("ShowNoteDialog", showDialog, null, null, true, parentGo);
    }

    public void ShowMapNoticeDialog(System.Action callBack, string title, string desc) {
      if (this.MapNoticeDialogPrefab == null) {
        this.MapNoticeDialogPrefab = Resources.Load("Prefabs/Dialog/MapNoticeDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.MapNoticeDialogPrefab);
      var dialogScript = showDialog.GetComponent<Assets.Scripts.MapNoticeDialogScript>();
      dialogScript.ArrangePopup(this.UiCamera, callBack, title, desc);
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      // TextEnable runs only after the popup has finished animating in.
      this.ShowPopupAnimation("ShowMapNoticeDialog", showDialog, null, null, true, parentGo, null, null,
                              () => {
                                dialogScript.TextEnable();
                              });
    }

    public void ShowMapAdNoticeDialog(System.Action callBack, string title, string desc) {
      if (this.MapAdNoticeDialogPrefab == null) {
        this.MapAdNoticeDialogPrefab = Resources.Load("Prefabs/Dialog/MapAdNoticeDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.MapAdNoticeDialogPrefab);
      var dialogScript = showDialog.GetComponent<Assets.Scripts.MapAdNoticeDialogScript>();
      // Unlike the map notice dialog, callBack is not given to the dialog; it is attached to
      // closing instead.
      dialogScript.ArrangePopup(this.UiCamera, title, desc);
      dialogScript.CloseMethod += this.HideCurrentDialog;
      // Runs callBack on every close of the dialog, after HideCurrentDialog, since it was added
      // later.
      dialogScript.CloseMethod += (p1, p2, p3) => { callBack(); };
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("ShowMapAdNoticeDialog", showDialog, null, null, true, parentGo);
    }

    public void ShowNoticeDialog(System.Action okHandler, System.Action cancelHandler, Sprite sprite) {
      if (this.NoticeDialogPrefab == null) {
        this.NoticeDialogPrefab = Resources.Load("Prefabs/Dialog/NoticeDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NoticeDialogPrefab);
      var dialogScript = showDialog.GetComponent<NoticeDialogScript>();
      // The sprite is passed straight to the dialog's ArrangePopup together with both handlers.
      dialogScript.ArrangePopup(this.UiCamera, okHandler, cancelHandler, sprite);
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentDialogManager = this;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("noticeanim", showDialog, null, null, true, parentGo);
    }

    public void ShowNovicepacksDialog(System.Action shareButtonClicked, System.Action onCancelButtonClicked, bool enqueue = true) {
      if (this.NovicepacksDialogPrefab == null) {
        this.NovicepacksDialogPrefab = Resources.Load("Prefabs/Dialog/NovicepacksDialogPrefab") as GameObject;
      }

      var showDialog = this.PrepareForShow(this.NovicepacksDialogPrefab);
      var dialogScript = showDialog.GetComponent<NovicepacksDialog>();
      // Mode 0 is used when the newbie task may not be shown, when there is no player ID, or when
      // the network cannot be reached. In that case both callbacks are passed on unchanged.
      if (!IDSPlayerPrefs.canShowNewbieTask() || string.IsNullOrEmpty(CalvitecApiHelper.getPlayerID()) || !WelleVo.Lorlabex.CoreUI.Scripts.Helpers.NetworkHelper.CanConnect()) {
        dialogScript.ArrangePopup(shareButtonClicked, onCancelButtonClicked, this.UiCamera, 0);
      } else {
        // Delegates are immutable, so "+=" builds new combined delegates in these locals and
        // leaves the caller's own delegates untouched. For example, with all three checks passing,
        // tapping share runs shareButtonClicked and then opens the new-task panel. If
        // shareButtonClicked was null, only the panel action runs.
        System.Action onNewPlayerTaskClickAction = () => this.CurrentMapManager.TopPanelArrranger.firstShowNewTaskPanel();
        shareButtonClicked += onNewPlayerTaskClickAction;
        onCancelButtonClicked += onNewPlayerTaskClickAction;
        dialogScript.ArrangePopup(shareButtonClicked, onCancelButtonClicked, this.UiCamera, 1);
      }
      dialogScript.manager = this;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("boosterunlock", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// Returns false and shows nothing when the pay node is disabled for the package, or when the
    /// player can already afford it. For example, with a price of 100 and a balance of 100 the
    /// result is false, while a balance of 60 shows the dialog and returns true.
    /// </summary>
    public bool ShowOfflinePayDialog(System.Action<SalePackage> onButtonClicked, System.Action onCancelClicked, SalePackage salePackage) {
      if (!SdkAndroid.Instance.getPayNodeEnabled(salePackage, -1)) {
        return false;
      }

      if (salePackage.Price <= CoinService.GetCurrencyBalance()) {
        return false;
      }

      // No lazy load here: OfflinePayPrefab must already be set.
      var showDialog = this.PrepareForShow(this.OfflinePayPrefab);
      var dialogScript = showDialog.GetComponent<OfflinePayDialogScript>();
      dialogScript.DialogCanvas.worldCamera = this.UiCamera;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentDialogManager = this;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      dialogScript.ArrangePopup(onButtonClicked, onCancelClicked, this.UiCamera, salePackage);
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("OfflinePay", showDialog, null, null, true, parentGo);
      return true;
    }

    public void ShowOneYuanShopDialog(System.Action onOkButton, System.Action onCancelButton) {
      var showDialog = this.PrepareForShow(this.OneYuanShopDialogPrefab);
      var dialogScript = showDialog.GetComponent<OneYuanShopDialogScript>();
      dialogScript.DialogCanvas.worldCamera = this.UiCamera;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.ArrangePopup(onOkButton, onCancelButton);
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      dialogScript.CurrentDialogManager = this;
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("onyuanshop", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// getCallBack is handed to the dialog, which reports a bool result through it.
    /// </summary>
    public void ShowOppoDialog(System.Action<bool> getCallBack) {
      var showDialog = this.PrepareForShow(this.OppoDialogPrefab);
      var dialogScript = showDialog.GetComponent<OPPODialog>();
      dialogScript.DialogCanvas.worldCamera = this.UiCamera;
      dialogScript.CloseMethod += this.HideCurrentDialog;
      dialogScript.CurrentAudioManager = this.CurrentAudioManager;
      dialogScript.dialogManager = this;
      dialogScript.ArrangePopup(getCallBack);
      var parentGo = dialogScript.ParentGO;
      this.ShowPopupAnimation("showNewPlayerTaskDialog", showDialog, null, null, true, parentGo);
    }

    /// <summary>
    /// Flow for running out of bombs: it records the offer, closes any active dialog, locks the
    /// board and tutorial buttons, and builds the banner after a 1.2 second delay.
    /// </summary>
    public void ShowOutOfBombCountDialog(System.Action onButtonClicked, System.Action adHandler, System.Action onCancelClicked) {
      // Make sure it is not possible to show another one at the same time
      if (this._bannerFlag) {
        return;
      }

      if (this.OutOfBombCountDialogPrefab == null) {
        this.OutOfBombCountDialogPrefab = Resources.Load("Prefabs/Dialog/OutOfMoveBombDialogPrefab") as GameObject;
      }

      this._bannerFlag = true;

      // Records which offer was last shown on the level's Kontagent data.
      this.CurrentLevelManager.CurrentLevel.CurrentKontagentData.LastOffers = "OutOfMoveBombs";

      // Any open dialog is cancelled first, so the banner does not stack on top of it.
      if (this.CurrentLevelManager.CurrentDialogManager.ActiveDialog != null) {
        this.CurrentLevelManager.CurrentDialogManager.ActiveDialog.CancelClicked();
      }

      this.CurrentLevelManager.CurrentTutorialManager.DisableButtons();
      this.CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = false;
      // The dialog is built only when the delay ends, so the prefab is instantiated after the
      // state changes above have already taken effect.
      System.Action outOfBombCountDialogCreator = delegate () {
        var showDialog = this.PrepareForShow(this.OutOfBombCountDialogPrefab);
        var moveBombDialogScript = showDialog.GetComponent<OutOfBombCountDialogScript>();
        // Board input is re-enabled before the caller's handler runs, so the handler sees an
        // interactive board.
        moveBombDialogScript.OnOkButtonClickedEvents += () =>
        {
                                                          this.CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
                                                          if (onButtonClicked != null) {
                                                            onButtonClicked();
                                                          }
        };
        // This banner closes through SlowHideCurrentBanner, while the out-of-time banner uses
        // HideCurrentBanner.
        moveBombDialogScript.CloseMethod += this.SlowHideCurrentBanner;
        // The ad path also re-enables board input before calling adHandler.
        moveBombDialogScript.AdButtonClickedEvents += () =>
        {
                                                        this.CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled
                                                          = true;
                                                        if (adHandler != null) {
                                                          adHandler();
                                                        }
        };
        moveBombDialogScript.OnCancelButtonClickedEvents += onCancelClicked;
        moveBombDialogScript.CurrentAudioManager = this.CurrentAudioManager;
        // The balance button closes the banner and then runs MoreBalanceButtonTapped. Both its
        // success and cancel callbacks call ShowOutOfBombCountDialog again with the original
        // handlers.
        moveBombDialogScript.OnBalanceButtonClickedEvents += delegate () {
          System.Action callback = () => {
                                     this.ShowOutOfBombCountDialog(onButtonClicked, adHandler, onCancelClicked);
          };
          System.Action action = () => {
                                   this.MoreBalanceButtonTapped(callback, callback, 0);
          };
          moveBombDialogScript.CloseAndExecute(action);
        };

        moveBombDialogScript.CurrentLevelManager = this.CurrentLevelManager;
        
        moveBombDialogScript.ArrangePopup();
        var originalPosition = showDialog.transform.position;
        showDialog.transform.position = new Vector3(0, 0, 0);
        showDialog.transform.position = originalPosition;
        // Plays the banner animation named "outofBombCount" with the dialog's image and 1.5 as its
        // final argument, and plays the stinger sound from its callback.
        this.ShowBannerAnimation("outofBombCount", showDialog, moveBombDialogScript.LorlabexImage,
                                 () => {
                                   this.CurrentAudioManager.PlayLongAudioEffect(LongAudioEffectType.StingerEgsClip);
                                 }, 1.5f);
      };

      // DelayThread waits 1.2 seconds and then runs the creator. Building the Task is what starts
      // that wait.
      var coroutine =
        new Task(this.DelayThread(1.2f, () => {
                                        outOfBombCountDialogCreator();
        }));
    }

    /// <summary>
    /// Locks tutorial buttons and board input at once, then calls DelayedShowOutOfMovesDialog after
    /// a 1.2 second delay. Unlike the bomb and time banners, this method does not check _bannerFlag
    /// itself.
    /// </summary>
    public void ShowOutOfMovesDialog(System.Action onButtonClicked, System.Action adHandler, System.Action onCancelClicked) {
      this.CurrentLevelManager.CurrentTutorialManager.DisableButtons();
      this.CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = false;
      var coroutine =
        new Task(this.DelayThread(1.2f, () => this.DelayedShowOutOfMovesDialog(onButtonClicked, adHandler, onCancelClicked)));
    }

    /// <summary>
    /// Out-of-time banner: it follows the same guard, offer tracking and active-dialog cancel as
    /// the bomb banner, but builds the dialog at once with no delay or lazy load. It also leaves
    /// board interaction unchanged.
    /// </summary>
    public void ShowOutOfTimeDialog(System.Action onButtonClicked, System.Action onCancelClicked) {
      // Make sure it is not possible to show another one at the same time
      if (this._bannerFlag) {
        return;
      }

      this._bannerFlag = true;

      this.CurrentLevelManager.CurrentLevel.CurrentKontagentData.LastOffers = "OutOfTime";

      if (this.CurrentLevelManager.CurrentDialogManager.ActiveDialog != null) {
        this.CurrentLevelManager.CurrentDialogManager.ActiveDialog.CancelClicked();
      }

      this.CurrentLevelManager.CurrentTutorialManager.DisableButtons();
      var showDialog = this.PrepareForShow(this.OutOfTimeDialogPrefab);
      var outOfTimeDialogScript = showDialog.GetComponent<OutOfTimeDialogScript>();
      outOfTimeDialogScript.OnOkButtonClickedEvents += onButtonClicked;
      outOfTimeDialogScript.CloseMethod += this.HideCurrentBanner;
      outOfTimeDialogScript.OnCancelButtonClickedEvents += onCancelClicked;
      outOfTimeDialogScript.CurrentAudioManager = this.CurrentAudioManager;
      // The balance button reopens this banner through MoreBalanceButtonTapped once the balance
      // flow ends, whether the player bought something or cancelled.
      outOfTimeDialogScript.OnBalanceButtonClickedEvents += delegate () {
        System.Action callback = () => {
                                   this.ShowOutOfTimeDialog(onButtonClicked, onCancelClicked);
        };

        System.Action action = () => {
                                 this.MoreBalanceButtonTapped(callback, callback, 0);
        };

        outOfTimeDialogScript.CloseAndExecute(action);
      };

      outOfTimeDialogScript.CurrentLevelManager = this.CurrentLevelManager;
      outOfTimeDialogScript.ArrangePopup();
      this.ShowBannerAnimation("outoftime", showDialog, outOfTimeDialogScript.LorlabexImage,
                               () => {
                                 this.CurrentAudioManager.PlayLongAudioEffect(LongAudioEffectType.StingerEgsClip);
                               }, 1.5f);
    }

    /// <summary>
    /// Shows the popup animation.
    /// </summary>
    /// <param name="animationName">Name of the animation.</param>
    /// <param name="popupGo">The popup go.</param>
    /// <param name="bottomGo">The bottom go.</param>
    /// <param name="onAnimationStarted">The on animation started.</param>
    /// <param name="triggerHider">If set to <c>true</c> trigger hider.</param>
    /// <param name="parentGo">The parent go.</param>
    private void ShowPopupAnimation(string animationName, GameObject popupGo, GameObject bottomGo = null,
                                    System.Action onAnimationStarted = null, bool triggerHider = true,
                                    GameObject parentGo = null, GameObject landscapeLeaderBoard = null,
                                    System.Action actionBeforeLeaderBoard = null,
                                    System.Action actionAfterPopupAnimation = null) {
      // Turns off raycasts on the booster canvas during a level, so boosters cannot be tapped
      // while a popup comes in.
      if (this.CurrentLevelManager != null) {
        this.CurrentLevelManager.CurrentBoosterManagerUi.BoostersCanvas.GetComponent<GraphicRaycaster>().enabled = false;
      }

      // The popup takes no input while it animates. Input comes back only in the completion
      // handlers below that run when bottomGo is null.
      if (popupGo.GetComponent<CanvasGroup>() != null) {
        popupGo.GetComponent<CanvasGroup>().interactable = false;
        popupGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
      }

      if (this.CurrentLevelManager != null) {
        // Pauses the level's time goal so the clock does not run while a dialog is up.
        this.CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = true;
      }

      // The _playScaleAnimation flag picks the animation style: a direct DOTween scale, or a move
      // animation placed in the dialog queue.
      if (this._playScaleAnimation) {
        MapManager.BackButtonDisabled = true;
        TweenCallback onStart = null;
        TweenCallback onComplete = null;
        // The tween targets this DialogScript's transform, so in this branch popupGo must carry a
        // DialogScript.
        DialogScript dialogScript = popupGo.GetComponent<DialogScript>();
        if (onAnimationStarted != null) {
          onStart += () => onAnimationStarted();
        }

        // Without a bottom object, completion turns the back button and popup input back on and
        // then runs actionAfterPopupAnimation. With one, orientation changes are locked and
        // actionBeforeLeaderBoard runs on completion instead.
        if (bottomGo == null) {
          onComplete += () =>
          {
                          MapManager.BackButtonDisabled = false;
                          if (popupGo.GetComponent<CanvasGroup>() != null) {
                            popupGo.GetComponent<CanvasGroup>().interactable = true;
                            popupGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                          }

                          if (actionAfterPopupAnimation != null) {
                            actionAfterPopupAnimation();
                          }
          };
        } else {
          if (this.UiCamera != null) {
            OrientationManager.DisableOrientationChange(this.UiCamera);
          }

          if (actionBeforeLeaderBoard != null) {
            onComplete += () => actionBeforeLeaderBoard();
          }
        }

        // These steps run when the tween starts, not when this method is called. They count the
        // dialog, raise OnDialogDisplayed, record ActiveDialog and, if asked, trigger the hider.
        onStart += () =>
        {
                           this.ModifyDialogCount(1);
                           if (this.OnDialogDisplayed != null) {
                             this.OnDialogDisplayed();
                           }

                           // When a bottom object is used, the DialogScript is taken from the
                           // popup's parent instead of the popup itself.
                           this.ActiveDialog = bottomGo == null
                                                 ? popupGo.GetComponent<DialogScript>()
                                                 :
                                                 popupGo.transform.parent.GetComponent<DialogScript>();
                           if (triggerHider) {
                             this.TriggerHider();
                           }
        };
        // Scales the dialog up to Vector3.one over FadeInDuration, after FadeDelay, using
        // FadeInCurve. The handlers gathered above are attached to the tween's start and
        // completion.
        dialogScript.transform.DOScale(Vector3.one, this.FadeInDuration)
                                     .SetDelay(this.FadeDelay).SetEase(this.FadeInCurve)
                                     .OnStart(onStart).OnComplete(onComplete);
      } else {
        Transform popupTransform = popupGo.transform;
        // The popup slides in from above the view. The start height is orthographicSize × 60 +
        // 900, so an orthographic size of 5 gives a y of 1200. It moves from there in 0.4 seconds
        // with a BackOut ease.
        Vector3 startPos = new Vector3(0, this.UiCamera.orthographicSize * 60 + 900, 0);
        var item = AnimationItemFactory.CreateWaitAllAnimation(animationName,
                                                                     Auto.MoveFrom(popupTransform, startPos, 0.4f,
                                                                                   EaseType.BackOut));
        // The queue item waits 1.4 seconds, longer than the 0.4 second move.
        item.WaitDuration = 1.4f;
        if (onAnimationStarted != null) {
          item.OnAnimationStarted += () => onAnimationStarted();
        }

        // The back button is locked as soon as the item is built, before the queued animation has
        // started.
        MapManager.BackButtonDisabled = true;
        if (bottomGo == null) {
          item.OnAnimationEnded += () => {
                                           MapManager.BackButtonDisabled = false;
                                           if (popupGo.GetComponent<CanvasGroup>() != null) {
                                             popupGo.GetComponent<CanvasGroup>().interactable = true;
                                             popupGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                                           }

                                           if (actionAfterPopupAnimation != null) {
                                             actionAfterPopupAnimation();
                                           }
          };
        } else {
          if (this.UiCamera != null) {
            OrientationManager.DisableOrientationChange(this.UiCamera);
          }

          // With a bottom object, the leaderboard coroutine starts only after the popup has
          // finished moving in.
          item.OnAnimationEnded += () => this.StartCoroutine(this.LeaderBoardAnimation(bottomGo, landscapeLeaderBoard, actionBeforeLeaderBoard));
        }

        // As in the scale path, counting the dialog and setting ActiveDialog happen when the
        // queued animation starts, not when this method returns.
        item.OnAnimationStarted += () =>
                                    {
                                        this.ModifyDialogCount(1);
                                        if (this.OnDialogDisplayed != null) {
                                          this.OnDialogDisplayed();
                                        }

                                        this.ActiveDialog = bottomGo == null
                                                              ? popupGo.GetComponent<DialogScript>()
                                                              :
                                                              popupGo.transform.parent.GetComponent<DialogScript>();

                                        if (triggerHider) {
                                          this.TriggerHider();
                                        }
        };

        // The dialog animates only when the queue reaches this item, so several dialogs requested
        // together appear one after another.
        this.QueueDialog(item);
      }
    }
  }
}
