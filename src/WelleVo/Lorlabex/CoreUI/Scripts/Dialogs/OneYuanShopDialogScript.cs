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
    /// The one-yuan offer: buying goes through the payment SDK, which confirms nothing here.
    /// </summary>
    public class OneYuanShopDialogScript : DialogScript
    {
        public void ArrangePopup(Action onOkClicked, Action onCancelClicked)
        {
            Arrange(null, onOkClicked, onCancelClicked);
        }
    }
}
