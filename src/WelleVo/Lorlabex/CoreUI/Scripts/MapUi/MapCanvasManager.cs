using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// The map's canvas; its coin and gold displays refresh themselves only while these are set,
    /// which the dialogs clear while they change the amounts.
    /// </summary>
    public class MapCanvasManager : MonoBehaviour
    {
        public static bool UpdateBalancePeriodically = true;
        public static bool UpdateGoldPeriodically = true;
    }
}
