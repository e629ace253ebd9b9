using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// A button showing a switch: ToggleImage is the overlay shown while it is off.
    /// </summary>
    public class ToggleButtonImage : MonoBehaviour
    {
        public Image ToggleImage;
    }
}
