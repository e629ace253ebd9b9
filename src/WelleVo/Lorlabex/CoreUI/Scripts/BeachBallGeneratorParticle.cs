/*
 * Drives a staged particle effect: SetPosition places the two phase objects, the three PlayPhase
 * methods step through the effect in order, and StopPhase hides everything. Phase 1 plays the
 * first entry of Phase1Particles. Phase 2 stops that entry, plays the second and hides Phase1.
 * Phase 3 turns off emission on every entry and plays the ring smoke. A separate Replace object
 * carries its own smoke, which is started and stopped on its own.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BeachBallGeneratorParticle : MonoBehaviour
    {
        private const float Phase1_0_StartSize = 0.7f;
        private const float Phase2_0_StartSize = 1.0f;

        private const float Phase1_1_EmissionRate = 30.0f;
        private const float Phase2_1_EmissionRate = 100.0f;

        private const float Phase1_1_StartSize = 0.05f;
        private const float Phase2_1_StartSize = 0.07f;

        private const float Phase1_1_StartLifetime = 0.3f;
        private const float Phase2_1_StartLifetime = 0.5f;

        private Color Phase1_0_StartColor = new Color(0.5f, 0.5f, 0.5f);
        private Color Phase2_0_StartColor = new Color(1.0f, 1.0f, 1.0f);

        public GameObject Phase1;
        public GameObject Phase2;
        public GameObject Replace;

        public ParticleSystem[] Phase1Particles;

        public ParticleSystem RingSmokeParticle;
        public ParticleSystem ReplaceSmokeParticle;

        public void SetPosition(BlockDirection direction = BlockDirection.RIGHT)
        {
            Vector3 pos = Vector3.zero;
            Vector3 rot = Vector3.zero;
            // Any direction other than LEFT takes the default: position (-0.424, 0.264, 0) with no
            // rotation. LEFT mirrors x to 0.424 and turns only Phase2 180 degrees about Y.
            switch (direction)
            {
                default:
                    pos = new Vector3(-0.424f, 0.264f, 0.0f);
                    break;
                case BlockDirection.LEFT:
                    pos = new Vector3(0.424f, 0.264f, 0.0f);
                    rot = new Vector3(0, 180, 0);
                    break;
            }

            Phase1.transform.localPosition = pos;
            Phase2.transform.localEulerAngles = rot;
            Phase2.transform.localPosition = pos;
        }

        public void StopPhase()
        {
            Phase1.SetActive(false);
            Phase2.SetActive(false);
            Replace.SetActive(false);
        }

        public void PlayPhase_1()
        {
            if (!Phase1.activeSelf)
            {
                Phase1.SetActive(true);

                // Emission is switched back on only when the object was inactive, which undoes
                // PlayPhase_3 after a StopPhase; while Phase1 stays active, emission is left as it
                // was.
                Phase1Particles[0].enableEmission = true;
                Phase1Particles[0].Play();
            }

            Phase1Particles[0].Play();
        }

        public void PlayPhase_2()
        {
            if (!Phase2.activeSelf)
            {
                Phase2.SetActive(true);

                // Needs at least two entries in Phase1Particles.
                Phase1Particles[1].enableEmission = true;
                Phase1Particles[0].Stop();
                Phase1Particles[1].Play();
            }

            Phase1.SetActive(false);

            Phase1Particles[1].Play();
        }

        public void PlayPhase_3()
        {
            for (int i = 0; i < Phase1Particles.Length; i++)
            {
                // Turning emission off stops new particles while live ones run out, rather than
                // clearing them.
                Phase1Particles[i].enableEmission = false;
            }

            RingSmokeParticle.Play();
        }

        public void PlayReplaceParticle()
        {
            if (!Replace.activeSelf)
            {
                Replace.SetActive(true);
            }

            ReplaceSmokeParticle.enableEmission = true;
            ReplaceSmokeParticle.Play();
        }

        public void StopReplaceParticle()
        {
            // Only stops emission; Replace stays active until StopPhase.
            ReplaceSmokeParticle.enableEmission = false;
        }
    }
}
