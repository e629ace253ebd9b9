using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a pumpkin breaking, in phases.
    /// </summary>
    public class PumpkinParticle : MonoBehaviour
    {
        public ParticleSystem Phase1;

        public void PlayPhase1()
        {
            Phase1.Play();
        }

        public ParticleSystem Phase2;

        public void PlayPhase2()
        {
            Phase2.Play();
        }

        public ParticleSystem Phase3;

        public void PlayPhase3()
        {
            Phase3.Play();
        }
    }
}
