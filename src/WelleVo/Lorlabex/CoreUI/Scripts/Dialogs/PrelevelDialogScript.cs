using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// Before a level: its number, the stars won so far and the boosters to take in. Play (OK) runs
    /// what was handed in; the bottom section with the friends' scores slides in after the top.
    /// </summary>
    public class PrelevelDialogScript : DialogScript
    {
        public GameObject TopSection;
        public GameObject Bottom;
        public Canvas PreLevelCanvas;
        public HighScorePanel HighScorePanel;
        public HighScorePanel LandscapeHighScores;
        public Text LevelNo;
        public Image[] Stars;

        [HideInInspector] public Level CurrentLevel;
        [HideInInspector] public List<BoosterType> SelectedBoosters;

        public void ArrangePopup(Level level, int stars, int levelNo, Action onPlayClicked, Action onCloseClicked,
            Camera dialogCamera, List<BoosterType> selectedBoosters)
        {
            Arrange(dialogCamera, onPlayClicked, null);
            ConfirmButton.name = "Play";
            CurrentLevel = level;
            SelectedBoosters = selectedBoosters ?? new List<BoosterType>();
            LevelNo.text = TranslationHelper.Instance.GetTextValue("strLevel") + " " + levelNo;
            for (var i = 0; i < Stars.Length; i++)
            {
                Stars[i].enabled = i < stars;
            }
        }

        /// <summary>
        /// In landscape the friends' scores stand beside the dialog instead of under it.
        /// </summary>
        public void ArrangeLandscapeBarPosition(bool animate)
        {
            LandscapeHighScores.gameObject.SetActive(!OrientationManager.IsPortrait(DialogCanvas.worldCamera));
            Bottom.SetActive(OrientationManager.IsPortrait(DialogCanvas.worldCamera));
        }
    }
}
