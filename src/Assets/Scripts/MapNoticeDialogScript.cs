using System;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.CoreUI.Scripts;

namespace Assets.Scripts
{
    /// <summary>
    /// A notice of the map with a title and a text; the text shows once the dialog has arrived.
    /// OK runs what was handed in.
    /// </summary>
    public class MapNoticeDialogScript : DialogScript
    {
        public Text Title;
        public Text Message;

        public void ArrangePopup(Camera dialogCamera, Action onOkClicked, string title, string desc)
        {
            Arrange(dialogCamera, onOkClicked, null);
            Title.text = title;
            Message.text = desc;
            Message.enabled = false;
        }

        public void TextEnable()
        {
            Message.enabled = true;
        }
    }
}
