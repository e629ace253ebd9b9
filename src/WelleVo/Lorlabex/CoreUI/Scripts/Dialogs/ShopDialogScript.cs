using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using net.pomelo;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The coin shop, on the tab asked for, with what the player has and what is missing, and the
    /// shop table's packs. A pack chosen and confirmed is ordered from the server; its goods come
    /// only when the server reports the order paid (onShop). Closing the shop runs the cancel
    /// actions.
    /// </summary>
    public class ShopDialogScript : FullScreenDialogScript
    {
        public enum ShopTapType
        {
            Coins,
            Gold
        }

        /// <summary>
        /// Tells TalkingData of a paid purchase: its price, what was bought and the diamonds it gave.
        /// </summary>
        public static void TalkingDataPurchased(string price, string item, string diamonds = null)
        {
            TalkingDataGA.OnEvent("purchase", new Dictionary<string, object>
            {
                { "price", price }, { "item", item }, { "diamonds", diamonds }
            });
        }

        public Text Title;
        public Text Balance;
        public Text Cost;
        public Transform Offers;

        [HideInInspector] public ShopTapType Tab;

        private ShopOfferData _offer;

        public void ArrangePopup(Action onPurchased, Action onCancelClicked, ShopTapType tab, int cost)
        {
            Arrange(null, onPurchased, onCancelClicked);
            Tab = tab;
            Title.text = TranslationHelper.Instance.GetTextValue("strShop" + tab);
            Balance.text = (tab == ShopTapType.Coins ? BalanceHelper.GetBalance() : CoinService.GetGold()).ToString();
            Cost.text = cost > 0 ? cost.ToString() : string.Empty;
            foreach (ShopOfferData offer in ShopDataHelper.GetInstance().GetShopOffers(ShopOfferData.ShopDataType.Shop))
            {
                MapCanvasManager.AddButton(Offers, "Offer " + offer.Id, offer.Count + "+" + offer.Free, () => _offer = offer);
            }
        }

        /// <summary>
        /// Buy: orders the chosen pack. Its goods come with the server's word that it is paid; a
        /// refused order is told to the player. The shop stays open.
        /// </summary>
        public override void OkClicked()
        {
            PlayClick();
            if (_offer == null)
            {
                return;
            }
            NetWorkModule.Instance.Pay(int.Parse(_offer.Id), shopId =>
            {
                NetWorkModule.AddShopOffer(shopId.ToString());
                DialogManager.Instance.ShowTips(TranslationHelper.Instance.GetTextValue("strBuyComplate"));
            }, shopId => DialogManager.Instance.ShowTips(TranslationHelper.Instance.GetTextValue("str118")));
        }
    }
}
