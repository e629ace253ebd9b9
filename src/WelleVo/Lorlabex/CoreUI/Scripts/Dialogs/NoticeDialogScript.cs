/*
 * Fills a dialog with one picture and passes the caller's two callbacks to the shared Arrange
 * setup, so the base dialog keeps the OK and cancel handling.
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
    /// Shows a notice picture; OK and cancel run what they were handed.
    /// </summary>
    public class NoticeDialogScript : DialogScript
    {
        public Image NoticeImage;

        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, Action onCancelClicked, Sprite sprite)
        {
            Arrange(dialogCamera, onOkClicked, onCancelClicked);
            // The sprite is set after Arrange, so the picture shown is the one of this call.
            NoticeImage.sprite = sprite;
        }
    }
}
