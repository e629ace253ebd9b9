/*
 * Asks for a rating with two answers, both handed straight to Arrange with the dialog camera.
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
    /// Asks the player to rate the game: rate or later.
    /// </summary>
    public class RateUsDialogScript : DialogScript
    {
        public void ArrangePopup(Action onPostClicked, Action onCancelClicked, Camera dialogCamera)
        {
            // The post callback fills the OK slot; null in either slot is passed on unchanged, as
            // other dialogs also do.
            Arrange(dialogCamera, onPostClicked, onCancelClicked);
        }
    }
}
