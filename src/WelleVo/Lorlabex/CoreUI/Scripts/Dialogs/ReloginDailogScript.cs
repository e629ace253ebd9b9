/*
 * A pop-up asking the player to log in again. Both OK and cancel handlers go to the base Arrange,
 * and the message comes from the translation table.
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
    /// Tells the player the session has ended; OK logs in again.
    /// </summary>
    public class ReloginDailogScript : DialogScript
    {
        public Text Message;

        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, Action onCancelClicked)
        {
            Arrange(dialogCamera, onOkClicked, onCancelClicked);
            // The text is looked up by its key each time the dialog is arranged, rather than being
            // fixed in the prefab.
            Message.text = TranslationHelper.Instance.GetTextValue("strRelogin");
        }
    }
}
