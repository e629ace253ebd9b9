using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map's canvas: the top panel (lives and coins), the levels, the side panel and the
    /// inbox. Its coin and gold displays refresh themselves only while these are set, which the
    /// dialogs clear while they change the amounts; the lives refresh every frame.
    /// </summary>
    public class MapCanvasManager : MonoBehaviour
    {
        public static bool UpdateBalancePeriodically = true;
        public static bool UpdateGoldPeriodically = true;

        public TopPanelArrranger TopPanel;
        public Transform Levels;
        public Transform SidePanel;
        public InboxPanelScript InboxPanel;

        private void Awake()
        {
            TopPanel = AddPart("TopPanel").AddComponent<TopPanelArrranger>();
            Levels = AddPart("Levels").transform;
            SidePanel = AddPart("SidePanel").transform;
            InboxPanel = AddPart("InboxPanel").AddComponent<InboxPanelScript>();
            InboxPanel.gameObject.SetActive(false);
        }

        private void Update()
        {
            TopPanel.UpdateLives();
            if (UpdateBalancePeriodically)
            {
                TopPanel.UpdateBalance();
            }
        }

        private GameObject AddPart(string name)
        {
            var part = new GameObject(name);
            part.transform.SetParent(transform, false);
            return part;
        }

        /// <summary>
        /// A text of the map: an object of that name under the parent.
        /// </summary>
        public static Text AddText(Transform parent, string name, string value)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var text = go.AddComponent<Text>();
            text.text = value;
            return text;
        }

        /// <summary>
        /// A button of the map: a labelled object of that name under the parent, running onClick.
        /// </summary>
        public static Button AddButton(Transform parent, string name, string label, UnityAction onClick)
        {
            var button = AddText(parent, name, label).gameObject.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
