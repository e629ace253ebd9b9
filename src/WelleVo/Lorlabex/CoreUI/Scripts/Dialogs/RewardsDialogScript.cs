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
    /// The rewards won; OK hands the dialog to the caller, which gives them.
    /// </summary>
    public class RewardsDialogScript : DialogScript
    {
        public void Init(Action<RewardsDialogScript> onOkayClicked, bool showCloseBtn)
        {
            OnOkButtonClickedEvents += () => onOkayClicked(this);
            CloseButton.gameObject.SetActive(showCloseBtn);
        }
    }
}
