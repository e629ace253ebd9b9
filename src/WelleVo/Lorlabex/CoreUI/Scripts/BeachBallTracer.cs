/*
 * Starts and stops a smoke trail: PlayTracer activates the smoke object and turns emission on,
 * while StopTracer only turns emission off, so live particles fade and the object stays active.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BeachBallTracer : MonoBehaviour
    {
        public ParticleSystem smokeParticle;
        public ParticleSystem destinationParticle;

        public void PlayTracer()
        {
            if (!smokeParticle.gameObject.activeSelf)
            {
                smokeParticle.gameObject.SetActive(true);
            }

            smokeParticle.enableEmission = true;
            smokeParticle.Play();
        }

        public void StopTracer()
        {
            smokeParticle.enableEmission = false;
        }
    }
}
