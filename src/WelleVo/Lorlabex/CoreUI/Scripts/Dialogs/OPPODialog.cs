/*
 * A pop-up whose OK and cancel buttons both report to one callback: true for OK, false for cancel.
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
    /// The OPPO store's welcome gift: OK takes it, cancel leaves it.
    /// </summary>
    public class OPPODialog : DialogScript
    {
        [HideInInspector] public DialogManager dialogManager;

        public void ArrangePopup(Action<bool> onGet)
        {
            // Handlers are appended with +=, so a second call on the same dialog adds a second
            // pair, and each click then calls onGet twice.
            OnOkButtonClickedEvents += () => onGet(true);
            OnCancelButtonClickedEvents += () => onGet(false);
        }
    }
}
