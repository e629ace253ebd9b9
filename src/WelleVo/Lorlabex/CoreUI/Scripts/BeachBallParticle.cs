/*
 * Only holds references to the beach ball explosion particle systems, one main system plus six
 * variants, with no behavior of its own.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BeachBallParticle : MonoBehaviour
    {
        public ParticleSystem BeachBallExplodeMainParticle;

        public ParticleSystem BeachBallRedExplodeMainParticle;
        public ParticleSystem BeachBallBlueExplodeMainParticle;
        public ParticleSystem BeachBallGreenExplodeMainParticle;
        public ParticleSystem BeachBallYellowExplodeMainParticle;
        public ParticleSystem BeachBallSoftExplodeMainParticle;
        public ParticleSystem BeachBallWhiteExplodeMainParticle;
    }
}
