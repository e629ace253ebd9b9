/*
 * Unity component whose only member is the public ParticleSystem field BowlingExplode.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BowlingExplodeParticle : MonoBehaviour
    {
        public ParticleSystem BowlingExplode;
    }
}
