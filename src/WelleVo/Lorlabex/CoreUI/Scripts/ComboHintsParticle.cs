using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of the glow of special pieces that would combine.
    /// </summary>
    public class ComboHintsParticle : MonoBehaviour
    {
        public ParticleSystem ComboHintParticle;
    }
}
