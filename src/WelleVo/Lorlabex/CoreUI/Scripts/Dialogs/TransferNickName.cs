/*
 * A nickname pop-up whose OK click runs the passed handler and also an OkAction that callers may
 * set at any time. Its close button is hidden while tutorials are open.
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
    /// Asks for the player's nickname; OK runs the handler and then OkAction.
    /// </summary>
    public class TransferNickName : DialogScript
    {
        public Text NickName;
        [HideInInspector] public Action OkAction;

        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, bool isTutorialsOpen)
        {
            Arrange(dialogCamera, onOkClicked, null);
            // OkAction is checked at click time, so it may be set or changed after ArrangePopup,
            // and a null value is skipped.
            OnOkButtonClickedEvents += () =>
            {
                if (OkAction != null)
                {
                    OkAction();
                }
            };
            // With isTutorialsOpen true the close button is hidden, so the dialog cannot be closed
            // with it.
            CloseButton.gameObject.SetActive(!isTutorialsOpen);
        }
    }
}
