using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a gift opening, in phases.
    /// </summary>
    public class GiftParticle : MonoBehaviour
    {
        public ParticleSystem Phase1;

        public void PlayPhase1()
        {
            Phase1.Play();
        }

        public ParticleSystem Phase2;

        /// <summary>
        /// The second phase plays where the gift flies to.
        /// </summary>
        public void PlayPhase2(Vector3 position)
        {
            Phase2.transform.position = position;
            Phase2.Play();
        }
    }
}
