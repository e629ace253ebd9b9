using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a colour-changing cube changing colour.
    /// </summary>
    public class ColorChangeParticles : MonoBehaviour
    {
        public ParticleSystem ColorChangeParticle;
    }
}
