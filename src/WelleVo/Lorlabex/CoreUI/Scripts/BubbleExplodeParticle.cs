/*
 * Unity component holding two public ParticleSystem fields for other code to reach.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BubbleExplodeParticle : MonoBehaviour
    {
        public ParticleSystem BubbleParticleSystem;
        public ParticleSystem BubbleParticleSystem2;
    }
}
