using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a move bomb ticking and going off.
    /// </summary>
    public class MoveBombParticles : MonoBehaviour
    {
    }
}
