/*
 * Arranges the full-screen dialog with the OK callback and no cancel callback, then records the
 * dialog manager.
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
    /// The ranking of the running activity.
    /// </summary>
    public class ActivityRankDialog : FullScreenDialogScript
    {
        public void ArrangePopup(Camera dialogCamera, DialogManager manager, Action onOkClicked)
        {
            Arrange(dialogCamera, onOkClicked, null);
            // The manager is stored only after Arrange returns.
            CurrentDialogManager = manager;
        }
    }
}
