using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of the fire on a lit block.
    /// </summary>
    public class FireParticle : MonoBehaviour
    {
    }
}
