/*
 * Runs a full-screen message dialog with two tabs: a life tab that lists AskForLife and
 * ReceiveLife messages, and a system tab that lists the player's mails and global mails.
 * ArrangePopup is the entry point. It wires the listeners, localizes the placeholder texts, builds
 * rows from MyMessageDataHelper and NPlayer mail, and sets _loadComplete so the ChoseTable
 * coroutine can pick the starting tab. When CalviTecConfig.Instance.FriendPermission is off, the
 * life tab is hidden and no life rows are built. OnLiveTab and OnSystemTab switch scroll views,
 * empty-state placeholders and tab styling, and AllAgreeClick accepts pending life messages within
 * the remaining quotas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// The public fields are scene references used by the methods below; LiveItem and SystemItem
    /// are templates that are cloned once per row.
    /// </summary>
    public class MyMessageDialogScript : FullScreenDialogScript
    {
        public Toggle LiveTab;
        public Toggle SystemTab;
        public Image LiveRedPointImage;
        public Image SystemRedPointImage;
        public GameObject LiveContent;
        public GameObject SystemContent;
        public ScrollRect LiveScrollRect;
        public ScrollRect SystemScrollRect;

        public GameObject NullLive;
        public GameObject LiveNullText;
        public GameObject LiveNullImage;
        public Button GotoLiveBtn;

        public GameObject NullFriend;
        public GameObject FriendNullText;
        public GameObject FriendNullImage;
        public GameObject SystemNullText;
        public GameObject SystemNullImage;
        public Button GotoFriendBtn;
        public Button CloseButton;
        public Button AllAgreeBtn;
        public Button AllRejectBtn;
        public GameObject LiveItem;
        public GameObject SystemItem;

        public RectTransform CanvasRect;
        /// <summary>
        /// Set on both paths of ArrangePopup; ChoseTable polls it once per frame before it selects
        /// a tab.
        /// </summary>
        private bool _loadComplete;

        /// <summary>
        /// LiveColor goes to the label of whichever tab is on, and SystemColor goes to the tab that
        /// is off, whichever tab that is.
        /// </summary>
        public Color LiveColor;
        public Color SystemColor;
        /// <summary>
        /// Invoked by ClickGoToFriends after this dialog is disabled; it may be left null.
        /// </summary>
        public Action GoToFriendCallBack;
        private TextMeshProUGUI AllAgreeBtnText;
        private TextMeshProUGUI NullLiveText;
        private TextMeshProUGUI NullFriendText;
        /// <summary>
        /// messGoList holds the life rows so that DestroyAllMessageItem can remove them after a
        /// bulk accept; noticeGoList holds the mail and notice rows.
        /// </summary>
        private List<GameObject> messGoList = new List<GameObject>();
        private List<GameObject> noticeGoList = new List<GameObject>();

        private void Awake()
        {
        }

        /// <summary>
        /// Without friend permission the life tab is hidden, and the system tab is moved to x = 0
        /// with its y kept and selected without a click sound.
        /// </summary>
        public override void Start()
        {
            base.Start();

            if (!CalviTecConfig.Instance.FriendPermission)
            {
                LiveTab.gameObject.SetActive(false);
                SystemTab.isOn = true;
                var pos = SystemTab.transform.localPosition;
                SystemTab.transform.localPosition = new Vector3(0, pos.y, 0);
                SystemTab.isOn = true;
                OnSystemTab(true, false);	// On a switch, don't play an audio effect, this might be in a successive series of menu transitions
            }
        }

        /// <summary>
        /// onClick is appended to the base class cancel event only when it is non-null; a null
        /// camera leaves the canvas's current worldCamera in place.
        /// </summary>
        public void ArrangePopup(Camera dialogCamera, Action onClick)
        {
            AddListener();
            NullLiveText = NullLive.GetChild("Text").GetComponent<TextMeshProUGUI>();
            NullLiveText.text = TranslationHelper.Instance.GetTextValue("NullLiveText");
            NullFriendText = NullFriend.GetChild("Text").GetComponent<TextMeshProUGUI>();
            NullFriendText.text = TranslationHelper.Instance.GetTextValue("strInvite");
            if (onClick != null)
            {
                OnCancelButtonClickedEvents += onClick;
            }

            if (dialogCamera != null)
            {
                DialogCanvas.GetComponent<Canvas>().worldCamera = dialogCamera;
            }
            // Rows are built when any life message exists, a new notice exists, a mail object is
            // present, or friend permission is granted.
            if (MyMessageDataHelper.GetMessageList(MessageType.AskForLife).Count > 0 || MyMessageDataHelper.GetMessageList(MessageType.ReceiveLife).Count > 0 ||
                MyMessageDataHelper.HasNewNoticeMsg() || NPlayer.Instance.Mail != null || CalviTecConfig.Instance.FriendPermission)
            {
                CreatAllMessage();
                _loadComplete = true;
            }
            else
            {
                if (!CalviTecConfig.Instance.FriendPermission)
                {
                }
                else if (GameFriendsHelper.GetGameFriends().Count > 0)
                {
                    LiveNullText.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("LiveNullText");
                    LiveNullText.gameObject.SetActive(true);
                    LiveNullImage.gameObject.SetActive(true);
                    NullFriend.gameObject.SetActive(false);
                    NullLive.gameObject.SetActive(true);
                }
                else
                {
                    FriendNullText.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("FriendNullText");
                    FriendNullText.gameObject.SetActive(true);
                    FriendNullImage.gameObject.SetActive(true);
                    NullLive.gameObject.SetActive(false);
                    NullFriend.gameObject.SetActive(true);
                }

                // The flag is raised on this path too, so ChoseTable never waits past this call.
                _loadComplete = true;
            }

            // Tab selection is deferred to the coroutine so that it runs after the load flag is
            // set.
            StartCoroutine(ChoseTable());
        }

        /// <summary>
        /// Called only from ArrangePopup; each call adds another set of handlers, so repeated calls
        /// would fire every handler more than once until OnDestroy clears them.
        /// </summary>
        private void AddListener()
        {
            CloseButton.onClick.AddListener(CancelClicked);
            // Only the flag is forwarded, so user clicks use the default playAudioEffect = true
            // and play the click sound.
            LiveTab.onValueChanged.AddListener((isOn) => { OnLiveTab(isOn); });
            SystemTab.onValueChanged.AddListener((isOn) => { OnSystemTab(isOn); });
            AllAgreeBtn.onClick.AddListener(AllAgreeClick);
            AllRejectBtn.onClick.AddListener(AllRejectClick);
            GotoLiveBtn.onClick.AddListener(ClickGoToLives);
            GotoFriendBtn.onClick.AddListener(ClickGoToFriends);
            // Initial label colours follow each toggle's current isOn state; they are recomputed
            // each time a tab changes.
            LiveTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().color =
                LiveTab.isOn ? LiveColor : SystemColor;
            SystemTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().color =
                SystemTab.isOn ? LiveColor : SystemColor;
            LiveTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("LiveTab");
            SystemTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("SystemTab");
        }

        /// <summary>
        /// Waits until loading is flagged, then selects the system tab when new notices exist or
        /// friend permission is off; otherwise it selects the life tab. Both calls skip the sound.
        /// </summary>
        private IEnumerator ChoseTable()
        {
            while (!_loadComplete)
            {
                yield return null;
            }
            if (MyMessageDataHelper.HasNewNoticeMsg() || !CalviTecConfig.Instance.FriendPermission)//如果有系统邮件 优先启动系统邮件
            {
                SystemTab.isOn = true;
                LiveTab.isOn = false;
                OnSystemTab(true, false);	// On a switch, don't play an audio effect, this might be in a successive series of menu transitions
            }
            else
            {
                SystemTab.isOn = false;
                LiveTab.isOn = true;
                OnLiveTab(true, false);	// On a switch, don't play an audio effect, this might be in a successive series of menu transitions
            }
        }

        /// <summary>
        /// Selecting hides the life list, shows the system list and hides the accept-all button.
        /// The styling at the end runs for both on and off, so the tab being turned off is restyled
        /// as well.
        /// </summary>
        public void OnSystemTab(bool isOn, bool playAudioEffect = true)
        {
            if (isOn)
            {
                if (playAudioEffect)
                {
                    CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
                }
                LiveScrollRect.gameObject.SetActive(false);
                // The system placeholder is switched on only when HasNewNoticeMsg is false; this
                // method never switches it off.
                if (!MyMessageDataHelper.HasNewNoticeMsg())
                {
                    SystemNullText.SetActive(true);
                    SystemNullText.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("SystemNullText");
                    SystemNullImage.SetActive(true);
                }
                SystemScrollRect.gameObject.SetActive(true);
                AllAgreeBtn.gameObject.SetActive(false);
            }

            LiveTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().color =
                LiveTab.isOn ? LiveColor : SystemColor;
            SystemTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().color =
                SystemTab.isOn ? LiveColor : SystemColor;
            // A tab's background image is enabled only while that tab is off. For example, with
            // LiveTab on, the Live background is hidden and the System background is shown.
            LiveTab.transform.Find("Background").GetComponent<Image>().enabled = !LiveTab.isOn;
            SystemTab.transform.Find("Background").GetComponent<Image>().enabled = !SystemTab.isOn;
        }

        /// <summary>
        /// Selecting shows the life list and the accept-all button. It then either hides every
        /// placeholder when HasLiveMsg is true, or picks a placeholder by friend count.
        /// </summary>
        public void OnLiveTab(bool isOn, bool playAudioEffect = true)
        {
            if (isOn)
            {

                if (playAudioEffect)
                {
                    CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
                }
                LiveScrollRect.gameObject.SetActive(true);
                SystemScrollRect.gameObject.SetActive(false);
                AllAgreeBtn.gameObject.SetActive(true);
                // The label component is looked up again and relocalized each time the tab is
                // selected.
                AllAgreeBtnText = AllAgreeBtn.gameObject.GetChild("Text").GetComponent<TextMeshProUGUI>();
                AllAgreeBtnText.text = TranslationHelper.Instance.GetTextValue("AllAgreeBtnText");

                // Each of the three branches below falls through to the label colour update at
                // the end of this method.
                if (MyMessageDataHelper.HasLiveMsg())
                {
                    // With messages present, both placeholder groups and their inner text and
                    // image are hidden.
                    LiveNullText.gameObject.SetActive(false);
                    LiveNullImage.gameObject.SetActive(false);
                    NullFriend.gameObject.SetActive(false);
                    NullLive.gameObject.SetActive(false);
                    // The backgrounds are refreshed here by hand, and again by the shared styling
                    // code below.
                    LiveTab.transform.Find("Background").GetComponent<Image>().enabled = !LiveTab.isOn;
                    SystemTab.transform.Find("Background").GetComponent<Image>().enabled = !SystemTab.isOn;
                }
                else
                {
                    // Same choice as in ArrangePopup: with at least one game friend the life
                    // placeholder is shown, and with none the invite placeholder is shown.
                    if (GameFriendsHelper.GetGameFriends().Count > 0)
                    {
                        LiveNullText.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("LiveNullText");
                        LiveNullText.gameObject.SetActive(true);
                        LiveNullImage.gameObject.SetActive(true);
                        NullFriend.gameObject.SetActive(false);
                        NullLive.gameObject.SetActive(true);
                    }
                    else
                    {
                        FriendNullText.GetComponent<TextMeshProUGUI>().text = TranslationHelper.Instance.GetTextValue("FriendNullText");
                        FriendNullText.gameObject.SetActive(true);
                        FriendNullImage.gameObject.SetActive(true);
                        NullLive.gameObject.SetActive(false);
                        NullFriend.gameObject.SetActive(true);
                    }
                }
            }
            LiveTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().color =
                LiveTab.isOn ? LiveColor : SystemColor;
            SystemTab.transform.FindChild("Label").gameObject.GetComponent<TextMeshProUGUI>().color =
                SystemTab.isOn ? LiveColor : SystemColor;
            LiveTab.transform.Find("Background").GetComponent<Image>().enabled = !LiveTab.isOn;
            SystemTab.transform.Find("Background").GetComponent<Image>().enabled = !SystemTab.isOn;
        }

        /// <summary>
        /// Mail rows are always attempted first, and life rows only with friend permission. Any
        /// exception is logged and swallowed, so rows built before the failure stay, and
        /// ArrangePopup still sets _loadComplete.
        /// </summary>
        private void CreatAllMessage()
        {
            try
            {
                CreateAllMails();
                if (CalviTecConfig.Instance.FriendPermission)
                {
                    CreatMessageItem();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("邮箱异常" + e);
            }
        }

        /// <summary>
        /// Builds one row per life message and sizes LiveContent to fit those rows.
        /// </summary>
        private void CreatMessageItem()
        {

            var contentRect = LiveContent.GetComponent<RectTransform>();
            // For example, two AskForLife and one ReceiveLife entries give 3 × 150 = 450 units of
            // height; an x delta of 0 leaves the width set by the anchors.
            var messages = MyMessageDataHelper.MessagesList;
            // Height is 150 per life message, the entries that get a row below.
            contentRect.sizeDelta = new Vector2(0, (MyMessageDataHelper.GetMessageList(MessageType.AskForLife).Count + MyMessageDataHelper.GetMessageList(MessageType.ReceiveLife).Count) * 150);
            foreach (Message message in messages)
            {
                // Other message types in MessagesList are skipped, which matches the count used
                // for the height.
                if (message.MessageType == MessageType.AskForLife ||
                    message.MessageType == MessageType.ReceiveLife)
                {
                    // The clone starts at the template's position with this object's rotation, and
                    // the row data is filled in before it is activated.
                    var go = Instantiate(LiveItem, LiveItem.transform.position, gameObject.transform.rotation);
                    go.GetComponent<mymLivesItem>().UpdateData(message);
                    go.SetActive(true);
                    // Passing false keeps the clone's local transform values instead of its world
                    // placement, and the scale is then forced back to one.
                    go.transform.SetParent(LiveContent.transform, false);
                    go.transform.localScale = Vector3.one;
                    messGoList.Add(go);
                }
            }
        }

        /// <summary>
        /// Returns without creating anything when FindNewNoticeMsg yields null; otherwise each
        /// notice becomes a system row tracked in noticeGoList.
        /// </summary>
        private void CreateAllNotice()
        {
            var notices = MyMessageDataHelper.FindNewNoticeMsg();
            if(notices== null)
            {
                return;
            }

            foreach (MailNotice notice in notices)
            {
                var go = Instantiate(SystemItem, SystemItem.transform.position, gameObject.transform.rotation);
                go.GetComponent<mymSystemItem>().UpdateData(notice);
                go.SetActive(true);
                go.transform.SetParent(SystemContent.transform, false);
                go.transform.localScale = Vector3.one;
                noticeGoList.Add(go);
            }
        }

        /// <summary>
        /// Returns when the player has no mail object. Personal mails are added before global
        /// mails, so the rows appear in that order, and each list is skipped when it is null.
        /// </summary>
        private void CreateAllMails()
        {
            if (NPlayer.Instance.Mail == null) return;

            List<JMail> mails = NPlayer.Instance.Mail.mails;
            if (mails != null)
            {
                foreach (var mail in mails)
                {
                    CreateMessageItem(mail);
                }
            }

            List<JGlobalMail> globalMails = NPlayer.Instance.Mail.gMails;
            if (globalMails != null)
            {
                for (int i = 0; i < globalMails.Count; i++)
                {
                    CreateMessageItem(globalMails[i]);
                }
            }
        }

        /// <summary>
        /// Shared by both mail kinds through BaseMail; the rows go under SystemContent and into
        /// noticeGoList, alongside any notice rows.
        /// </summary>
        private void CreateMessageItem(BaseMail mail)
        {
            var go = Instantiate(SystemItem, SystemItem.transform.position, gameObject.transform.rotation);
            go.GetComponent<mymSystemItem>().UpdateData(mail);
            go.SetActive(true);
            go.transform.SetParent(SystemContent.transform, false);
            go.transform.localScale = Vector3.one;
            noticeGoList.Add(go);
        }

        public void AllRejectClick()
        {
        }

        /// <summary>
        /// The network check comes before the click sound, so an offline tap gives only a tip. With
        /// no life messages, a tip is shown and nothing is sent.
        /// </summary>
        public void AllAgreeClick()
        {
            if (!NetworkHelper.CanConnect())//网络判断
            {
                SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strNotNetTipsNew"), -1f);
                return;
            }
            CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
            if (MyMessageDataHelper.GetMessageList(MessageType.AskForLife).Count <= 0 &&
                MyMessageDataHelper.GetMessageList(MessageType.ReceiveLife).Count <= 0
                )
            {
                SdkUIHelper.Instance.showTips(TranslationHelper.Instance.GetTextValue("strMymNoMes"), -1f);
                return;
            }
            // Each AskForLife message uses one SndLeft and each ReceiveLife message uses one
            // RcvLeft. For example, with SndLeft = 2 and three AskForLife entries, the first two
            // become AskForLifeOk, SndLeft reaches 0, and the third keeps its type.
            for (int i = 0; i < MyMessageDataHelper.MessagesList.Count; i++)
            {
                if (MyMessageDataHelper.MessagesList[i].MessageType == MessageType.AskForLife && MyMessageDataHelper.SndLeft > 0)
                {
                    MyMessageDataHelper.MessagesList[i].MessageType = MessageType.AskForLifeOk;
                    MyMessageDataHelper.SndLeft--;
                }
                if (MyMessageDataHelper.MessagesList[i].MessageType == MessageType.ReceiveLife && MyMessageDataHelper.RcvLeft > 0)
                {
                    MyMessageDataHelper.MessagesList[i].MessageType = MessageType.ReceiveLifeOk;
                    MyMessageDataHelper.RcvLeft--;
                }
            }
            // BulkOpt runs after all the types are rewritten, and the life rows are then removed
            // from the view.
            MyMessageDataHelper.BulkOpt();
            DestroyAllMessageItem();
        }

        /// <summary>
        /// Destroys only the life rows tracked in messGoList; the system rows are left in place.
        /// </summary>
        public void DestroyAllMessageItem()
        {
            for (int i = 0; i < messGoList.Count; i++)
            {
                Destroy(messGoList[i]);
            }
        }

        /// <summary>
        /// The dialog is disabled before the callback runs, so the callback sees it already hidden.
        /// </summary>
        public void ClickGoToFriends()
        {
            DialogDisable();
            if (GoToFriendCallBack != null)
            {
                GoToFriendCallBack();
            }
        }

        /// <summary>
        /// Disables this dialog and opens the ask-for-life dialog. Both the cancel path and the
        /// completion of FriendsAskedForlive re-enable this dialog.
        /// </summary>
        public void ClickGoToLives()
        {
            DialogDisable();
            DialogManager.Instance.ShowAskForLiveDialog((FriendData[] friends, HelpType type) => { DialogManager.Instance.FriendsAskedForlive(friends, type, () => DialogEnable(), null); }, () => DialogEnable(), TranslationHelper.Instance.GetTextValue("str46"), HelpType.AskLife);
        }

        /// <summary>
        /// Listeners must be removed while the references are still set, because nulling the fields
        /// first would make these calls fail. The fields are then cleared and unused assets
        /// unloaded.
        /// </summary>
        public void OnDestroy()
        {
            CloseButton.onClick.RemoveAllListeners();
            LiveTab.onValueChanged.RemoveAllListeners();
            SystemTab.onValueChanged.RemoveAllListeners();
            AllAgreeBtn.onClick.RemoveAllListeners();
            AllRejectBtn.onClick.RemoveAllListeners();
            GotoLiveBtn.onClick.RemoveAllListeners();
            GotoFriendBtn.onClick.RemoveAllListeners();

            LiveTab = null;
            SystemTab = null;
            LiveRedPointImage = null;
            SystemRedPointImage = null;
            LiveContent = null;
            SystemContent = null;
            LiveScrollRect = null;
            SystemScrollRect = null;
            NullLive = null;
            LiveNullText = null;
            LiveNullImage = null;
            GotoLiveBtn = null;
            NullFriend = null;
            FriendNullText = null;
            FriendNullImage = null;
            SystemNullText = null;
            SystemNullImage = null;
            GotoFriendBtn = null;
            CloseButton = null;
            AllAgreeBtn = null;
            AllRejectBtn = null;
            LiveItem = null;
            SystemItem = null;
            CanvasRect = null;
            messGoList = null;
            noticeGoList = null;
            Resources.UnloadUnusedAssets();
        }
    }
}
