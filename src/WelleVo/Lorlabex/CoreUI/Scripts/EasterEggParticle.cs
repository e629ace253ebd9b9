using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of an egg cracking, in phases.
    /// </summary>
    public class EasterEggParticle : MonoBehaviour
    {
        public ParticleSystem Phase1;

        public void PlayPhase1()
        {
            Phase1.Play();
        }
    }
}
