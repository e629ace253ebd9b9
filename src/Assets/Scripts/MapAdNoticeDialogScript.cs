using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.CoreUI.Scripts;

namespace Assets.Scripts
{
    /// <summary>
    /// A notice of the map that advertises an offer: a title and a text.
    /// </summary>
    public class MapAdNoticeDialogScript : DialogScript
    {
        public Text Title;
        public Text Message;

        public void ArrangePopup(Camera dialogCamera, string title, string desc)
        {
            Arrange(dialogCamera, null, null);
            Title.text = title;
            Message.text = desc;
        }
    }
}
