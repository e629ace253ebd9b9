/*
 * Dialog whose only behaviour is putting the given string into its Text label.
 */
using WelleVo.Lorlabex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class NoConnection : DialogScript
    {
        public Canvas CameraCanvas;
        public Text Text;

        public void SetText(string text)
        {
            Text.text = text;
        }
    }
}
