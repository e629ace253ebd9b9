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
    /// The banner of a level run out of moves: more moves for coins (OK), an ad, or giving up
    /// (cancel). The character slides in beside it once it has arrived.
    /// </summary>
    public class OutOfMovesDialogScript : DialogScript
    {
        public Text Title;
        public Text Message;
        public Button AdButton;
        public GameObject LorlabexImage;
        [HideInInspector] public LevelManager CurrentLevelManager;

        public event Action AdButtonClickedEvents;

        protected virtual string TitleKey
        {
            get { return "strOutOfMoves"; }
        }

        protected override void Wire()
        {
            base.Wire();
            AdButton.onClick.AddListener(() => CloseAndExecute(AdButtonClickedEvents));
        }

        public void ArrangePopup()
        {
            Title.text = TranslationHelper.Instance.GetTextValue(TitleKey);
            Message.text = TranslationHelper.Instance.GetTextValue(TitleKey + "Offer");
            LorlabexImage.SetActive(false);
            AdButton.gameObject.SetActive(AdButtonClickedEvents != null);
        }
    }
}
