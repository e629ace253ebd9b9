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
    /// Quit the level (or the game): quit, replay or go on playing. Shows whether music and sound
    /// are on.
    /// </summary>
    public class QuitDialogScript : DialogScript
    {
        public Text Title;
        public Text Message;
        public Text OkButton;
        public Text CancelButton;
        public Text OkButtonText;
        public Image QuitButtonActionImage;
        public Button ReplayButton;
        public GameObject MusicOff;
        public GameObject SoundOff;
        [HideInInspector] public LevelManager CurrentLevelManager;

        public event Action OnQuitAction;
        public event Action OnReplayAction;

        protected override void Wire()
        {
            base.Wire();
            ReplayButton.onClick.AddListener(() => CloseAndExecute(OnReplayAction));
        }

        public void SetSoundState()
        {
            IDataService store = Services.GetDataService();
            MusicOff.SetActive((bool?)store.GetValue(DataStoreKey.MuteMusic) == true);
            SoundOff.SetActive((bool?)store.GetValue(DataStoreKey.MuteSound) == true);
        }

        /// <summary>
        /// Replay is offered only inside a level.
        /// </summary>
        public void setReplayBtn()
        {
            ReplayButton.gameObject.SetActive(LevelManager.Instance != null);
        }

        /// <summary>
        /// OK quits. The manager hands the quit handler in both as an OK action and as the quit
    /// action, so OK runs the quit actions alone and the handler runs once.
        /// </summary>
        public override void OkClicked()
        {
            PlayClick();
            CloseAndExecute(OnQuitAction);
        }
    }
}
