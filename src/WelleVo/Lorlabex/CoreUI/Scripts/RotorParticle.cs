using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a rotor spinning off.
    /// </summary>
    public class RotorParticle : MonoBehaviour
    {
    }
}
