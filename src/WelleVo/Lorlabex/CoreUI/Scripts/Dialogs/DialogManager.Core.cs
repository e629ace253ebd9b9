using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.MatchEngine.Libs.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// Opens the game's dialogs one at a time. Each Show method makes its dialog from a prefab,
    /// hands it what to run and one of the hide methods as its CloseMethod, and queues its
    /// entrance. A queued entrance waits while another dialog is active; hides never wait, so
    /// closing a dialog lets the next one in. The hider dims the screen while any dialog is open.
    /// </summary>
    public partial class DialogManager : MonoBehaviour
    {
        public static DialogManager Instance;

        [HideInInspector] public LevelManager CurrentLevelManager;
        [HideInInspector] public MapManager CurrentMapManager;
        [HideInInspector] public AudioManager CurrentAudioManager;

        public Camera UiCamera;
        public GameObject ParentGo;
        public Canvas DialogCanvas;

        /// <summary>
        /// The dimmer behind the open dialogs.
        /// </summary>
        public GameObject Hider;

        public float FadeInDuration = 0.3f;
        public float FadeOutDuration = 0.2f;
        public float FadeDelay;
        public DG.Tweening.Ease FadeInCurve = DG.Tweening.Ease.OutBack;
        public DG.Tweening.Ease FadeOutCurve = DG.Tweening.Ease.InQuad;

        /// <summary>
        /// The dialogs' prefabs; those the scene does not wire are loaded from
        /// Resources/Prefabs/Dialog by the field's name.
        /// </summary>
        [HideInInspector]
        public GameObject ActivityRankDialogPrefab, ActivityRankRewardDialogPrefab, AddFriendDialogPrefab,
            AskForHelpDialogPrefab, BoosterUnlockedDialogPrefab, BuyBoosterDialogPrefab, ComingSoonDialogPrefab,
            MapAdNoticeDialogPrefab, MapNoticeDialogPrefab, NewFunctionUnlockDialogPrefab, NewLevelsPrefab,
            NewPlayerTaskDialogPrefab, NewTaskDialogPrefab, NickNameDialogPrefab, NoConnectionPrefab,
            NoMoreLivesPrefab, NoteDialogPrefab, NoticeDialogPrefab, NovicepacksDialogPrefab, OfflinePayPrefab,
            OneYuanShopDialogPrefab, OppoDialogPrefab, OutOfBombCountDialogPrefab, OutOfMovesDialogPrefab,
            OutOfTimeDialogPrefab, PrelevelDialogPrefab, PurchaseCompletedDialogPrefab, PurchaseFailedDialogPrefab,
            QuitLevelDialogPrefab, RankGetRewardPopDialogPrefab, RateUsDialogPrefab, RedRankDialogPrefab,
            RedRankResultDialogPrefab, ReloginDailogPrefab, RewardDialogPrefab, MessageDialogPrefab,
            DisclaimerDialogPrefab, ShopDialogPrefab, TipsPrefab, AboutVersionDialogPrefab, MyMessageDialogPrefab,
            ExchangeDialogPrefab;

        public DialogScript ActiveDialog { get; set; }
        public DialogScript ActiveFullDialog { get; set; }
        public bool DialogOpening;
        public event Action OnDialogHidden;
        public event Action OnDialogDisplayed;

        private int _activeDialogCounter;
        private bool _hiderActive;
        private bool _playScaleAnimation;
        private bool _bannerFlag;
        private bool _askForHelpActiveShown;
        private bool _askForLiveActiveShown;
        private List<FriendData> _friendDatas;
        private GameObject _noConnDialog;
        private GameObject _noMoreLivesDialog;
        private GameObject _quitDialog;
        private TutorialManager _currentTutorialManager;
        private readonly List<AnimationItem> _dialogQueue = new List<AnimationItem>();
        private AnimationItem _entering;

        private void Awake()
        {
            Instance = this;
            foreach (FieldInfo field in GetType().GetFields())
            {
                if (field.FieldType == typeof(GameObject) && field.Name.EndsWith("Prefab") && field.GetValue(this) == null)
                {
                    field.SetValue(this, Resources.Load("Prefabs/Dialog/" + field.Name) as GameObject);
                }
            }
            Hider.SetActive(false);
        }

        private void Start()
        {
            if (CurrentLevelManager != null)
            {
                CurrentAudioManager = CurrentLevelManager.CurrentAudioManager;
                _currentTutorialManager = CurrentLevelManager.CurrentTutorialManager;
            }
            if (CurrentAudioManager == null)
            {
                CurrentAudioManager = AudioManager.Instance ?? gameObject.AddComponent<AudioManager>();
            }
            if (_currentTutorialManager == null)
            {
                _currentTutorialManager = gameObject.AddComponent<TutorialManager>();
            }
            StartCoroutine(ChangeHiderBg());
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// A new dialog from its prefab, under the dialogs' parent and named as the prefab.
        /// </summary>
        public GameObject PrepareForShow(GameObject prefab)
        {
            DialogOpening = true;
            MapCanvasManager.UpdateBalancePeriodically = false;
            MapCanvasManager.UpdateGoldPeriodically = false;
            var dialog = Instantiate(prefab, ParentGo.transform);
            dialog.name = prefab.name;
            return dialog;
        }

        /// <summary>
        /// Plays a dialog's entrance or exit in turn. An entrance waits until no dialog is active
        /// and the entrance before it has started; an exit (named "hidedialog...") plays at once.
        /// </summary>
        public void QueueDialog(AnimationItem item)
        {
            _dialogQueue.Add(item);
            PlayQueuedDialogs();
        }

        private void Update()
        {
            PlayQueuedDialogs();
        }

        private void PlayQueuedDialogs()
        {
            foreach (AnimationItem item in _dialogQueue.ToArray())
            {
                bool isHide = item.Name != null && item.Name.StartsWith("hidedialog");
                if (!isHide && (ActiveDialog != null || _entering != null))
                {
                    continue;
                }
                _dialogQueue.Remove(item);
                if (!isHide)
                {
                    _entering = item;
                    item.OnAnimationStarted += () => _entering = null;
                }
                StartCoroutine(PlayDialogItem(item));
            }
        }

        private IEnumerator PlayDialogItem(AnimationItem item)
        {
            yield return item.Play();
            item.TriggerAnimationEndedEvents();
        }

        public void TriggerHider()
        {
            Hider.transform.SetAsLastSibling();
            if (ActiveDialog != null && ActiveDialog.transform.parent == Hider.transform.parent)
            {
                ActiveDialog.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// No panel is raised above the dialogs, so there is none to lower.
        /// </summary>
        public void HideTopPanel()
        {
        }

        public void FadeInHiderWindow(int direction)
        {
            Hider.SetActive(true);
            TriggerHider();
        }

        public void FadeOutHiderWindow(int direction)
        {
            Hider.SetActive(false);
        }

        public IEnumerator DelayThread(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        /// <summary>
        /// Shows a full-screen dialog in turn. Unless told otherwise, the tutorial buttons are
        /// disabled and the level's animation controller hidden while it is open; the full-screen
        /// hide brings them back.
        /// </summary>
        public void ShowFullScreenPopupAnimation(string animationName, GameObject popupGo, GameObject bottomGo,
            Action onAnimationStarted, bool triggerHider, GameObject parentGo, GameObject landscapeLeaderBoard,
            Action actionBeforeLeaderBoard, Action actionAfterPopupAnimation, bool disableTutorialButtons = true,
            bool hideLevelAnimation = true)
        {
            var item = AnimationItemFactory.CreateEmptyAnimation();
            item.Name = animationName;
            item.OnAnimationStarted += () =>
            {
                ModifyDialogCount(1);
                if (OnDialogDisplayed != null)
                {
                    OnDialogDisplayed();
                }
                ActiveFullDialog = popupGo.GetComponent<DialogScript>();
                if (disableTutorialButtons)
                {
                    _currentTutorialManager.DisableButtons();
                }
                if (hideLevelAnimation && CurrentLevelManager != null)
                {
                    CurrentLevelManager.CurrentCanvasManager.CurrentLorlabexAnimationController.HideIt();
                }
                if (triggerHider)
                {
                    TriggerHider();
                }
                if (onAnimationStarted != null)
                {
                    onAnimationStarted();
                }
            };
            item.OnAnimationEnded += () =>
            {
                if (bottomGo != null)
                {
                    StartCoroutine(LeaderBoardAnimation(bottomGo, landscapeLeaderBoard, actionBeforeLeaderBoard));
                }
                else if (actionAfterPopupAnimation != null)
                {
                    actionAfterPopupAnimation();
                }
            };
            QueueDialog(item);
        }

        /// <summary>
        /// Slides the bottom section in from below after the dialog has arrived, then gives the
        /// back button back.
        /// </summary>
        public IEnumerator LeaderBoardAnimation(GameObject bottomGo, GameObject landscapeLeaderBoard, Action actionBeforeLeaderBoard)
        {
            if (actionBeforeLeaderBoard != null)
            {
                actionBeforeLeaderBoard();
            }
            if (landscapeLeaderBoard != null)
            {
                landscapeLeaderBoard.SetActive(!OrientationManager.IsPortrait(UiCamera));
            }
            yield return Auto.MoveFrom(bottomGo.transform, bottomGo.transform.position + new Vector3(0, -600, 0), 0.3f, EaseType.BackOut);
            MapManager.BackButtonDisabled = false;
        }

        /// <summary>
        /// A short message over everything, gone after the given seconds (2 when not positive).
        /// </summary>
        public void ShowTips(string tips, float duration = 2f)
        {
            var tipsGo = Instantiate(TipsPrefab, ParentGo.transform);
            tipsGo.name = TipsPrefab.name;
            tipsGo.GetComponent<Text>().text = tips;
            Destroy(tipsGo, duration > 0 ? duration : 2f);
        }

        public void ShowMessageDialog(Action onOkClicked, Action onCancelClicked, string title, string message)
        {
            var dialog = PrepareForShow(MessageDialogPrefab);
            var confirmDialog = dialog.GetComponent<ConfirmDialogScript>();
            confirmDialog.ArrangePopup(onOkClicked, onCancelClicked, UiCamera);
            confirmDialog.Title.text = title;
            confirmDialog.Message.text = message;
            confirmDialog.CloseMethod += HideCurrentDialog;
            confirmDialog.CurrentAudioManager = CurrentAudioManager;
            ShowPopupAnimation("messagedialog", dialog, null, null, true, confirmDialog.ParentGO);
        }

        /// <summary>
        /// A notice that carries a gift; closing it runs onClose either way.
        /// </summary>
        public void ShowGetGiftDialog(Action onClose, MailNotice notice, string title, bool isGift)
        {
            ShowMessageDialog(onClose, onClose, title, notice.Content);
        }

        /// <summary>
        /// Tells what an exchange code or a server grant has brought: the diamonds and each prop of
        /// the attachment by its name and count, as the inbox's award rows name them.
        /// </summary>
        public void ShowAttachmentCdkeyDialog(string tradeId, int diamond, string attachment, Action onClose = null)
        {
            string props = string.IsNullOrEmpty(attachment) ? string.Empty
                : string.Join(" ", Prop.AttachmentProps(0, attachment).Select(p => (SaleItemType)p.PropId + " X" + p.PropNumber));
            string message = diamond > 0
                ? TranslationHelper.Instance.GetTextValue("strDiamond") + " x" + diamond + " " + props
                : props;
            ShowMessageDialog(onClose, onClose, TranslationHelper.Instance.GetTextValue("strGetGift"), message);
        }

        public void ShowAttachementDialog(string tradeId, int diamond, string attachment)
        {
            ShowAttachmentCdkeyDialog(tradeId, diamond, attachment);
        }

        /// <summary>
        /// The exchange-code dialog of the settings: a field for the code, redeemed by the server.
        /// </summary>
        public void ShowExchangeDialog()
        {
            var dialog = PrepareForShow(ExchangeDialogPrefab);
            var exchange = dialog.GetComponent<ExchangeDialogScript>();
            exchange.Title.text = TranslationHelper.Instance.GetTextValue("VersionExchage");
            exchange.CurrentDialogManager = this;
            exchange.CurrentAudioManager = CurrentAudioManager;
            exchange.CloseMethod += HideCurrentDialog;
            ShowPopupAnimation("exchange", dialog, null, null, true, exchange.ParentGO);
        }

        public void ShowResetName()
        {
            ShowNickName(null);
        }

        /// <summary>
        /// The settings: the player's name and id, music and sound, redeem code, nickname, about
        /// and log off.
        /// </summary>
        public void ShowSettingsDialog()
        {
            foreach (string container in new[] { "EgameContainer", "WoContainer" })
            {
                // The prefab's containers of the channels' contact lines, which the dialog looks up.
                if (AboutVersionDialogPrefab.transform.Find(container) == null)
                {
                    new GameObject(container).transform.SetParent(AboutVersionDialogPrefab.transform, false);
                }
            }
            var dialog = PrepareForShow(AboutVersionDialogPrefab);
            var settings = dialog.GetComponent<AboutVersionDialogScript>();
            settings.CurrentDialogManager = this;
            settings.CurrentAudioManager = CurrentAudioManager;
            settings.Init();
            settings.CloseMethod += HideCurrentDialog;
            ShowPopupAnimation("settings", dialog, null, null, true, settings.ParentGO);
        }

        /// <summary>
        /// The mailbox, full screen: life requests and system mail; onClose runs once it is closed.
        /// </summary>
        public void ShowMyMessageDialog(Action onClose)
        {
            var dialog = PrepareForShow(MyMessageDialogPrefab);
            var mailbox = dialog.GetComponent<MyMessageDialogScript>();
            foreach (Toggle tab in new[] { mailbox.LiveTab, mailbox.SystemTab })
            {
                AddPrefabChild<TMPro.TextMeshProUGUI>(tab, "Label");
                AddPrefabChild<Image>(tab, "Background");
            }
            AddPrefabChild<TMPro.TextMeshProUGUI>(mailbox.NullLive.transform, "Text");
            AddPrefabChild<TMPro.TextMeshProUGUI>(mailbox.NullFriend.transform, "Text");
            AddPrefabChild<TMPro.TextMeshProUGUI>(mailbox.AllAgreeBtn, "Text");
            mailbox.CurrentDialogManager = this;
            mailbox.CurrentAudioManager = CurrentAudioManager;
            mailbox.ArrangePopup(UiCamera, onClose);
            mailbox.CloseMethod += HideCurrentFullScreenDialog;
            ShowFullScreenPopupAnimation("mymessage", dialog, null, null, true, mailbox.ParentGO, null, null, null);
        }

        /// <summary>
        /// A named child that a dialog's script looks up, with its component, as the dialog's
        /// prefab has it.
        /// </summary>
        private static void AddPrefabChild<T>(Component parent, string name) where T : Component
        {
            if (parent.transform.Find(name) == null)
            {
                var child = new GameObject(name);
                child.transform.SetParent(parent.transform, false);
                child.AddComponent<T>();
            }
        }

        public void ShowDisclaimerDialog(Action onOkClicked, Action onCancelClicked)
        {
            var dialog = PrepareForShow(DisclaimerDialogPrefab);
            var rule = dialog.GetComponent<RuleDialogScript>();
            rule.ArrangePopup(UiCamera, onCancelClicked, TranslationHelper.Instance.GetTextValue("strDisclaimer"),
                TranslationHelper.Instance.GetTextValue("strDisclaimerTitle"));
            rule.OnOkButtonClickedEvents += onOkClicked;
            rule.CloseMethod += HideCurrentDialog;
            rule.CurrentAudioManager = CurrentAudioManager;
            ShowPopupAnimation("disclaimer", dialog, null, null, true, rule.ParentGO);
        }

        /// <summary>
        /// The shop on the tab asked for; onOkClicked runs once a purchase has come in, and
        /// onCancelClicked when the shop is closed.
        /// </summary>
        public void ShowBuyCoinsDialog(Action onOkClicked, Action onCancelClicked, bool isMapScene, int cost,
            ShopDialogScript.ShopTapType tab)
        {
            var dialog = PrepareForShow(ShopDialogPrefab);
            var shop = dialog.GetComponent<ShopDialogScript>();
            shop.ArrangePopup(onOkClicked, onCancelClicked, tab, cost);
            shop.CloseMethod += HideCurrentFullScreenDialog;
            shop.CurrentDialogManager = this;
            shop.CurrentAudioManager = CurrentAudioManager;
            ShowFullScreenPopupAnimation("shop", dialog, null, null, true, shop.ParentGO, null, null, null);
        }

        public void MoreGoldButtonTapped(Action onOkClicked, Action onCancelClicked)
        {
            ShowBuyCoinsDialog(onOkClicked, onCancelClicked, CurrentMapManager != null, 0, ShopDialogScript.ShopTapType.Gold);
        }

        public void MoreBalanceButtonTapped(Action onOkClicked = null, Action onCancelClicked = null, int cost = 0)
        {
            ShowBuyCoinsDialog(onOkClicked, onCancelClicked, CurrentMapManager != null, cost, ShopDialogScript.ShopTapType.Coins);
        }

        /// <summary>
        /// Asks the friends for a life through the server's mail, records them as asked today, so
        /// they are not offered again, tells the player, and goes on with onDone; a refused ask
        /// tells the player and goes on with onFailed, or else onDone.
        /// </summary>
        public void FriendsAskedForlive(FriendData[] friends, HelpType helpType, Action onDone, Action onFailed = null)
        {
            var toIds = new ArrayList();
            foreach (var friend in friends)
            {
                toIds.Add(Convert.ToInt32(friend.Id));
            }
            net.pomelo.PomeloHelper.SendMail(toIds, "0", string.Empty, string.Empty, askedBefore =>
            {
                foreach (var friend in friends)
                {
                    FriendOffLineDataHelper.AskforHeart(friend.Id);
                }
                ShowTips(TranslationHelper.Instance.GetTextValue("strAskSent"));
                if (onDone != null)
                {
                    onDone();
                }
            }, code =>
            {
                ShowTips(TranslationHelper.Instance.GetTextValue("strConnectFailed"));
                (onFailed ?? onDone)?.Invoke();
            });
        }

        /// <summary>
        /// The out-of-moves banner: more moves for coins, an ad (only with an ad handler), or giving
        /// up. Input comes back with the OK or ad button.
        /// </summary>
        private void DelayedShowOutOfMovesDialog(Action onButtonClicked, Action adHandler, Action onCancelClicked)
        {
            if (_bannerFlag)
            {
                return;
            }
            _bannerFlag = true;
            CurrentLevelManager.CurrentLevel.CurrentKontagentData.LastOffers = "OutOfMoves";
            if (ActiveDialog != null)
            {
                ActiveDialog.CancelClicked();
            }
            var dialog = PrepareForShow(OutOfMovesDialogPrefab);
            var banner = dialog.GetComponent<OutOfMovesDialogScript>();
            banner.OnOkButtonClickedEvents += () =>
            {
                CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
                if (onButtonClicked != null)
                {
                    onButtonClicked();
                }
            };
            if (adHandler != null)
            {
                banner.AdButtonClickedEvents += () =>
                {
                    CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
                    adHandler();
                };
            }
            banner.OnCancelButtonClickedEvents += onCancelClicked;
            banner.OnBalanceButtonClickedEvents += () =>
            {
                Action reopen = () => ShowOutOfMovesDialog(onButtonClicked, adHandler, onCancelClicked);
                banner.CloseAndExecute(() => MoreBalanceButtonTapped(reopen, reopen));
            };
            banner.CloseMethod += SlowHideCurrentBanner;
            banner.CurrentAudioManager = CurrentAudioManager;
            banner.CurrentLevelManager = CurrentLevelManager;
            banner.ArrangePopup();
            ShowBannerAnimation("outofmoves", dialog, banner.LorlabexImage,
                () => CurrentAudioManager.PlayLongAudioEffect(LongAudioEffectType.StingerEgsClip), 1.5f);
        }

        public void HideCurrentBanner(GameObject dialog, Action nextAction, Action preAction)
        {
            HideBanner(dialog, nextAction, 0.2f);
        }

        public void SlowHideCurrentBanner(GameObject dialog, Action nextAction, Action preAction)
        {
            HideBanner(dialog, nextAction, 0.5f);
        }

        /// <summary>
        /// Slides a banner off to the right; then the time goal runs again, the tutorial buttons
        /// come back and another banner may show.
        /// </summary>
        private void HideBanner(GameObject dialog, Action nextAction, float duration)
        {
            var item = AnimationItemFactory.CreateWaitAllAnimation("hidedialog" + dialog.name,
                Auto.MoveTo(dialog.transform, new Vector3(1000, dialog.transform.position.y, 0), duration, EaseType.QuadIn));
            item.OnAnimationEnded += () =>
            {
                _bannerFlag = false;
                ModifyDialogCount(-1);
                if (CurrentLevelManager != null)
                {
                    CurrentLevelManager.CurrentLevel.CurrentBoard.TimeGoalPaused = false;
                    CurrentLevelManager.CurrentTutorialManager.EnableButtons();
                }
                if (OnDialogHidden != null)
                {
                    OnDialogHidden();
                }
                TriggerHider();
                ActiveDialog = null;
                if (nextAction != null)
                {
                    nextAction();
                }
                dialog.GetComponent<DialogScript>().ExecuteBeforeDestory();
                Destroy(dialog, 0.1f);
            };
            DialogOpening = false;
            QueueDialog(item);
        }
    }
}
