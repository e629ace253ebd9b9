using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a TNT going off.
    /// </summary>
    public class TntParticle : MonoBehaviour
    {
    }
}
