/*
 * Holds references to effect prefabs set in the Inspector and reaches them through one lazily made
 * instance. The first read of Instance loads the prefab from Resources, instantiates it and keeps
 * its component in a static field. Later reads return that same object until it is destroyed.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// The templates of the board's effects, which the block views spawn from. The level screen
    /// holds one, made from its prefab (Resources/Prefabs/ParticlePrefabs) on first use.
    /// </summary>
    public class ParticlePrefabs : MonoBehaviour
    {
        /// <summary>
        /// Static, so one copy serves every caller.
        /// </summary>
        private static ParticlePrefabs _instance;

        /// <summary>
        /// Effect prefabs assigned on the prefab asset in the Inspector; this class only stores
        /// them.
        /// </summary>
        public GameObject BeachBallGeneratorParticlePrefab;
        public GameObject BeachBallParticlesPrefab;
        public GameObject BlockExplodeParticlePrefabBlue;
        public GameObject BlockExplodeParticlePrefabGreen;
        public GameObject BlockExplodeParticlePrefabOrange;
        public GameObject BlockExplodeParticlePrefabPurple;
        public GameObject BlockExplodeParticlePrefabRed;
        public GameObject BlockExplodeParticlePrefabYellow;
        public GameObject BlueCandyJarParticlesPrefab;
        public GameObject BowlingParticlesPrefab;
        public GameObject CCCParticlesPrefab;
        public GameObject CageParticlesPrefab;
        public GameObject ComboHintParticlePrefab;
        public GameObject EasterEggParticlesPrefab;
        public GameObject FireParticlesPrefab;
        public GameObject GiftParticlesPrefab;
        public GameObject GreenCandyJarParticlesPrefab;
        public GameObject IceExtendParticlesPrefab;
        public GameObject IceGeneratorParticlesPrefab;
        public GameObject IceParticlesPrefab;
        public GameObject LegoParticlesPrefab;
        public GameObject MagicHatParticlesPrefab;
        public GameObject MoveBombParticlesPrefab;
        public GameObject OrangeCandyJarParticlesPrefab;
        public GameObject PumpkinParticlesPrefab;
        public GameObject PurpleCandyJarParticlesPrefab;
        public GameObject RedCandyJarParticlesPrefab;
        public GameObject RockParticlesPrefab;
        public GameObject RotorFlashBooParticlesPrefab;
        public GameObject RotorParticlesPrefab;
        public GameObject RotorTapParticle;
        public GameObject SoftExplodeParticlePrefab;
        public GameObject SpecialItemParticlesPrefab;
        public GameObject SuperParticlesPrefab;
        public GameObject TntParticlesPrefab;
        public GameObject ToastParticlesPrefab;
        public GameObject YellowCandyJarParticlesPrefab;

        public static ParticlePrefabs Instance
        {
            get
            {
                // Unity's == counts a destroyed object as null, so once the copy is destroyed the
                // next read makes a new one.
                if (_instance == null)
                {
                    // Resources.Load gives null when the prefab is missing, and Instantiate then
                    // throws. If the prefab lacks this component, GetComponent gives null, and
                    // every read instantiates again.
                    _instance = Instantiate(Resources.Load<GameObject>("Prefabs/ParticlePrefabs")).GetComponent<ParticlePrefabs>();
                }
                return _instance;
            }
        }
    }
}
