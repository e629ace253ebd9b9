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
    /// A question or a message with a title: OK and cancel run what they were handed.
    /// </summary>
    public class ConfirmDialogScript : DialogScript
    {
        public Text Title;
        public Text Message;
        public Text OkButtonText;
        public Text CsTitle;
        public Text CsOkButtonText;

        public void ArrangePopup(Action onOkClicked, Action onCancelClicked, Camera dialogCamera)
        {
            Arrange(dialogCamera, onOkClicked, onCancelClicked);
        }
    }
}
