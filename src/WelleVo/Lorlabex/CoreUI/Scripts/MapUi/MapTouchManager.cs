using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map's touches: whether a tap on a level may choose it.
    /// </summary>
    public class MapTouchManager : MonoBehaviour
    {
        public bool LevelSelectionEnabled = true;

        public void DisableLevelSelection()
        {
            LevelSelectionEnabled = false;
        }
    }
}
