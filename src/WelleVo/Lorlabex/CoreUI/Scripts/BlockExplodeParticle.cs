/*
 * Only holds three particle system references for a block explosion, with no behavior of its own.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BlockExplodeParticle : MonoBehaviour
    {
        public ParticleSystem GenericBlockExplodeParticle;

        public ParticleSystem GenericExplodeTrailParticle;

        public ParticleSystem GenericExplodeRingParticle;
    }
}
