using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of the ice generator's spreading effect, one system per direction.
    /// </summary>
    public class IceGeneratorParticle : MonoBehaviour
    {
        public ParticleSystem IceGeneratorUp;
        public ParticleSystem IceGeneratorDown;
        public ParticleSystem IceGeneratorLeft;
        public ParticleSystem IceGeneratorRight;
    }
}
