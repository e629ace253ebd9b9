/*
 * A reward pop-up that hands the camera and an OK-only handler to the base Arrange, then copies a
 * title, a message and a reward text into its three Text fields.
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
    /// The reward of a ranking: title, text and what it gives.
    /// </summary>
    public class RankGetGiftRewardDialog : DialogScript
    {
        [HideInInspector] public DialogManager mCurrentDialogManager;
        public Text Title;
        public Text Message;
        public Text Reward;

        public void ArrangePopup(int model, string title, string content, string reward, Camera dialogCamera, Action onOkClicked)
        {
            Arrange(dialogCamera, onOkClicked, null);
            // The strings are shown exactly as passed, replacing whatever text the prefab held.
            Title.text = title;
            Message.text = content;
            Reward.text = reward;
        }
    }
}
