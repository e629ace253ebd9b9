using System;
using System.Collections;
using System.IO;
using Assets.Scripts.net;
using net.pomelo;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Exceptions;
using WelleVo.Lorlabex.Core.TiledFactory;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map of levels: a button for each level up to the highest reached, with its stars; the
    /// top panel with the lives and coins; the side panel (settings, inbox, mailbox). Choosing a
    /// level opens the pre-level dialog, whose play button opens the level screen on that level
    /// when a life is left, else the no-lives dialog. On arriving the map syncs what was played,
    /// fetches the friends to ask for lives and shows the gifts the server has sent. The back
    /// button is locked while a dialog comes in or goes out.
    /// </summary>
    public class MapManager : MonoBehaviour, ISidePanelDelegate
    {
        public static MapManager Instance;

        /// <summary>
        /// Set while a dialog comes in or goes out, so the back button does nothing meanwhile.
        /// </summary>
        public static bool BackButtonDisabled;

        [HideInInspector] public GameObject PrelevelPopup;
        public MapTouchManager CurrentTouchManager;
        public TopPanelArrranger TopPanelArrranger;
        public MapCanvasManager CurrentMapCanvasManager;
        public InboxPanelScript CurrentInboxPanel;
        public DialogManager CurrentDialogManager;
        public AudioManager CurrentAudioManager;

        private void Awake()
        {
            Instance = this;
            BackButtonDisabled = false;
            CurrentTouchManager = new GameObject("TouchManager").AddComponent<MapTouchManager>();
            CurrentTouchManager.transform.SetParent(transform, false);
            CurrentAudioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
            CurrentAudioManager.transform.SetParent(transform, false);
            CurrentMapCanvasManager = new GameObject("Canvas").AddComponent<MapCanvasManager>();
            CurrentMapCanvasManager.transform.SetParent(transform, false);
            TopPanelArrranger = CurrentMapCanvasManager.TopPanel;
            CurrentInboxPanel = CurrentMapCanvasManager.InboxPanel;
            CurrentInboxPanel.SidePanelDelegate = this;
            // The dialogs live through every scene once the login has made them.
            CurrentDialogManager = DialogManager.Instance;
            if (CurrentDialogManager == null)
            {
                CurrentDialogManager = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs"), transform).GetComponent<DialogManager>();
                CurrentDialogManager.name = "Dialogs";
            }
            CurrentDialogManager.CurrentMapManager = this;
            CurrentDialogManager.CurrentLevelManager = null;
            CurrentDialogManager.CurrentAudioManager = CurrentAudioManager;
        }

        private void Start()
        {
            ArrangeLevels();
            Transform side = CurrentMapCanvasManager.SidePanel;
            MapCanvasManager.AddButton(side, "Settings", "Settings", () => SidePanelButtonTapped(SidePanelButtonType.SettingsButton))
                .transform.localPosition = new Vector3(40, 1000, 0);
            MapCanvasManager.AddButton(side, "Inbox", "Inbox", () => SidePanelButtonTapped(SidePanelButtonType.InboxButton))
                .transform.localPosition = new Vector3(40, 900, 0);
            MapCanvasManager.AddButton(side, "Mailbox", "Mail", () => CloseSidePanel(OpenMailbox))
                .transform.localPosition = new Vector3(40, 800, 0);
            if (LoginSceneScript.LoggedIn && NetWorkModule.Instance != null)
            {
                NetWorkModule.Instance.Sync();
                PomeloHelper.GetFriend(() => { }, () => { }, true);
                StartCoroutine(NetWorkModule.Instance.ShowAttachement());
            }
        }

        /// <summary>
        /// Fetches the friends' messages and the mail, then opens the mailbox on them.
        /// </summary>
        private void OpenMailbox()
        {
            MyMessageDataHelper.GetData(() => NetWorkModule.Instance.GetMailList(
                () => CurrentDialogManager.ShowMyMessageDialog(null), () => CurrentDialogManager.ShowMyMessageDialog(null)), code => { });
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// A button for each level up to the highest reached, showing the stars won on it.
        /// </summary>
        private void ArrangeLevels()
        {
            int maxLevel = UserLevelDataHelper.GetMaxReachedCoreLevel();
            for (int levelNo = 1; levelNo <= maxLevel; levelNo++)
            {
                int chosen = levelNo;
                var button = MapCanvasManager.AddButton(CurrentMapCanvasManager.Levels, "Level " + levelNo, levelNo.ToString(), () => LevelSelected(chosen));
                button.transform.localPosition = new Vector3(360, 150 * levelNo, 0);
                int stars = UserLevelDataHelper.GetDataOfLevel(levelNo).StarsWon;
                MapCanvasManager.AddText(button.transform, "Stars", new string('★', stars) + new string('☆', Math.Max(0, 3 - stars)));
            }
        }

        /// <summary>
        /// Opens the pre-level dialog of the level, unless level selection is off; a level with no
        /// file yet gets the coming-soon dialog.
        /// </summary>
        public void LevelSelected(int levelNo)
        {
            if (!CurrentTouchManager.LevelSelectionEnabled)
            {
                return;
            }
            PlaySoundEffect(ShortAudioEffectType.ButtonClickClip);
            StartCoroutine(OpenLevel(levelNo));
        }

        /// <summary>
        /// A level that the hot update's manifest lists in another version than the one kept (the
        /// downloaded file, else the shipped one) is downloaded first; if that fails the kept one
        /// is opened.
        /// </summary>
        private IEnumerator OpenLevel(int levelNo)
        {
            FileEntity entity = HotUpdateHelper.instance.GetFileEntity(levelNo);
            if (entity != null && entity.FileMd5 != KeptLevelMd5(levelNo))
            {
                CurrentTouchManager.DisableLevelSelection();
                HotUpdateHelper.instance.AsyDownLoadLevel(levelNo);
                while (HotUpdateHelper.instance.NetWorkState == NetState.DownLoading)
                {
                    yield return null;
                }
                EnableAllTouches();
            }
            Level level;
            try
            {
                level = new TiledExportLevelFactory().LoadLevel(levelNo);
            }
            catch (GameException)
            {
                CurrentTouchManager.DisableLevelSelection();
                CurrentDialogManager.ShowNewLevelsComingSoonDialog(EnableAllTouches);
                yield break;
            }
            CurrentDialogManager.ShowPrelevelDialog(level, () => PlayLevel(levelNo), EnableAllTouches);
        }

        private static string KeptLevelMd5(int levelNo)
        {
            string downloaded = Path.Combine(Application.persistentDataPath, "level_" + levelNo + ".dat");
            if (File.Exists(downloaded))
            {
                return MD5Helper.HashString(File.ReadAllBytes(downloaded));
            }
            TextAsset shipped = Resources.Load<TextAsset>("Levels/level_" + levelNo);
            return shipped == null ? null : MD5Helper.HashString(shipped.text);
        }

        /// <summary>
        /// Opens the level screen on the level; without a life the no-lives dialog shows instead,
        /// and plays once a life is back.
        /// </summary>
        public void PlayLevel(int levelNo)
        {
            if (LivesHelper.GetLives().NumberOfLives <= 0 && !LivesHelper.HasUnlimitedLives())
            {
                CurrentTouchManager.DisableLevelSelection();
                CurrentDialogManager.ShowNoMoreLives(() => PlayLevel(levelNo), TranslationHelper.Instance.GetTextValue("strNoLives"), EnableAllTouches);
                return;
            }
            LevelManager.ChosenLevel = levelNo;
            SceneManager.LoadLevel(SceneName.GamePlay);
        }

        public void EnableAllTouches()
        {
            CurrentTouchManager.LevelSelectionEnabled = true;
        }

        /// <summary>
        /// A side panel button: the inbox opens beside the map, the map button closes it, and the
        /// settings open once it is closed.
        /// </summary>
        public void SidePanelButtonTapped(SidePanelButtonType buttonType)
        {
            PlaySoundEffect(ShortAudioEffectType.ButtonClickClip);
            switch (buttonType)
            {
                case SidePanelButtonType.InboxButton:
                    CurrentInboxPanel.gameObject.SetActive(true);
                    CurrentInboxPanel.InitInbox();
                    break;
                case SidePanelButtonType.MapButton:
                    CloseSidePanel();
                    break;
                case SidePanelButtonType.SettingsButton:
                    CloseSidePanel(CurrentDialogManager.ShowSettingsDialog);
                    break;
            }
        }

        public void CloseSidePanel(Action onStart = null)
        {
            if (onStart != null)
            {
                onStart();
            }
            CurrentInboxPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// There is no Facebook on this device: the side panel's connect button does nothing.
        /// </summary>
        public void ConnectToFacebook()
        {
            Debug.Log("MapManager > no Facebook to connect to");
        }

        public void PlaySoundEffect(ShortAudioEffectType Effect)
        {
            CurrentAudioManager.PlayShortAudioEffect(Effect);
        }
    }
}
