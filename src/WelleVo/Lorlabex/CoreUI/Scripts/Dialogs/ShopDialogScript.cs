using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The coin shop, on the tab asked for, with what the player has and what is missing. Coins are
    /// bought with money through the payment SDK, which confirms nothing here: a purchase does not
    /// come in, and closing the shop runs the cancel actions.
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

        [HideInInspector] public ShopTapType Tab;

        public void ArrangePopup(Action onPurchased, Action onCancelClicked, ShopTapType tab, int cost)
        {
            Arrange(null, onPurchased, onCancelClicked);
            Tab = tab;
            Title.text = TranslationHelper.Instance.GetTextValue("strShop" + tab);
            Balance.text = (tab == ShopTapType.Coins ? BalanceHelper.GetBalance() : CoinService.GetCurrencyBalance()).ToString();
            Cost.text = cost > 0 ? cost.ToString() : string.Empty;
        }

        /// <summary>
        /// Buy: the payment is not confirmed, so the player is told and the shop stays open.
        /// </summary>
        public override void OkClicked()
        {
            PlayClick();
            CurrentDialogManager.ShowTips(TranslationHelper.Instance.GetTextValue("str118"));
        }
    }
}
