/*
 * A pop-up that shows one of two layouts, chosen by an index. Its OK and cancel handlers go to the
 * base Arrange.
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
    /// The starter pack; layout 1 also leads to the new-player tasks.
    /// </summary>
    public class NovicepacksDialog : DialogScript
    {
        [HideInInspector] public DialogManager manager;
        public GameObject Layout0;
        public GameObject Layout1;

        public void ArrangePopup(Action onOkClicked, Action onCancelClicked, Camera dialogCamera, int layout)
        {
            Arrange(dialogCamera, onOkClicked, onCancelClicked);
            // Each layout is active only when the index matches it, so 0 shows Layout0 and 1 shows
            // Layout1. Any other value, such as 2, hides both.
            Layout0.SetActive(layout == 0);
            Layout1.SetActive(layout == 1);
        }
    }
}
