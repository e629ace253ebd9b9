/*
 * A full-screen result pop-up that shows, as plain text, the score of the level's current board.
 */
using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The red ranking's result of a level: its score.
    /// </summary>
    public class RedCraftResultDialog : FullScreenDialogScript
    {
        public Text Score;

        public void ArrangePopup(Level level, Camera dialogCamera, Action onOkClicked)
        {
            Arrange(dialogCamera, onOkClicked, null);
            // The score is read once, when the dialog is arranged, so later changes to the board
            // do not show here.
            Score.text = level.CurrentBoard.Score.ToString();
        }
    }
}
