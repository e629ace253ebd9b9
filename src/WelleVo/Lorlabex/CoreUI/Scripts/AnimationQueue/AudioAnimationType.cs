using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
    /// <summary>
    /// Long audio effect type.
    /// </summary>
    public enum LongAudioEffectType
    {
        /// <summary>
        /// The stringer level start clip.
        /// </summary>
        StringerLevelStartClip,
		/// <summary>
		/// The stringer post game clip.
		/// </summary>
		StringerPostGameClip,
		/// <summary>
		/// The stringer win clip.
		/// </summary>
		StringerWinClip,
		/// <summary>
		/// The stringer perfect clip.
		/// </summary>
		StringerPerfectClip,
		/// <summary>
		/// The show simple banner.
		/// </summary>
		ShowSimpleBanner,
		/// <summary>
		/// The stinger fail clip.
		/// </summary>
		StingerFailClip,
	    /// <summary>
	    /// The stinger eggs clip.
	    /// </summary>
	    StingerEgsClip,
	    /// <summary>
	    /// The bones time clip.
	    /// </summary>
	    BonesTimeClip,
    }

    /// <summary>
    /// Short audio effect type.
    /// </summary>
    public enum ShortAudioEffectType
    {
        /// <summary>
        /// The level remaining move throw.
        /// </summary>
        LevelRemainingMoveThrow,
        /// <summary>
        /// The level remaining move place.
        /// </summary>
        LevelRemainingMovePlace,
        /// <summary>
        /// The goal reached.
        /// </summary>
        GoalReached,
        /// <summary>
        /// The collect hit.
        /// </summary>
        CollectHit,
        /// <summary>
        /// The spin Wheel won.
        /// </summary>
        WheelSpinWon,
        /// <summary>
        /// The rotor rotor combo.
        /// </summary>
        RotorRotorCombo,
        /// <summary>
        /// The rotor tnt combo.
        /// </summary>
        RotorTntCombo,
        /// <summary>
        /// The tnt tnt combo.
        /// </summary>
        TntTntCombo,
        /// <summary>
        /// The puzzle puzzle combo.
        /// </summary>
        PuzzlePuzzleCombo,
        /// <summary>
        /// The level unlock clip.
        /// </summary>
        LevelUnlockClip,
        /// <summary>
        /// The booster shine clip.
        /// </summary>
        BoosterShineClip,
        /// <summary>
        /// The cheer clip.
        /// </summary>
        CheerClip,
        /// <summary>
        /// The card box lost clip.
        /// </summary>
        CardBoxLostClip,
        /// <summary>
        /// The drill used clip.
        /// </summary>
        DrillUsedClip,
        /// <summary>
        /// The level fail slide clip.
        /// </summary>
        LevelFailSlideClip,
        /// <summary>
        /// The level complete dialog clip.
        /// </summary>
        LevelCompleteDialogClip,
        /// <summary>
        /// The win perfect clip.
        /// </summary>
        WinPerfectClip,
        /// <summary>
        /// The purchase booster.
        /// </summary>
        PurchaseBooster,
        /// <summary>
        /// The purchase money.
        /// </summary>
        PurchaseMoney,
        /// <summary>
        /// The name of the toy happy clip1.
        /// </summary>
        ToyNameHappyClip1,
        /// <summary>
        /// The name of the toy happy clip2.
        /// </summary>
        ToyNameHappyClip2,
        /// <summary>
        /// The name of the toy happy clip3.
        /// </summary>
        ToyNameHappyClip3,
        /// <summary>
        /// The name of the toy happy clip4.
        /// </summary>
        ToyNameHappyClip4,
        /// <summary>
        /// The name of the toy happy clip5.
        /// </summary>
        ToyNameHappyClip5,
        /// <summary>
        /// The name of the toy happy clip6.
        /// </summary>
        ToyNameHappyClip6,
        /// <summary>
        /// The name of the toy happy clip7.
        /// </summary>
        ToyNameHappyClip7,
        /// <summary>
        /// The name of the toy happy clip8.
        /// </summary>
        ToyNameHappyClip8,
        /// <summary>
        /// The name of the toy sad clip.
        /// </summary>
        ToyNameSadClip,
        /// <summary>
        /// The level star one clip.
        /// </summary>
        LevelStarOneClip,
        /// <summary>
        /// The level star three clip.
        /// </summary>
        LevelStarThreeClip,
        /// <summary>
        /// The level star two clip.
        /// </summary>
        LevelStarTwoClip,
        /// <summary>
        /// The train booster clip.
        /// </summary>
        TrainBoosterClip,
        /// <summary>
        /// The vacuum used clip.
        /// </summary>
        VacuumUsedClip,
        /// <summary>
        /// The click wrong clip.
        /// </summary>
        ClickWrongClip,
        /// <summary>
        /// The extra move clip.
        /// </summary>
        ExtraMoveClip,
        /// <summary>
        /// The map star clip.
        /// </summary>
        MapStarClip,
        /// <summary>
        /// The button click clip.
        /// </summary>
        ButtonClickClip,
        /// <summary>
        /// The button close clip.
        /// </summary>
        ButtonCloseClip,
        /// <summary>
        /// The tnt clip.
        /// </summary>
        TntClip,
        /// <summary>
        /// The brush used clip.
        /// </summary>
        BrushUsedClip,
        /// <summary>
        /// The row blast clip.
        /// </summary>
        RowBlastClip,
        /// <summary>
        /// The bucket booster clip.
        /// </summary>
        BucketBoosterClip,
        /// <summary>
        /// The goal slide down clip.
        /// </summary>
        GoalSlideDownClip,
        /// <summary>
        /// The goal slide up clip.
        /// </summary>
        GoalSlideUpClip,
        /// <summary>
        /// The win rescue clip.
        /// </summary>
        WinRescueClip,
        /// <summary>
        /// The life fill clip.
        /// </summary>
        LifeFillClip,
        /// <summary>
        /// The booster select deselect clip.
        /// </summary>
        BoosterSelectDeselectClip,
        /// <summary>
        /// The booster in clip.
        /// </summary>
        BoosterInClip,
        /// <summary>
        /// The booster out clip.
        /// </summary>
        BoosterOutClip,
        /// <summary>
        /// The booster train used block clips.
        /// </summary>
        BoosterTrainUsedBlockClips,
        /// <summary>
        /// The item beachball clip.
        /// </summary>
        ItemBeachballClip,
        /// <summary>
        /// The item lego clip.
        /// </summary>
        ItemLegoClip,
        /// <summary>
        /// The item lego layer clip.
        /// </summary>
        ItemLegoLayerClip,
        /// <summary>
        /// The item bubble clip.
        /// </summary>
        ItemBubbleClip,
        /// <summary>
        /// The item cage clip.
        /// </summary>
        ItemCageClip,
        /// <summary>
        /// The item cube bomb each move clip.
        /// </summary>
        ItemCubeBombEachMoveClip,
        /// <summary>
        /// The item cube bomb last5 moves clip.
        /// </summary>
        ItemCubeBombLast5MovesClip,
        /// <summary>
        /// The item cube bomb explode clip.
        /// </summary>
        ItemCubeBombExplodeClip,
        /// <summary>
        /// The item ice clip.
        /// </summary>
        ItemIceClip,
        /// <summary>
        /// The item ice spread clip.
        /// </summary>
        ItemIceSpreadClip,
        /// <summary>
        /// The item ice generator clip.
        /// </summary>
        ItemIceGeneratorClip,
        /// <summary>
        /// The item pin wheel one color.
        /// </summary>
        ItemPinWheelOneColor,
        /// <summary>
        /// The item pin wheel all colors.
        /// </summary>
        ItemPinWheelAllColors,
        /// <summary>
        /// The item piggy clip.
        /// </summary>
        ItemPiggyClip,
        /// <summary>
        /// The item puzzle explode clip.
        /// </summary>
        ItemPuzzleExplodeClip,
        /// <summary>
        /// The item puzzle charge clip.
        /// </summary>
        ItemPuzzleChargeClip,
        /// <summary>
        /// The item magic hat clip.
        /// </summary>
        ItemMagicHatClip,
        /// <summary>
        /// The item bowling clip.
        /// </summary>
        ItemBowlingClip,
        /// <summary>
        /// The item gift closed clip.
        /// </summary>
        ItemGiftClosedClip,
        /// <summary>
        /// The item gift opened clip.
        /// </summary>
        ItemGiftOpenedClip,
        /// <summary>
        /// The item double piggy clip.
        /// </summary>
        ItemDoublePiggyClip,
        /// <summary>
        /// The item toaster clip.
        /// </summary>
        ItemToasterClip,
        /// <summary>
        /// The item color changing cube clip.
        /// </summary>
        ItemColorChangingCubeClip,
        /// <summary>
        /// The item candy jar clip.
        /// </summary>
        ItemCandyJarClip,
        /// <summary>
        /// The item beach ball generator clip.
        /// </summary>
        ItemBeachBallGeneratorClip,
        /// <summary>
        /// The level complete star1.
        /// </summary>
        LevelCompleteStar1,
        /// <summary>
        /// The level complete star2.
        /// </summary>
        LevelCompleteStar2,
        /// <summary>
        /// The level complete star3.
        /// </summary>
        LevelCompleteStar3,
        /// <summary>
        /// The special item created.
        /// </summary>
        SpecialItemCreated,
        /// <summary>
        /// The special item merged.
        /// </summary>
        SpecialItemMerged,
        /// <summary>
        /// The easter egg level1.
        /// </summary>
        EasterEggLevel1,
        /// <summary>
        /// The easter egg level2.
        /// </summary>
        EasterEggLevel2,
        /// <summary>
        /// The pumpkin level1.
        /// </summary>
        PumpkinLevel1,
        /// <summary>
        /// The pumpkin level2.
        /// </summary>
        PumpkinLevel2,
        /// <summary>
        /// The pumpkin level3.
        /// </summary>
        PumpkinLevel3,
        /// <summary>
        /// The firework explosion clips.
        /// </summary>
        FireworkExplosionClips,
        /// <summary>
        /// The firework launch clips.
        /// </summary>
        FireworkLaunchClips,
        /// <summary>
        /// The firework sizzle clip.
        /// </summary>
        FireworkSizzleClip,
        /// <summary>
        /// The puzzle ray.
        /// </summary>
        PuzzleRay,
        /// <summary>
        /// The feedback1.
        /// </summary>
        Feedback1,
        /// <summary>
        /// The feedback2.
        /// </summary>
        Feedback2,
        /// <summary>
        /// The feedback3.
        /// </summary>
        Feedback3,
        /// <summary>
        /// The feedback4.
        /// </summary>
        Feedback4,
        /// <summary>
        /// The feedback5.
        /// </summary>
        Feedback5,
        /// <summary>
        /// The guide welcome.
        /// </summary>
        Guide_welcome,
        /// <summary>
        /// Guide_01_a to Guide_10_a are consecutive, values 95 to 104, right after Guide_welcome at
        /// 94. Guide_01_a + (n - 1) gives guide n: for n = 4 that is 98, Guide_04_a. This holds
        /// only while nothing is inserted inside the run.
        /// </summary>
        Guide_01_a,
        Guide_02_a,
        Guide_03_a,
        Guide_04_a,
        /// <summary>
        /// Guide numbers are two digits with a leading zero. A name built from a number must be
        /// padded: 5 becomes Guide_05_a, while 10 stays Guide_10_a.
        /// </summary>
        Guide_05_a,
        Guide_06_a,
        Guide_07_a,
        /// <summary>
        /// No member here has an explicit value. Adding or removing any member from
        /// LevelRemainingMoveThrow to Guide_welcome moves all ten guide values together, so
        /// integers kept for these clips would then name different clips.
        /// </summary>
        Guide_08_a,
        Guide_09_a,
        /// <summary>
        /// Last of the guide run, value 104. A further guide entry belongs right after this line to
        /// keep the run contiguous. Placing it anywhere else also renumbers moreBtn at 105 and
        /// everything after.
        /// </summary>
        Guide_10_a,
		/// <summary>
		/// The more button.
		/// </summary>
		moreBtn,
		/// <summary>
		/// The share pop.
		/// </summary>
		Share_pop,
        /// <summary>
        /// The bones time tip.
        /// </summary>
        BonesTimeTip,
        /// <summary>
        /// The start level clip.
        /// </summary>
        StartLevelClip,
        /// <summary>
        /// The prelevel booster clip.
        /// </summary>
        PrelevelBoosterClip,
        /// <summary>
        /// The game_item_cherry 临时
        /// </summary>
        game_item_cherry,
        /// <summary>
        /// The power kick clip.
        /// </summary>
        PowerKickClip,
        /// <summary>
        /// The heart particle system clip.
        /// </summary>
        HeartParticleSystemClip,
        /// <summary>
        /// The heart fly clip.
        /// </summary>
        HeartFlyClip,
        /// <summary>
        /// A pinwheel leaf takes its colour.
        /// </summary>
        ColorTargetUpdate,
        /// <summary>
        /// A pinwheel has all its colours.
        /// </summary>
        ColorTargetFinish
    }
}
