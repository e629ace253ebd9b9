/*
 * Fills the prize dialog with a claim code and an address; Arrange gets null for OK, so only the
 * caller's cancel callback is wired in.
 */
using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using FendeNor.Lorlabex.Core.ValueObjects;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// A lucky-draw prize: what was won and the code or address to claim it.
    /// </summary>
    public class PrizeDialogScript : DialogScript
    {
        public Text Code;
        public Text Url;

        public void ArrangePopup(Action onCancelClicked, Camera dialogCamera, LuckyDrawClass info, SalePackage salePackage, string code, string url)
        {
            Arrange(dialogCamera, null, onCancelClicked);
            // The code and address strings are shown exactly as given, with no formatting or
            // checks.
            Code.text = code;
            Url.text = url;
        }
    }
}
