using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of the touch on a special piece.
    /// </summary>
    public class SuperTouchParticle : MonoBehaviour
    {
    }
}
