using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a toast being hit.
    /// </summary>
    public class ToastParticle : MonoBehaviour
    {
    }
}
