/*
 * Keeps at most one live instance of each kind of particle effect for a block. Each effect is
 * spawned on demand from a template held by the shared ParticlePrefabs singleton, with this
 * object's transform passed to Spawn. Most Init methods follow one lazy pattern: if the cached
 * field is non-null they return it; otherwise they spawn the template, take its component, store
 * it and return it. Stop and recycle methods hand an instance back through Recycle and null its
 * field, so the next Init spawns a new one; ResetParticles does this for every cached effect at
 * once. The six coloured explode methods share one field, and the candy jar method replaces its
 * instance on every call instead of caching.
 */
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BlockParticleUi : MonoBehaviour
    {
        /// <summary>
        /// Set by other code and never read in this class; OnDestroy clears it so the destroyed
        /// component keeps no reference to the block.
        /// </summary>
        [HideInInspector]public BlockUi CurrentBlockUi;
        
        
        /// <summary>
        /// Each field below caches at most one spawned effect of its kind. Null means none is live,
        /// and the matching Init spawns one on its next call.
        /// </summary>
        private IceGeneratorParticle _iceGeneratorParticles;
        private Freezer _iceExtendParticles;
        private IceParticle _iceParticles;
        private RockParticle _rockParticles;
        private TntParticle _tntParticles;
        private RotorParticle _rotorParticles;
        /// <summary>
        /// Stored as a plain ParticleSystem taken from the spawned template, with no wrapper
        /// component around it.
        /// </summary>
        private ParticleSystem _rotorFlashBooParticles;
        private ToastParticle _toastParticles;
        private BeachBallGeneratorParticle _beachBallGeneratorParticles;
        private EasterEggParticle _easterEggParticles;
        private PumpkinParticle _pumpkinParticles;
        private MoveBombParticles _movebombParticles;
        private BeachBallParticle  _beachBallParticles;
        private CageParticle _cageParticles;
        /// <summary>
        /// Public, unlike its neighbours, so code elsewhere can read or set it. Whatever is stored
        /// here is what InitFireParticles returns and what StopFireParticles and ResetParticles
        /// recycle.
        /// </summary>
        public FireParticle _fireParticles;
        private LegoParticle _legoParticles;
        private SpecialItemParticle _specialItems;
        private MagicHatPuffs _magicHats;
        private BowlingExplodeParticle _bowlingParticles;
        private ColorChangeParticles _ccc;
        /// <summary>
        /// Shared by all six coloured explode Init methods, so only one explode colour can be live
        /// at a time.
        /// </summary>
        private BlockExplodeParticle _blockExplode;
        private ComboHintsParticle _comboHint;
        private SoftExplodeParticle _softExplode;
        private GiftParticle _giftParticle;
        private CandyJarParticle _candyJarParticle;
        private SuperTouchParticle _superParticle;
        private RotorTapParticles _rotorTapParticles;
        
        /// <summary>
        /// Looked up on every access and never cached, so ParticlePrefabs.Instance must already
        /// exist whenever any Init method runs.
        /// </summary>
        private ParticlePrefabs CurrentParticlePrefabs { get { return ParticlePrefabs.Instance;} }

        /// <summary>
        /// The ?? returns the cached field when it is non-null. Otherwise the assignment in the
        /// parentheses spawns the template, stores the component and yields it as the result, so a
        /// second call returns the same instance.
        /// </summary>
        public IceGeneratorParticle InitIceGeneratorParticles()
        {
            return _iceGeneratorParticles ?? (_iceGeneratorParticles = CurrentParticlePrefabs
                       .IceGeneratorParticlesPrefab.Spawn(transform).GetComponent<IceGeneratorParticle>());
        }
        
        public Freezer InitIceExtendParticles()
        {
            return _iceExtendParticles ?? (_iceExtendParticles = CurrentParticlePrefabs
                       .IceExtendParticlesPrefab.Spawn(transform).GetComponent<Freezer>());
        }
        
        public IceParticle InitIceParticles()
        {
            return _iceParticles ?? (_iceParticles = CurrentParticlePrefabs
                       .IceParticlesPrefab.Spawn(transform).GetComponent<IceParticle>());
        }

        public RockParticle InitRockParticles()
        {
            return _rockParticles ?? (_rockParticles = CurrentParticlePrefabs
                       .RockParticlesPrefab.Spawn(transform).GetComponent<RockParticle>());
        }
        
        /// <summary>
        /// Reports whether a TNT effect is cached without spawning one, so callers can test before
        /// Init would create it.
        /// </summary>
        public bool CheckTntParticles()
        {
            return _tntParticles != null;
        }

        public TntParticle InitTntParticles()
        {
            return _tntParticles ?? (_tntParticles = CurrentParticlePrefabs
                .TntParticlesPrefab.Spawn(transform).GetComponent<TntParticle>());
            
        }

        /// <summary>
        /// Same test as CheckTntParticles, for the rotor effect; it never spawns.
        /// </summary>
        public bool CheckRotorParticles()
        {
            return _rotorParticles != null;
        }
        
        public RotorParticle InitRotorParticles()
        {
            return _rotorParticles ?? (_rotorParticles = CurrentParticlePrefabs
                .RotorParticlesPrefab.Spawn(transform).GetComponent<RotorParticle>());
            
        }

        /// <summary>
        /// Takes the ParticleSystem component straight from the spawned template and caches it like
        /// the other effects.
        /// </summary>
        public ParticleSystem InitRotorFlashBooParticles()
        {
            return _rotorFlashBooParticles ?? (_rotorFlashBooParticles = CurrentParticlePrefabs
                .RotorFlashBooParticlesPrefab.Spawn(transform).GetComponent<ParticleSystem>());
        }
        
        public ToastParticle InitToastParticles()
        {
            return _toastParticles ?? (_toastParticles = CurrentParticlePrefabs
                .ToastParticlesPrefab.Spawn(transform).GetComponent<ToastParticle>());
        }

        public BeachBallGeneratorParticle InitBeachBallGeneratorParticles()
        {
            return _beachBallGeneratorParticles ?? (_beachBallGeneratorParticles = CurrentParticlePrefabs
                       .BeachBallGeneratorParticlePrefab.Spawn(transform).GetComponent<BeachBallGeneratorParticle>());
        }
        
        public EasterEggParticle InitEasterEggParticles()
        {
            return _easterEggParticles ?? (_easterEggParticles = CurrentParticlePrefabs
                       .EasterEggParticlesPrefab.Spawn(transform).GetComponent<EasterEggParticle>());
        }
        
        public PumpkinParticle InitPumpkinParticles()
        {
            return _pumpkinParticles ?? (_pumpkinParticles = CurrentParticlePrefabs
                       .PumpkinParticlesPrefab.Spawn(transform).GetComponent<PumpkinParticle>());
        }
        
        public MoveBombParticles InitMoveBombParticles()
        {
            return _movebombParticles ?? (_movebombParticles = CurrentParticlePrefabs
                       .MoveBombParticlesPrefab.Spawn(transform).GetComponent<MoveBombParticles>());
        }

        public BeachBallParticle InitBeachBallParticles()
        {
            return _beachBallParticles ?? (_beachBallParticles = CurrentParticlePrefabs
                       .BeachBallParticlesPrefab.Spawn(transform).GetComponent<BeachBallParticle>());
        }
        
        public CageParticle InitCageParticles()
        {
            return _cageParticles ?? (_cageParticles = CurrentParticlePrefabs
                       .CageParticlesPrefab.Spawn(transform).GetComponent<CageParticle>());
        }

        /// <summary>
        /// Recycles the cage effect and clears the field so the next InitCageParticles spawns a new
        /// one; when nothing is cached it does nothing.
        /// </summary>
        public void ReCycleCage()
        {
            if (_cageParticles != null)
            {
                _cageParticles.gameObject.Recycle();
                _cageParticles = null;
            }

        }
        
        /// <summary>
        /// Because the cache is the public field, an instance assigned from outside is returned as
        /// it is rather than spawned.
        /// </summary>
        public FireParticle InitFireParticles()
        {
            return _fireParticles ?? (_fireParticles = CurrentParticlePrefabs
                       .FireParticlesPrefab.Spawn(transform).GetComponent<FireParticle>());
        }

        /// <summary>
        /// Ends the fire effect by recycling its object and clearing the field rather than stopping
        /// emission, so a later InitFireParticles spawns a new one.
        /// </summary>
        public void StopFireParticles()
        {
            if (_fireParticles != null)
            {
                _fireParticles.gameObject.Recycle();
                _fireParticles = null;
            }
        }
        
        public LegoParticle InitLegoParticles()
        {
            return _legoParticles ?? (_legoParticles = CurrentParticlePrefabs
                       .LegoParticlesPrefab.Spawn(transform).GetComponent<LegoParticle>());
        }
        
        public SpecialItemParticle InitSpecialItemParticles()
        {
            return _specialItems ?? (_specialItems = CurrentParticlePrefabs
                       .SpecialItemParticlesPrefab.Spawn(transform).GetComponent<SpecialItemParticle>());
        }
        
        /// <summary>
        /// Returns the cached instance or null and never spawns, unlike InitSpecialItemParticles.
        /// </summary>
        public SpecialItemParticle GetExistingSpecialItems()
        {
            return _specialItems;
        }

        /// <summary>
        /// Recycles and clears in the same way as StopFireParticles; it does nothing when no
        /// special item effect is cached.
        /// </summary>
        public void StopSpecialItemParticles()
        {
            if (_specialItems != null)
            {
                _specialItems.gameObject.Recycle();
                _specialItems = null;
            }
        }
        
        public MagicHatPuffs InitMagicHatParticles()
        {
            return _magicHats?? (_magicHats = CurrentParticlePrefabs
                       .MagicHatParticlesPrefab.Spawn(transform).GetComponent<MagicHatPuffs>());
        }
        
        public BowlingExplodeParticle InitBowlingParticles()
        {
            return _bowlingParticles ?? (_bowlingParticles = CurrentParticlePrefabs
                       .BowlingParticlesPrefab.Spawn(transform).GetComponent<BowlingExplodeParticle>());
        }

        /// <summary>
        /// Unlike the plain lazy Init methods, this re-enables the child renderer on every call,
        /// cache hits included, because StopCCCParticles hides it while keeping the instance.
        /// Example: Init, Stop, Init returns the same object both times, with its renderer shown
        /// again after the second Init.
        /// </summary>
        public ColorChangeParticles InitCCCParticles()
        {
            if (_ccc == null)
            {
                _ccc = CurrentParticlePrefabs.CCCParticlesPrefab.Spawn(transform).GetComponent<ColorChangeParticles>();
            }
            _ccc.ColorChangeParticle.GetComponent<Renderer>().enabled = true;
            return _ccc;
        }

        /// <summary>
        /// Hides and stops the colour-change effect but keeps it cached, so the next
        /// InitCCCParticles reuses it; only ResetParticles recycles it.
        /// </summary>
        public void StopCCCParticles()
        {
            if (_ccc !=null)
            {
                _ccc.ColorChangeParticle.GetComponent<Renderer>().enabled = false;
                _ccc.ColorChangeParticle.Stop();
            }
        }

        /// <summary>
        /// The first explode call of any colour spawns and caches an instance. Later calls of any
        /// colour return that same instance until ResetParticles clears the field. Example:
        /// InitYellowBlockExplode followed by InitRedBlockExplode returns the yellow effect both
        /// times.
        /// </summary>
        public BlockExplodeParticle InitYellowBlockExplode()
        {
            return _blockExplode?? (_blockExplode = CurrentParticlePrefabs.BlockExplodeParticlePrefabYellow
                .Spawn(transform).GetComponent<BlockExplodeParticle>());
        }

        /// <summary>
        /// Uses the same shared field as the other colours; the orange template is spawned only if
        /// nothing is cached yet.
        /// </summary>
        public BlockExplodeParticle InitOrangeBlockExplode()
        {
            return _blockExplode?? (_blockExplode = CurrentParticlePrefabs.BlockExplodeParticlePrefabOrange
                .Spawn(transform).GetComponent<BlockExplodeParticle>());
        }

        public BlockExplodeParticle InitRedBlockExplode()
        {
            return _blockExplode?? (_blockExplode = CurrentParticlePrefabs.BlockExplodeParticlePrefabRed
                .Spawn(transform).GetComponent<BlockExplodeParticle>());
        }
        public BlockExplodeParticle InitGreenBlockExplode()
        {
            return _blockExplode?? (_blockExplode = CurrentParticlePrefabs.BlockExplodeParticlePrefabGreen
                .Spawn(transform).GetComponent<BlockExplodeParticle>());
        }
        public BlockExplodeParticle InitBlueBlockExplode()
        {
            return _blockExplode?? (_blockExplode = CurrentParticlePrefabs.BlockExplodeParticlePrefabBlue
                .Spawn(transform).GetComponent<BlockExplodeParticle>());
        }
        public BlockExplodeParticle InitPurpleBlockExplode()
        {
            return _blockExplode?? (_blockExplode = CurrentParticlePrefabs.BlockExplodeParticlePrefabPurple
                .Spawn(transform).GetComponent<BlockExplodeParticle>());
        }
        
        /// <summary>
        /// Cached like the other lazy effects; only ResetParticles clears it.
        /// </summary>
        public RotorTapParticles InitRotorTapParticles()
        {
            return _rotorTapParticles?? (_rotorTapParticles = CurrentParticlePrefabs.RotorTapParticle.Spawn(transform).GetComponent<RotorTapParticles>());
        }
        

        /// <summary>
        /// Spawns the combo hint once; later calls return it until StopComboHint or ResetParticles
        /// clears the field.
        /// </summary>
        public ComboHintsParticle InitComboHint()
        {
            return _comboHint?? (_comboHint = CurrentParticlePrefabs.ComboHintParticlePrefab
                .Spawn(transform).GetComponent<ComboHintsParticle>());
        }

        /// <summary>
        /// Returns null when no combo hint is live and never spawns.
        /// </summary>
        public ComboHintsParticle GetComboHint()
        {
            return _comboHint;
        }

        /// <summary>
        /// Stops emission before recycling, then clears the field. ResetParticles recycles the hint
        /// without this Stop call.
        /// </summary>
        public void StopComboHint()
        {
            if(_comboHint ==null)
                return;
            
            _comboHint.ComboHintParticle.Stop();
            _comboHint.gameObject.Recycle();
            _comboHint = null;
        }
        

        /// <summary>
        /// Same lazy caching as the ?? form, written out in steps. It reads
        /// ParticlePrefabs.Instance directly instead of going through CurrentParticlePrefabs.
        /// </summary>
        public SoftExplodeParticle InitSoftExplode()
        {
            if (_softExplode != null)
                return _softExplode;
            
            var particle = ParticlePrefabs.Instance.SoftExplodeParticlePrefab.Spawn(transform);
            _softExplode = particle.GetComponent<SoftExplodeParticle>();
            return _softExplode;
        }
        
        public GiftParticle InitGiftParticle()
        {
            return _giftParticle ?? (_giftParticle = CurrentParticlePrefabs
                       .GiftParticlesPrefab.Spawn(transform).GetComponent<GiftParticle>());
        }

        /// <summary>
        /// Spawns a new instance on every call; one already stored goes back to the pool first. The
        /// field then points to the latest one. Colour mapping: SolidColor1 is yellow, 2 red, 3 blue, 4 green,
        /// 5 purple and 6 orange. Any other block type falls back to the red template.
        /// </summary>
        public CandyJarParticle InitCandyJarParticle(BlockType solidColor)
        {
            // The old instance is recycled but the field is not cleared here, because every switch
            // branch, the default included, assigns a newly spawned one.
            if (_candyJarParticle != null)
                _candyJarParticle.gameObject.Recycle();
            switch (solidColor)
            {
                case BlockType.SolidColor1:
                    _candyJarParticle = CurrentParticlePrefabs.YellowCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
                case BlockType.SolidColor2:
                    _candyJarParticle = CurrentParticlePrefabs.RedCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
                case BlockType.SolidColor3:
                    _candyJarParticle = CurrentParticlePrefabs.BlueCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
                case BlockType.SolidColor4:
                    _candyJarParticle = CurrentParticlePrefabs.GreenCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
                case BlockType.SolidColor5:
                    _candyJarParticle = CurrentParticlePrefabs.PurpleCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
                case BlockType.SolidColor6:
                    _candyJarParticle = CurrentParticlePrefabs.OrangeCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
                default:
                    _candyJarParticle = CurrentParticlePrefabs.RedCandyJarParticlesPrefab.Spawn(transform).GetComponent<CandyJarParticle>();
                    break;
            }
            
            // Always the instance spawned by this call, never a cached one from before.
            return _candyJarParticle;
        }
        
        /// <summary>
        /// Lazy caching with a local copy. A cache hit returns the stored field; a miss spawns,
        /// stores and returns the new component, so both paths give the same object that the field
        /// now holds.
        /// </summary>
        public SuperTouchParticle InitSuperParticle()
        {
            var particle = _superParticle;

            if (particle == null)
            {
                var spawnedParticle = CurrentParticlePrefabs.SuperParticlesPrefab.Spawn(transform).GetComponent<SuperTouchParticle>();
                particle = spawnedParticle;
                _superParticle = spawnedParticle;
            }

            return particle;
        }
        
        
        
        private void Start()
        {
            
        }

        /// <summary>
        /// Only drops references when this component is destroyed. It calls no Recycle, so spawned
        /// instances are not handed back to the pool here.
        /// </summary>
        private void OnDestroy()
        {
            CurrentBlockUi = null;
            _iceGeneratorParticles = null;
            _iceExtendParticles = null;
            _iceParticles = null;
            _tntParticles = null;
            _rotorParticles = null;            
            _rotorTapParticles = null;
            _rockParticles = null;
            _toastParticles = null;
            _beachBallGeneratorParticles = null;
            _easterEggParticles = null;
            _pumpkinParticles = null;
            _movebombParticles = null;
            _beachBallParticles = null;
            _cageParticles = null;
            _fireParticles = null;
            _legoParticles = null;
            _specialItems = null;
            _magicHats = null;
            _bowlingParticles = null;
            _ccc = null;
            _blockExplode = null;
            _comboHint = null;
            _softExplode = null;
            _giftParticle = null;
            _candyJarParticle = null;
            _superParticle = null;
        }

        /// <summary>
        /// Recycles every cached effect that is non-null and nulls its field, so each Init
        /// afterwards spawns a new instance; fields that are already null are skipped. Effects that
        /// were only stopped and kept, such as the colour-change one, are recycled here too.
        /// </summary>
        public void ResetParticles()
        {
            if (_pumpkinParticles != null)
            {
                _pumpkinParticles.gameObject.Recycle();
                _pumpkinParticles = null;
            }

            if (_beachBallGeneratorParticles != null)
            {
                _beachBallGeneratorParticles.gameObject.Recycle();
                _beachBallGeneratorParticles = null;
            }

            if (_iceParticles != null)
            {
                _iceParticles.gameObject.Recycle();
                _iceParticles = null;
            }

            if (_iceExtendParticles != null)
            {
                // CancelAll runs before Recycle so the freezer is told to cancel while it is still
                // this block's instance, not after it has gone back to the pool.
                _iceExtendParticles.CancelAll();
                _iceExtendParticles.gameObject.Recycle();
                _iceExtendParticles = null;
            }

            if (_tntParticles != null)
            {
                _tntParticles.gameObject.Recycle();
                _tntParticles = null;
            }

            if (_rotorTapParticles != null)
            {
                _rotorTapParticles.gameObject.Recycle();
                _rotorTapParticles = null;
            }

            if (_rotorParticles != null)
            {
                _rotorParticles.gameObject.Recycle();
                _rotorParticles = null;
            }
            
            if (_rockParticles != null)
            {
                _rockParticles.gameObject.Recycle();
                _rockParticles = null;
            }
            
            if (_easterEggParticles != null)
            {
                _easterEggParticles.gameObject.Recycle();
                _easterEggParticles = null;
            }
            
            if (_movebombParticles != null)
            {
                _movebombParticles.gameObject.Recycle();
                _movebombParticles = null;
            }
            
            if (_beachBallParticles != null)
            {
                _beachBallParticles.gameObject.Recycle();
                _beachBallParticles = null;
            }
            
            if (_cageParticles != null)
            {
                _cageParticles.gameObject.Recycle();
                _cageParticles = null;
            }
            
            if (_fireParticles != null)
            {
                _fireParticles.gameObject.Recycle();
                _fireParticles = null;
            }
            
            if (_legoParticles != null)
            {
                // Hides the four lego renderers before recycling, so a reused instance starts
                // hidden until something enables them again.
                _legoParticles.LegoParticle1.GetComponent<Renderer>().enabled = false;
                _legoParticles.LegoParticle3.GetComponent<Renderer>().enabled = false;
                _legoParticles.LegoPieceParticle.GetComponent<Renderer>().enabled = false;
                _legoParticles.ColorLegoPieceParticle.GetComponent<Renderer>().enabled = false;
                _legoParticles.gameObject.Recycle();
                _legoParticles = null;
            }
            
            if (_specialItems != null)
            {
                _specialItems.gameObject.Recycle();
                _specialItems = null;
            }

            if (_magicHats != null)
            {
                _magicHats.gameObject.Recycle();
                _magicHats = null;
            }
            
            // Recycled here even though StopCCCParticles only hides it, so this is where the
            // colour-change instance leaves the cache.
            if (_ccc != null)
            {
                _ccc.gameObject.Recycle();
                _ccc = null;
            }

            // Recycled without first stopping its particle system, unlike StopComboHint.
            if (_comboHint != null)
            {
                _comboHint.gameObject.Recycle();
                _comboHint = null;
            }

            // One field serves all six explode colours, so a single recycle clears whichever
            // colour was spawned.
            if(_blockExplode !=null)
            {
                _blockExplode.gameObject.Recycle();
                _blockExplode = null;

            }
            if (_softExplode != null)
            {
                _softExplode.gameObject.Recycle();
                _softExplode = null;
            }


            if (_bowlingParticles != null)
            {
                _bowlingParticles.gameObject.Recycle();
                _bowlingParticles = null;
            }
            
            if (_giftParticle != null)
            {
                _giftParticle.gameObject.Recycle();
                _giftParticle = null;
            }
            if (_toastParticles != null)
            {
                _toastParticles.gameObject.Recycle();
                _toastParticles = null;
            }
            // Clearing the candy jar here means the next InitCandyJarParticle finds nothing to
            // recycle and simply spawns.
            if (_candyJarParticle != null)
            {
                _candyJarParticle.gameObject.Recycle();
                _candyJarParticle = null;
            }
            if (_iceGeneratorParticles != null)
            {
                _iceGeneratorParticles.gameObject.Recycle();
                _iceGeneratorParticles = null;
            }
            if (_superParticle != null)
            {
                _superParticle.gameObject.Recycle();
                _superParticle = null;
            }
            // Recycled through the object the ParticleSystem sits on, in the same way as the
            // wrapper components above.
            if (_rotorFlashBooParticles != null)
            {
                _rotorFlashBooParticles.gameObject.Recycle();
                _rotorFlashBooParticles = null;
            }
        }
    }
}
