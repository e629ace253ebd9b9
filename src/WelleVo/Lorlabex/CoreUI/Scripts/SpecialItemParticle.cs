using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a special piece being made.
    /// </summary>
    public class SpecialItemParticle : MonoBehaviour
    {
        public ParticleSystem SpecialItemCreationExplode;
        public ParticleSystem SpecialItemCreationExplode2;
    }
}
