using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of the tap on a rotor.
    /// </summary>
    public class RotorTapParticles : MonoBehaviour
    {
    }
}
