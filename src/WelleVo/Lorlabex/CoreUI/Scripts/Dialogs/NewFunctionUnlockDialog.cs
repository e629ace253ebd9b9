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
    /// A new function of the map is unlocked; it flies to its icon, then onMoveFinish runs.
    /// </summary>
    public class NewFunctionUnlockDialog : FlyEffectDialogScript
    {
        [HideInInspector] public DialogManager mCurrentDialogManager;
        public Text FunctionName;

        public void ArrangePopup(FunctionData functionData, MapSystemIcon icon, Camera dialogCamera, Action onMoveFinish)
        {
            Arrange(dialogCamera, onMoveFinish, onMoveFinish);
            FunctionName.text = functionData.Name;
        }
    }
}
