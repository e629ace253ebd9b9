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
    /// A note with a title and a text; OK closes it and runs what was handed in.
    /// </summary>
    public class NoteDialogScript : DialogScript
    {
        public Text Title;
        public Text Message;

        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, string title, string desc, DialogManager manager)
        {
            ArrangePopup(dialogCamera, manager);
            OnOkButtonClickedEvents += onOkClicked;
            Title.text = title;
            Message.text = desc;
        }

        /// <summary>
        /// The note of the game's rules.
        /// </summary>
        public void ArrangePopup(Camera dialogCamera, DialogManager manager)
        {
            Arrange(dialogCamera, null, null);
            CurrentDialogManager = manager;
            Title.text = TranslationHelper.Instance.GetTextValue("strNoteTitle");
            Message.text = TranslationHelper.Instance.GetTextValue("strNote");
        }
    }
}
