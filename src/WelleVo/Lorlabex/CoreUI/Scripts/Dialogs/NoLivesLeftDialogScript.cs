using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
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
    /// (running onLivesEarned); ask friends, or cancel.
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
        /// Offers an ad for a life when one is loaded; the ad service is not in this build, so none is.
        /// </summary>
        public void ShowWatchAdVideo(MapManager mapManager)
        {
            HideWatchAdVideo();
        }
    }
}
