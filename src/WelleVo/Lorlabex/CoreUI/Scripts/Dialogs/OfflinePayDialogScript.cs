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
    /// Pays a package through the SDK when the coins do not cover it: OK hands the package to the
    /// payment, which confirms nothing here.
    /// </summary>
    public class OfflinePayDialogScript : DialogScript
    {
        public Text Price;

        public void ArrangePopup(Action<SalePackage> onOkClicked, Action onCancelClicked, Camera dialogCamera, SalePackage salePackage)
        {
            Arrange(dialogCamera, () => onOkClicked(salePackage), onCancelClicked);
            Price.text = salePackage.Price.ToString();
        }
    }
}
