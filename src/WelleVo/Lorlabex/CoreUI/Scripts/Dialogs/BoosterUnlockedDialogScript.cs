/*
 * Arranges the dialog with OK and cancel callbacks and fills the booster's name from the
 * translation table.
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
    /// A booster has been unlocked: its name and what it does.
    /// </summary>
    public class BoosterUnlockedDialogScript : DialogScript
    {
        public Text BoosterName;

        public void ArrangePopup(Action onOkClicked, Action onCancelClicked, BoosterType? boosterType, Camera dialogCamera, DialogManager manager)
        {
            Arrange(dialogCamera, onOkClicked, onCancelClicked);
            CurrentDialogManager = manager;
            // The key is "str" plus the enum name, so BoosterType.Vacuum looks up "strVacuum";
            // with no type the text is left empty.
            BoosterName.text = boosterType.HasValue ? TranslationHelper.Instance.GetTextValue("str" + boosterType.Value) : string.Empty;
        }
    }
}
