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
    /// Adds a friend by id: OK sends the request the caller handed in.
    /// </summary>
    public class AddFriendDialogScript : DialogScript
    {
        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, Action onCancelClicked)
        {
            Arrange(dialogCamera, onOkClicked, onCancelClicked);
        }
    }
}
