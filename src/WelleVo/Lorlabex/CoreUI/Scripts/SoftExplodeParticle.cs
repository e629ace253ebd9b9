using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a soft burst with stars.
    /// </summary>
    public class SoftExplodeParticle : MonoBehaviour
    {
        public ParticleSystem SoftExplode;
        public ParticleSystem StarExplosion;
    }
}
