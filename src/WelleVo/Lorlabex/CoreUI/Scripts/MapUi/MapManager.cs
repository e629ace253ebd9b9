using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map of levels, as far as the dialogs use it: the back button's lock, the kept
    /// pre-level popup, the map's touches and its top panel.
    /// </summary>
    public class MapManager : MonoBehaviour
    {
        public static MapManager Instance;

        /// <summary>
        /// Set while a dialog comes in or goes out, so the back button does nothing meanwhile.
        /// </summary>
        public static bool BackButtonDisabled;

        [HideInInspector] public GameObject PrelevelPopup;
        public MapTouchManager CurrentTouchManager;
        public TopPanelArrranger TopPanelArrranger;

        private void Awake()
        {
            Instance = this;
        }

        public void EnableAllTouches()
        {
            CurrentTouchManager.LevelSelectionEnabled = true;
        }
    }
}
