using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of ice breaking.
    /// </summary>
    public class IceParticle : MonoBehaviour
    {
    }
}
