/*
 * Every overload funnels into Show. Show arranges the dialog with only a cancel callback, stores
 * the purchase as _buy and fills the title, price and count. OkClicked then plays the click and
 * runs _buy. The overloads differ in when the dialog closes. The single-item ones close first and
 * then buy. The package ones pass the purchase a close action, so the dialog stays open until the
 * purchase calls it.
 */
using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.MatchEngine.Libs.DataStore;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// Offers a booster for coins: its name, price and count. Buy runs the purchase handed in;
    /// the balance button leads to the coin shop.
    /// </summary>
    public class BuyBoosterDialogScript : DialogScript
    {
        public Text Title;
        public Text Price;
        public Text Count;

        /// <summary>
        /// Set only by Show; OkClicked calls it without a check, so a Show must come before any OK
        /// click.
        /// </summary>
        private Action _buy;

        public void ArrangePopup(Action<SalePackage> onBuyClicked, Action onCancelClicked, Camera dialogCamera, SalePackage salePackage,
            LevelManager levelManager, SaleItemType type)
        {
            // Price comes from the package and the count is fixed at 1.
            Show(dialogCamera, () => CloseAndExecute(() => onBuyClicked(salePackage)), onCancelClicked, type, salePackage.Price, 1);
        }

        public void ArrangePopupInGame(Action<ShopOfferData, int> onBuyClicked, Action onCancelClicked, Camera dialogCamera,
            ShopOfferData offerData, LevelManager levelManager, SaleItemType type)
        {
            // The title comes from the offer's own SaleItemType, not from the type argument.
            Show(dialogCamera, () => CloseAndExecute(() => onBuyClicked(offerData, 1)), onCancelClicked, offerData.SaleItemType,
                offerData.CurPrice, 1);
        }

        /// <summary>
        /// A package of num offers; the purchase is handed a way to close the dialog once it is done.
        /// </summary>
        public void ArrangePopup(Action<ShopOfferData, int, Action> onBuyClicked, Action onCancelClicked, Camera dialogCamera,
            ShopOfferData offerData, int num, LevelManager levelManager)
        {
            // The shown price is the unit price times num, so CurPrice 30 and num 3 show "90" and
            // "x3".
            Show(dialogCamera, () => onBuyClicked(offerData, num, () => CloseAndExecute(null)), onCancelClicked,
                offerData.SaleItemType, offerData.CurPrice * num, num);
        }

        public void ArrangePopup(Action<ShopOfferData, int, Action> onBuyClicked, Action onCancelClicked, Camera dialogCamera,
            ShopOfferData offerData, LevelManager levelManager, SaleItemType type)
        {
            // Forwards to the package overload with num 1.
            ArrangePopup(onBuyClicked, onCancelClicked, dialogCamera, offerData, 1, levelManager);
        }

        private void Show(Camera dialogCamera, Action buy, Action onCancelClicked, SaleItemType type, int price, int count)
        {
            // No OK callback is passed to Arrange; the purchase is kept in _buy instead.
            Arrange(dialogCamera, null, onCancelClicked);
            _buy = buy;
            Title.text = TranslationHelper.Instance.GetTextValue("str" + type);
            Price.text = price.ToString();
            // Shown with an x in front, as in "x1".
            Count.text = "x" + count;
        }

        public override void OkClicked()
        {
            PlayClick();
            // The click sound plays before the purchase runs.
            _buy();
        }
    }
}
