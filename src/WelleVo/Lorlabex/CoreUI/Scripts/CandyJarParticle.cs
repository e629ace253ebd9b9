using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a candy jar breaking.
    /// </summary>
    public class CandyJarParticle : MonoBehaviour
    {
    }
}
