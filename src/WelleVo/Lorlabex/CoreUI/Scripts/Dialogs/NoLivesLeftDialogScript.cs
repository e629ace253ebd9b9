using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using net;
using net.Domain;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.MatchEngine.Libs.DataStore;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// No lives left: shows the time to the next life and closes by itself when one is back
    /// (running onLivesEarned); ask friends, watch an ad for a life, or cancel.
    /// </summary>
    public class NoLivesLeftDialogScript : DialogScript
    {
        public Text Title;
        public Text TimeLeft;
        public Button AskFriendButton;
        public Button WatchAdButton;

        public event Action OnCancelBreforeEvents;
        public event Action OnAskFriendClicked;

        private Action _onLivesEarned;

        public void Prepare(Camera dialogCamera, string title, DialogManager manager, LevelManager levelManager,
            Action onLivesEarned, Action onCancelClicked)
        {
            Arrange(dialogCamera, null, null);
            Title.text = title;
            CurrentDialogManager = manager;
            _onLivesEarned = onLivesEarned;
            HideWatchAdVideo();
        }

        protected override void Wire()
        {
            base.Wire();
            AskFriendButton.onClick.AddListener(() => CloseAndExecute(OnAskFriendClicked));
            WatchAdButton.onClick.AddListener(WatchAd);
        }

        private void Update()
        {
            var lives = LivesHelper.GetLives();
            if (lives.NumberOfLives > 0 || LivesHelper.HasUnlimitedLives())
            {
                CloseAndExecute(_onLivesEarned);
                return;
            }
            TimeSpan left = TimeSpan.FromSeconds(LivesHelper.TimeLeftInSecondsForNextLive(lives));
            TimeLeft.text = left.ToString(@"mm\:ss");
        }

        public override void CancelClicked()
        {
            if (OnCancelBreforeEvents != null)
            {
                OnCancelBreforeEvents();
            }
            base.CancelClicked();
        }

        public void HideWatchAdVideo()
        {
            WatchAdButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Offers an ad for a life while one may be shown: the ad service is there and today's cap
        /// is not reached.
        /// </summary>
        public void ShowWatchAdVideo(MapManager mapManager)
        {
            WatchAdButton.gameObject.SetActive(AdService.Instance != null && NPlayer.Instance.GetAdStatus(ADType.AdRescue));
        }

        /// <summary>
        /// A watched ad gives a life, logged for the server's sync, which closes the dialog, and
        /// counts against the cap; one not watched gives nothing and the offer stays.
        /// </summary>
        private void WatchAd()
        {
            PlayClick();
            HideWatchAdVideo();
            AdService.Instance.ShowAd(() =>
            {
                NPlayer.Instance.SetAdStatus(ADType.AdRescue);
                LivesHelper.IncreaseOne(true);
                SyncHelper.SaveOperation(new LevelOperation { awardStamina = 1 });
            }, () => ShowWatchAdVideo(null));
        }
    }
}
