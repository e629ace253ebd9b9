using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// An icon of the map's functions (shop, mail, tasks, ...), where an unlocked function flies to.
    /// </summary>
    public class MapSystemIcon : MonoBehaviour
    {
    }
}
