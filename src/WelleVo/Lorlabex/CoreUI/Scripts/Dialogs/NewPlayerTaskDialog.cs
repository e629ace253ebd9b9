/*
 * A full-screen dialog that keeps the new player's tasks and their records in two public lists for
 * callers to fill. ArrangePopup passes the camera and an OK handler to the base Arrange, then
 * stores the dialog manager in the inherited CurrentDialogManager.
 */
using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The new player's tasks and what has been done of them.
    /// </summary>
    public class NewPlayerTaskDialog : FullScreenDialogScript
    {
        /// <summary>
        /// Hidden from the Inspector, so both lists are set from code rather than in the editor.
        /// </summary>
        [HideInInspector] public List<NewPlayerTaskInterface> Task;
        [HideInInspector] public List<newbieTaskRecords> TaskRecords;

        public void ArrangePopup(Camera dialogCamera, DialogManager manager, Action onOkClicked)
        {
            // Null is passed as the cancel handler, so only OK gets a callback from this call.
            Arrange(dialogCamera, onOkClicked, null);
            CurrentDialogManager = manager;
        }
    }
}
