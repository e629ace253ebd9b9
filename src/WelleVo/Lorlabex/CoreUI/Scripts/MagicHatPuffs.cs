using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a magic hat puffing out an item.
    /// </summary>
    public class MagicHatPuffs : MonoBehaviour
    {
    }
}
