using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map's inbox, a side panel: one row for each of the server's notices, whose button takes
    /// the notice's gift and rebuilds the rows; "no messages" when there are none. Its map button
    /// closes it.
    /// </summary>
    public class InboxPanelScript : MonoBehaviour
    {
        public static InboxPanelScript Instance;

        public GameObject MessagePrefab;
        public Text EmptyText;
        public Button MapButton;

        /// <summary>
        /// The map, which the panel's buttons report to.
        /// </summary>
        [HideInInspector] public ISidePanelDelegate SidePanelDelegate;

        private readonly List<GameObject> _rows = new List<GameObject>();

        private void Awake()
        {
            Instance = this;
            if (MessagePrefab == null)
            {
                MessagePrefab = Resources.Load<GameObject>("Prefabs/MessagePrefab");
            }
            EmptyText = MapCanvasManager.AddText(transform, "EmptyText", TranslationHelper.Instance.GetTextValue("strMymNoMes"));
            MapButton = MapCanvasManager.AddButton(transform, "BackToMap", "X", () => SidePanelDelegate.CloseSidePanel());
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void InitInbox()
        {
            foreach (GameObject row in _rows)
            {
                Destroy(row);
            }
            _rows.Clear();
            int i = 0;
            foreach (MailNotice notice in NPlayer.Instance.MailNotices.Values)
            {
                GameObject row = Instantiate(MessagePrefab, transform);
                row.name = "Notice " + notice.Id;
                row.transform.localPosition = new Vector3(360, 1000 - 150 * i++, 0);
                var message = row.GetComponent<MessagePrefabScript>();
                AwardImage award = message.AwardImageGameObject.GetComponent<AwardImage>();
                if (award.ImageSprites.Length == 0)
                {
                    // The award tile's sprites, in the order of the awards' table, as the prefab has them.
                    award.ImageSprites = AwardBooster.AwardDictionary.OrderBy(p => p.Value)
                        .Select(p => Resources.Load<Sprite>("Sprites/Awards/" + p.Key)).ToArray();
                }
                message.ArrangeRow(notice);
                message.OkButton.onClick.AddListener(message.OnOkButtonClicked);
                _rows.Add(row);
            }
            EmptyText.gameObject.SetActive(_rows.Count == 0);
        }
    }
}
