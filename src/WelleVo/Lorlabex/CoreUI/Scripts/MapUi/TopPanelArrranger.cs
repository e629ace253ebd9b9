using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map's top panel; its new-task button opens the new player's tasks.
    /// </summary>
    public class TopPanelArrranger : MonoBehaviour
    {
        public void firstShowNewTaskPanel()
        {
            DialogManager.Instance.ShowNewTaskDialog(null, null, true);
        }
    }
}
