using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a brick losing a layer.
    /// </summary>
    public class LegoParticle : MonoBehaviour
    {
        public ParticleSystem LegoParticle1;
        public ParticleSystem LegoParticle3;
        public ParticleSystem LegoPieceParticle;
        public ParticleSystem ColorLegoPieceParticle;
    }
}
