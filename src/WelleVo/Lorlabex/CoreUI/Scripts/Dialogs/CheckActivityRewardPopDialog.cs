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
    /// Whether an activity's reward can be taken, by the status the server gave.
    /// </summary>
    public class CheckActivityRewardPopDialog : DialogScript
    {
        public Text Message;

        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, int status)
        {
            Arrange(dialogCamera, onOkClicked, null);
            Message.text = TranslationHelper.Instance.GetTextValue("strActivityReward" + status);
        }
    }
}
