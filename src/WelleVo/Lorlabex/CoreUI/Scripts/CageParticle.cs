using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of cinnamon breaking off a block.
    /// </summary>
    public class CageParticle : MonoBehaviour
    {
    }
}
