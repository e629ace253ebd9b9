using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of a rock or piggy breaking.
    /// </summary>
    public class RockParticle : MonoBehaviour
    {
        public ParticleSystem Pieces;

        public void PlayPhase(Vector3 position)
        {
            Pieces.transform.position = position;
            Pieces.Play();
        }
    }
}
