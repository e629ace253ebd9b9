/*
 * Builds the map's top panel in code: a lives text, a coins text and a shop button, each filled
 * once on creation. MapCanvasManager then refreshes the lives every frame and the coins only while
 * its balance flag is set. The shop and new-task actions both go through DialogManager.Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map's top panel: the lives, with the time to the next one while they are not full, and
    /// the coins, whose button opens the shop; its new-task button opens the new player's tasks.
    /// </summary>
    public class TopPanelArrranger : MonoBehaviour
    {
        public Text LivesText;
        public Text CoinsText;
        public Button ShopButton;

        private void Awake()
        {
            LivesText = MapCanvasManager.AddText(transform, "LivesText", "");
            LivesText.transform.localPosition = new Vector3(100, 1220, 0);
            CoinsText = MapCanvasManager.AddText(transform, "CoinsText", "");
            CoinsText.transform.localPosition = new Vector3(400, 1220, 0);
            // DialogManager.Instance is looked up at tap time, so it only has to exist by the
            // first tap.
            ShopButton = MapCanvasManager.AddButton(transform, "Shop", "+", () => DialogManager.Instance.MoreBalanceButtonTapped());
            ShopButton.transform.localPosition = new Vector3(500, 1220, 0);
            UpdateLives();
            UpdateBalance();
        }

        public void UpdateLives()
        {
            UserLivesData lives = LivesHelper.GetLives();
            string text = lives.NumberOfLives.ToString();
            if (LivesHelper.HasUnlimitedLives())
            {
                // Unlimited lives replace the count entirely, so no timer is shown.
                text = "∞";
            }
            else if (lives.NumberOfLives < Constants.MaximumLives)
            {
                // For example, 3 lives with 125 seconds to the next life gives "3 02:05"; "mm"
                // shows only the minutes part of the wait.
                text += " " + TimeSpan.FromSeconds(LivesHelper.TimeLeftInSecondsForNextLive(lives)).ToString(@"mm\:ss");
            }
            LivesText.text = text;
        }

        public void UpdateBalance()
        {
            CoinsText.text = CoinService.GetCurrencyBalance().ToString();
        }

        public void firstShowNewTaskPanel()
        {
            DialogManager.Instance.ShowNewTaskDialog(null, null, true);
        }
    }
}
