/*
 * Drives the in-level booster bar. It shows how many of each booster the player holds, locks
 * buttons by the highest map level reached, and sells boosters for diamonds through dialogs. It
 * also moves the board between normal touch and a booster's use state. A tap, a purchase or a
 * character skill leads to EnterBoosterUseState, which highlights the button and switches the
 * touch manager. A board touch then comes back through BoosterUsedAt, which either leaves the
 * state and refreshes counts, or stays in it. The vacuum and paintbrush boosters are handled by
 * helper objects created with this component; the paintbrush helper gets the level manager only in
 * Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Boosters;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Touches;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.MatchEngine.Libs.Tasks;
using UnityEngine;
using UnityEngine.UI;
using BoosterType = FendeNor.Lorlabex.Core.BoosterOperations.BoosterType;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Task = WelleVo.MatchEngine.Libs.Tasks.Task;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Unity component for the booster bar; the five bar boosters (Vacuum, Rotor, Bucket, Drill,
    /// Paintbrush) each have a button, a count display and a particle effect.
    /// </summary>
    public class BoosterManagerUi : MonoBehaviour
    {
        public LevelManager CurrentLevelManager;
        public Canvas BoostersCanvas;
        public GameObject BottomPanel;
        public Canvas HighlightBoostersCanvas;

        public Button VacuumBoosterButton;
        public Button BucketBoosterButton;
        public Button DrillBoosterButton;
        public Button PaintbrushBoosterButton;
        public Button RotorBoosterButton;

        public ParticleSystem ChargerButtonParticle;
        public ParticleSystem DrillBoosterButtonParticle;
        public ParticleSystem BucketBoosterButtonParticle;
        public ParticleSystem PaintbrushBoosterButtonParticle;
        public ParticleSystem RotorBoosterButtonParticle;
        public ParticleSystem VacuumBoosterButtonParticle;

        public NumberDisplayer VacuumBoosterText;
        public NumberDisplayer DrillBoosterText;
        public NumberDisplayer PaintbrushBoosterText;
        public NumberDisplayer BucketBoosterText;
        public NumberDisplayer RotorBoosterText;
        public Sprite LockSprite;

        /// <summary>
        /// Set to false by both tap paths just before entering a use state.
        /// </summary>
        [HideInInspector]
        public bool IsPowerup = false;

        public BoosterDescriptor CurrentBoosterDescriptor;
        public GameObject PaintbrushAnimationPrefab;
        public GameObject VacuumAnimationPrefab;
        public GameObject TrainBoosterPrefab;
        public GameObject BikeSkillPrefab;
        public GameObject ShinSkillPrefab;

        private BlockSpacePoint _swapBlockSpace;
        private readonly VacuumBooster _vacuumBooster;
        private readonly PaintbrushBooster _paintbrushBooster;
        /// <summary>
        /// Coroutine task that hides the Drill button's particle; kept so HighlightBoosterButton
        /// can stop it.
        /// </summary>
        private Task _drillDisplayer;
        /// <summary>
        /// Frame in which _drillDisplayer was started, so a highlight in that same frame does not
        /// cancel it.
        /// </summary>
        private int _drillDisplayerEnabledAt;

        /// <summary>
        /// Both helpers are built at construction, so PaintbrushBooster and VacuumAnimator are
        /// never null, even before Start runs.
        /// </summary>
        public BoosterManagerUi()
        {
            _vacuumBooster = new VacuumBooster(this);
            _paintbrushBooster = new PaintbrushBooster();
        }

        /// <summary>
        /// Whether the current use state came from a character skill; it holds the value passed to
        /// the last EnterBoosterUseState call.
        /// </summary>
        public bool IsSkill
        {
            get { return _isSkill; }
        }

        public PaintbrushBooster PaintbrushBooster
        {
            get { return _paintbrushBooster; }
        }

        public VacuumBooster VacuumAnimator
        {
            get { return _vacuumBooster; }
        }

        /// <summary>
        /// Drops the inspector references and the five bar GameObjects when the component is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            CurrentLevelManager = null;
            BoostersCanvas = null;
            HighlightBoostersCanvas = null;
            VacuumBoosterButton = null;
            BucketBoosterButton = null;
            DrillBoosterButton = null;
            PaintbrushBoosterButton = null;
            RotorBoosterButton = null;
            ChargerButtonParticle = null;
            DrillBoosterButtonParticle = null;
            BucketBoosterButtonParticle = null;
            PaintbrushBoosterButtonParticle = null;
            RotorBoosterButtonParticle = null;
            VacuumBoosterButtonParticle = null;
            VacuumBoosterText = null;
            DrillBoosterText = null;
            PaintbrushBoosterText = null;
            BucketBoosterText = null;
            RotorBoosterText = null;
            LockSprite = null;
            CurrentBoosterDescriptor = null;
            PaintbrushAnimationPrefab = null;
            VacuumAnimationPrefab = null;
            TrainBoosterPrefab = null;
            Drill = null;
            Bucket = null;
            Paintbrush = null;
            Rotor = null;
            Vacuum = null;
        }

        /// <summary>
        /// Order matters: the bar is laid out first, then the vacuum helper is initialised, then
        /// the paintbrush helper receives the level manager it needs when tapped.
        /// </summary>
        public void Start()
        {
            ArrangeBoosterBar();
            _vacuumBooster.Init();
            _paintbrushBooster.CurrentLevelManager = CurrentLevelManager;
        }

        /// <summary>
        /// Refreshes only the numbers; with shouldEnable false it neither enables buttons nor
        /// applies lock sprites.
        /// </summary>
        public void UpdateBoosterCounts()
        {
            UpdateBoosterButtonCount(VacuumBoosterButton, VacuumBoosterText, BoosterType.Vacuum, false);
            UpdateBoosterButtonCount(RotorBoosterButton, RotorBoosterText, BoosterType.Rotor, false);
            UpdateBoosterButtonCount(BucketBoosterButton, BucketBoosterText, BoosterType.Bucket, false);
            UpdateBoosterButtonCount(DrillBoosterButton, DrillBoosterText, BoosterType.Drill, false);
            UpdateBoosterButtonCount(PaintbrushBoosterButton, PaintbrushBoosterText, BoosterType.Paintbrush, false);
        }

        /// <summary>
        /// A booster is locked while the highest map level reached is below its threshold. For
        /// example, with max level 10, Drill (8) is open and Rotor (12) is locked.
        /// </summary>
        public static bool IsBoosterLocked(BoosterType boosterType)
        {
            // A missing stored value counts as level 0, so every listed booster is locked for a
            // fresh player.
            var maxLevel = (int?)Services.GetDataService().GetValue(DataStoreKey.MaxMapLevel) ?? 0;
            // When the loading screen's EnterLevel flag is set, the level is treated as
            // Constants.MaxLevel. On every call this block also adds 999 of each bar booster and
            // 10000 to the balance.
            if (LoadingScreen.Instance.EnterLevel)
            {
                maxLevel = Constants.MaxLevel;
                var boosters = new Dictionary<BoosterType, int>
                {
                    { BoosterType.Vacuum, 999 },
                    { BoosterType.Rotor, 999 },
                    { BoosterType.Bucket, 999 },
                    { BoosterType.Drill, 999 },
                    { BoosterType.Paintbrush, 999 },
                };
                foreach (var booster in boosters)
                {
                    BoosterManager.AddBooster(booster.Key, booster.Value);
                }
                BalanceHelper.EditBalance(10000);
            }

            // Each case compares against a fixed level threshold; Paintbrush and PaintbrushStep2
            // share the same threshold of 33.
            switch (boosterType)
            {
                case BoosterType.Vacuum:
                    if (maxLevel < 20)
                        return true;
                    else
                        return false;
                case BoosterType.Rotor:
                    if (maxLevel < 12)
                        return true;
                    else
                        return false;
                case BoosterType.Bucket:
                    if (maxLevel < 25)
                        return true;
                    else
                        return false;
                case BoosterType.Drill:
                    if (maxLevel < 8)
                        return true;
                    else
                        return false;
                case BoosterType.Tnt:
                    if (maxLevel < 18)
                        return true;
                    else
                        return false;
                case BoosterType.Paintbrush:
                case BoosterType.PaintbrushStep2:
                    if (maxLevel < 33)
                        return true;
                    else
                        return false;
                case BoosterType.RotorItem:
                    if (maxLevel < 13)
                        return true;
                    else
                        return false;
                case BoosterType.PuzzleCube:
                    if (maxLevel < 26)
                        return true;
                    else
                        return false;

            }
            // Any type without a case here, such as MidLives, is never reported as locked.
            return false;
        }

        /// <summary>
        /// Maps a level number to the booster first offered at that level, or null when the level
        /// unlocks nothing, in step with the thresholds of IsBoosterLocked.
        /// </summary>
        public static BoosterType? UnlockedBoosterTypeAtLevel(int level)
        {
            // Only the five bar boosters have a level here; for example 12 gives Rotor, while 13
            // gives null even though RotorItem's lock threshold is 13.
            switch (level)
            {
                case 8:
                    return BoosterType.Drill;
                case 12:
                    return BoosterType.Rotor;
                case 20:
                    return BoosterType.Vacuum;
                case 25:
                    return BoosterType.Bucket;
                case 33:
                    return BoosterType.Paintbrush;
            }
            return null;
        }

        /// <summary>
        /// Applies the lock look to a button. An unlocked booster leaves the button as it is, so
        /// nothing here undoes an earlier lock.
        /// </summary>
        public static void CheckLockStateOfBoosterButton(BoosterType boosterType, Button boosterButton,
            Sprite lockSprite)
        {
            bool lockState = IsBoosterLocked(boosterType);

            if (lockState)
            {
                // Tnt, RotorItem and PuzzleCube keep their own sprite when locked; every other
                // type gets the lock sprite.
                switch (boosterType)
                {
                    case BoosterType.Tnt:
                        break;
                    case BoosterType.RotorItem:
                        break;
                    case BoosterType.PuzzleCube:
                        break;

                    default:
                        {
                            boosterButton.image.sprite = lockSprite;
                            // Resizes the image to the lock sprite's own pixel size, since it may
                            // differ from the booster artwork.
                            boosterButton.image.SetNativeSize();
                        }
                        break;

                }
                // Every locked button becomes non-interactive, and all its direct children (count
                // text, effects) are hidden.
                boosterButton.interactable = false;
                foreach (Transform child in boosterButton.gameObject.transform)
                {
                    child.gameObject.SetActive(false);
                }
                return;
            }
        }

        /// <summary>
        /// Full refresh: counts plus enabling and lock checks. forceLight reaches only the Drill
        /// button, where it plays the particle even when the count did not rise.
        /// </summary>
        public void ArrangeBoosterBar(bool forceLight = false)
        {
            UpdateBoosterButtonCount(VacuumBoosterButton, VacuumBoosterText, BoosterType.Vacuum, true, LockSprite);
            UpdateBoosterButtonCount(RotorBoosterButton, RotorBoosterText, BoosterType.Rotor, true, LockSprite);
            UpdateBoosterButtonCount(BucketBoosterButton, BucketBoosterText, BoosterType.Bucket, true, LockSprite);
            UpdateBoosterButtonCount(DrillBoosterButton, DrillBoosterText, BoosterType.Drill, true, LockSprite, forceLight);
            UpdateBoosterButtonCount(PaintbrushBoosterButton, PaintbrushBoosterText, BoosterType.Paintbrush, true, LockSprite);
        }

        /// <summary>
        /// Fades the button effect over two seconds: emission stops after one second, and the
        /// renderer is hidden one second later so live particles can finish.
        /// </summary>
        private static IEnumerator DisableParticle(ParticleSystem particle)
        {
            yield return new WaitForSeconds(1);
            particle.Stop();
            yield return new WaitForSeconds(1);
            particle.GetComponent<Renderer>().enabled = false;
        }


        /// <summary>
        /// Overload for NumberDisplayer counts. It does nothing if the button, the display or the
        /// booster item set is missing.
        /// </summary>
        private void UpdateBoosterButtonCount(Button button, NumberDisplayer countText, BoosterType type, bool shouldEnable, Sprite lockSprite = null, bool forceLight = false)
        {
            if (button == null || countText == null)
            {
                return;
            }

            var boosterItems = BoosterManager.GetAllBoosterItem(type);
            if (boosterItems == null)
            {
                return;
            }

            // The shown number is the sum over every item of this type; for example, items holding
            // 2 and 3 show 5.
            var totalItemSize = 0;
            foreach (var item in boosterItems)
            {
                totalItemSize += item.Value.BoosterCount;
            }

            if (totalItemSize > 0)
            {
                if (shouldEnable)
                {
                    // The button component is only ever switched on here; a count of zero does not
                    // switch it off.
                    button.enabled = true;
                }

                int shownCount = 0;
                if (type == BoosterType.Drill)
                {
                    // The Drill particle plays when forceLight is set, or when the displayed text
                    // parses as a number below the new total. For example, "2" shown and a total
                    // of 3 lights it. A "+" does not parse, so it lights only with forceLight.
                    if (forceLight || Int32.TryParse(countText.Text, out shownCount))
                    {
                        if (forceLight || totalItemSize > shownCount)
                        {
                            DrillBoosterButtonParticle.GetComponent<Renderer>().enabled = true;
                            DrillBoosterButtonParticle.Play();
                            // The fade task is stored with the current frame so the Drill
                            // highlight code can tell it apart from a task started in an earlier
                            // frame.
                            _drillDisplayer = new Task(DisableParticle(DrillBoosterButtonParticle));
                            _drillDisplayerEnabledAt = Time.frameCount;
                        }
                    }
                }
                countText.UpdateText(totalItemSize.AsString());
            }
            else
            {

                // A zero total shows "+" instead of a count.
                countText.UpdateText("+");

            }

            // Lock checks run only on full refreshes, after the count is written, so a locked
            // button still ends up hidden and non-interactive.
            if (shouldEnable)
            {
                CheckLockStateOfBoosterButton(type, button, lockSprite);
            }
        }

        /// <summary>
        /// Overload for plain Text labels. It reads the single store item of the type rather than
        /// summing all items, and plays no particle.
        /// </summary>
        private static void UpdateBoosterButtonCount(Button button, Text countText, BoosterType type, bool shouldEnable,
          Sprite lockSprite = null)
        {
            if (button == null || countText == null)
            {
                return;
            }

            // Nothing is changed when no store item exists for the type, including the lock check.
            if (BoosterManager.GetBoosterStoreItem(type) != null)
            {
                var count = BoosterManager.GetBoosterStoreItem(type).BoosterCount;
                if (count > 0)
                {
                    if (shouldEnable)
                    {
                        button.enabled = true;
                    }
                    countText.text = count.AsString();
                }
                else
                {
                    countText.text = "+";
                }

                if (shouldEnable)
                {
                    CheckLockStateOfBoosterButton(type, button, lockSprite);
                }
            }
        }

        /// <summary>
        /// Buys through the three-argument overload, then resumes the game after it, whether or not
        /// the purchase went through.
        /// </summary>
        public void BoosterDialogBuyButtonWithoutReturnOnNoConn(ShopOfferData offerData, int count)
        {
            BoosterDialogBuyButton(offerData, count, false);
            CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentGameState.ResumeGame();
        }

        /// <summary>
        /// Resumes the game before buying; the buy-coins dialog uses this overload as its retry
        /// after coins are added.
        /// </summary>
        public void BoosterDialogBuyButton(ShopOfferData offerData, int count)
        {
            LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.ResumeGame();
            BoosterDialogBuyButton(offerData, count, true);
        }

        /// <summary>
        /// A booster paid on the device (not with diamonds): one is given, the bar shows it and
        /// its use starts, as after a purchase with diamonds.
        /// </summary>
        public void offlineAddBooster(BoosterType boosterType)
        {
            BoosterManager.AddBooster(boosterType, 1);
            ArrangeBoosterBar();
            // The use state starts after the same 0.4-second delay as after a purchase.
            StartCoroutine(EnterBoosterUseStateEnumerator(boosterType));
        }

        /// <summary>
        /// Charges price times count in diamonds. The balance must be strictly greater than the
        /// cost: with price 30 and count 2, a balance of exactly 60 is refused.
        /// </summary>
        public void BoosterDialogBuyButton(ShopOfferData offerData, int count, bool shouldReturn)
        {
            var preCost = offerData.CurPrice * count;
            if (BalanceHelper.GetBalance() > preCost)
            {
                // Math.Abs keeps the change a deduction even if the computed cost were negative.
                BalanceHelper.EditBalance(-Math.Abs(preCost));
                TDGAItem.OnPurchase(offerData.Id, offerData.Props[0].PropNumber, preCost);
                BoosterManager.BoosterBought(offerData, count);
                CurrentLevelManager.CurrentLevel.CurrentKontagentData.BoosterBought(offerData, count);
                CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.PurchaseBooster);
                // The bar is refreshed before entering the use state, so the new count is already
                // shown when the booster becomes active.
                ArrangeBoosterBar();
                // The sale item is mapped back to a booster type; when it maps to none, the
                // purchase only adds stock.
                BoosterType? boosterType = SalePacksHelper.GetBoosterType(offerData.SaleItemType);
                if (boosterType != null)
                {
                    StartCoroutine(EnterBoosterUseStateEnumerator((BoosterType)boosterType));
                }
                return;
            }

            // Not enough diamonds opens the buy-coins dialog. Its first callback retries the
            // purchase. Its second pauses the game and reopens the in-game booster offer, whose
            // cancel resumes the game.
            CurrentLevelManager.CurrentDialogManager.ShowBuyCoinsDialog(() =>
            {
                BoosterDialogBuyButton(offerData, count);

            }, () =>
            {
                LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.PauseGame();
                CurrentLevelManager.CurrentDialogManager.ShowBuyBoosterDialogInGame(
                    BoosterDialogBuyButton, () =>
                    {
                        LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.ResumeGame();
                    }, offerData, SaleItemType.Diamond);
            }, false, preCost, ShopDialogScript.ShopTapType.Coins);
        }

        /// <summary>
        /// Behaves as if the player tapped the button, so the usual lock and count checks run.
        /// Types other than the five bar boosters do nothing after the wait.
        /// </summary>
        private IEnumerator EnterBoosterUseStateEnumerator(BoosterType boosterType)
        {
            yield return new WaitForSeconds(0.4f);
            switch (boosterType)
            {
                case BoosterType.Vacuum:
                    VacuumBoosterButtonTapped();
                    break;
                case BoosterType.Rotor:
                    RotorBoosterButtonTapped();
                    break;
                case BoosterType.Bucket:
                    BucketBoosterButtonTapped();
                    break;
                case BoosterType.Drill:
                    DrillBoosterButtonTapped();
                    break;
                case BoosterType.Paintbrush:
                    PaintbrushButtonTapped();
                    break;
            }
        }

        /// <summary>
        /// Records whether this is a skill. Only non-skill uses are sent to statistics, with the
        /// type name and the label from GetPropsName.
        /// </summary>
        public void EnterBoosterUseState(BoosterType boosterType, bool isSkill = false)
        {
            _isSkill = isSkill;
            if (!isSkill)
            {
                StatisticalDataInterface.SDData data = new StatisticalDataInterface.SDData();
                data.dataID = StatisticalDataInterface.USE_PROPS;//道具使用
                data.va = new Dictionary<string, object>()
                {
                    {"type",boosterType.ToString()},
                    {"name", GetPropsName(boosterType)},
                };
                StatisticalData.SendData(data);
            }
            switch (boosterType)
            {
                case BoosterType.Rotor:
                    FadeBoard(RotorBoosterButton, BoosterType.Rotor, isSkill);
                    CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.RotorBooster);
                    break;
                case BoosterType.Bucket:
                    FadeBoard(BucketBoosterButton, BoosterType.Bucket, isSkill);
                    CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.BucketBooster);
                    break;
                case BoosterType.Drill:
                    FadeBoard(DrillBoosterButton, BoosterType.Drill, isSkill);
                    CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.DrillBooster);
                    break;
                case BoosterType.Paintbrush:
                    FadeBoard(PaintbrushBoosterButton, BoosterType.Paintbrush, isSkill);
                    CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.PaintbrushBooster);
                    break;
                // Vacuum does not change the touch state or highlight here; when unlocked, the
                // vacuum helper takes over after the turn data is reset.
                case BoosterType.Vacuum:
                    if (!IsBoosterLocked(BoosterType.Vacuum))
                    {
                        CurrentLevelManager.CurrentLevel.ResetTurnDataForBlockGroups();
                        _vacuumBooster.VacuumBoosterButtonTapped();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a fixed label per bar booster for the statistics payload, and an empty string
        /// for any other type.
        /// </summary>
        string GetPropsName(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.Drill:
                    return "吹风机";
                case BoosterType.Bucket:
                    return "饼干盒";
                case BoosterType.Paintbrush:
                    return "彩虹喷漆";
                case BoosterType.Rotor:
                    return "三轮车";
                case BoosterType.Vacuum:
                    return "吸尘器";

            }
            return string.Empty;
        }

        /// <summary>
        /// The button is always highlighted first. Without an active tutorial the descriptor is
        /// shown. During a tutorial, its end events fire and only a skill re-highlights and shows
        /// the descriptor; a normal booster shows no descriptor.
        /// </summary>
        public void FadeBoard(Button button, BoosterType type, bool isSkill = false)
        {
            CurrentLevelManager.CurrentTutorialManager.HighlightBoosterButton(type, button, isSkill);
            if (!CurrentLevelManager.CurrentTutorialManager.IsTutorialActive())
            {
                CurrentBoosterDescriptor.Show(type);
            }
            else
            {
                CurrentLevelManager.CurrentTutorialManager.TutorialEndEvents();
                if (isSkill)
                {
                    CurrentLevelManager.CurrentTutorialManager.HighlightBoosterButton(type, button, isSkill);
                    CurrentBoosterDescriptor.Show(type);
                }
            }
        }

        /// <summary>
        /// Returns touches to normal play and lets the tutorial manager fire its end events.
        /// </summary>
        public void ExitBoosterUseState()
        {
            CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.Normal);
            CurrentLevelManager.CurrentTutorialManager.TriggerTutorialEndEvents();
        }

        /// <summary>
        /// Checks the stock of the type's limit item. When it is zero, the game is paused and the
        /// in-game offer dialog opens; buying there resumes the game and cancelling resumes it too.
        /// Returns true only when stock is available.
        /// </summary>
        public bool BoosterCountCheckAndOpenBuyWindow(BoosterType boosterType)
        {
            if (BoosterManager
                    .GetBoosterStoreItem(
                        BoosterManager.GetBoosterLimitItemType(boosterType))
                    .BoosterCount > 0)
            {
                return true;
            }

            LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.PauseGame();
            CurrentLevelManager.CurrentDialogManager.ShowBuyBoosterDialogInGame(
                BoosterDialogBuyButtonWithoutReturnOnNoConn, () =>
                {
                    CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentGameState.ResumeGame();
                }, ShopDataHelper.GetInstance().GetShopOfferData(boosterType, ShopOfferData.ShopDataType.InGame),
                SaleItemType.Diamond);
            return false;
        }

        /// <summary>
        /// Shared tap handling for bar boosters. The sound and the turn-data reset happen even for
        /// a locked booster.
        /// </summary>
        private void BoosterButtonTapped(TouchManager.TouchState touchState, BoosterType boosterType)
        {
            CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType
                .BoosterSelectDeselectClip);
            CurrentLevelManager.CurrentLevel.ResetTurnDataForBlockGroups();
            if (!IsBoosterLocked(boosterType))
            {
                // Tapping the booster that is already active leaves its use state, so a tap works
                // as a toggle.
                if (CurrentLevelManager.CurrentTouchManager.CurrentTouchState == touchState)
                {
                    ExitBoosterUseState();
                }
                else if (BoosterCountCheckAndOpenBuyWindow(boosterType))
                {
                    IsPowerup = false;
                    EnterBoosterUseState(boosterType);
                }
            }
        }
        /// <summary>
        /// Same toggle as BoosterButtonTapped, but with no lock or stock check, since a skill does
        /// not draw from booster stock.
        /// </summary>
        private void UseRoleSkill(TouchManager.TouchState touchState, BoosterType boosterType, bool isSkill = false)
        {
            CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType
                .BoosterSelectDeselectClip);
            CurrentLevelManager.CurrentLevel.ResetTurnDataForBlockGroups();
            if (CurrentLevelManager.CurrentTouchManager.CurrentTouchState == touchState)
            {
                ExitBoosterUseState();
            }
            else
            {
                IsPowerup = false;
                EnterBoosterUseState(boosterType, isSkill);
            }
        }

        /// <summary>
        /// The board's booster manager applies the booster at the touched space. On success, the
        /// state is left and the counts refreshed. Otherwise the use state is entered again so the
        /// player can pick another space.
        /// </summary>
        public void BoosterUsedAt(BlockSpacePoint blockSpace, BoosterType boosterType)
        {
            if (CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentBoosterManager.BoosterUsedAt(boosterType, blockSpace))
            {
                ExitBoosterUseState();
                UpdateBoosterCounts();
            }
            else
            {
                var canvasManager = CurrentLevelManager.CurrentCanvasManager;
                // Read before re-entering, because entering may change the button state. The
                // canvas events run only if the button was disabled beforehand.
                var wasEnabled = canvasManager.IsBoosterButtonEnabled(boosterType);
                EnterBoosterUseState(boosterType);
                if (!wasEnabled)
                {
                    canvasManager.OnUseBoosterEvents(boosterType);
                }
            }
        }

        public void RotorBoosterButtonTapped()
        {
            BoosterButtonTapped(TouchManager.TouchState.RotorBooster, BoosterType.Rotor);
        }

        public void RotorBoosterUsedAt(BlockSpacePoint blockSpace)
        {
            BoosterUsedAt(blockSpace, BoosterType.Rotor);
        }

        public void BucketBoosterButtonTapped()
        {
            BoosterButtonTapped(TouchManager.TouchState.BucketBooster, BoosterType.Bucket);
        }

        public void BucketBoosterUsedAt(BlockSpacePoint blockSpace)
        {
            BoosterUsedAt(blockSpace, BoosterType.Bucket);
        }

        public void DrillBoosterButtonTapped()
        {
            BoosterButtonTapped(TouchManager.TouchState.DrillBooster, BoosterType.Drill);
        }

        public void DrillBoosterUsedAt(BlockSpacePoint blockSpace)
        {
            BoosterUsedAt(blockSpace, BoosterType.Drill);
        }

        /// <summary>
        /// Finds the canvas by name if the reference is missing or destroyed. Toggling its
        /// raycaster makes the whole bar accept or ignore taps.
        /// </summary>
        public void SetBoostCanvas(bool enable)
        {
            if (!BoostersCanvas)
            {
                BoostersCanvas = GameObject.Find("BoostersCanvas").GetComponent<Canvas>();
            }
            BoostersCanvas.GetComponent<GraphicRaycaster>().enabled = enable;
        }

        /// <summary>
        /// Goes straight to the paintbrush helper: no tap sound, stock check or toggle as in
        /// BoosterButtonTapped, only the lock check.
        /// </summary>
        public void PaintbrushButtonTapped()
        {
            if (!IsBoosterLocked(BoosterType.Paintbrush))
            {
                CurrentLevelManager.CurrentLevel.ResetTurnDataForBlockGroups();
                _paintbrushBooster.PaintbrushBoosterButtonTapped(false);
            }
        }
        /// <summary>
        /// Skill version of the paintbrush, with no lock check.
        /// </summary>
        public void UseShinSkill()
        {
            CurrentLevelManager.CurrentLevel.ResetTurnDataForBlockGroups();
            _paintbrushBooster.PaintbrushBoosterButtonTapped(true);
        }

        /// <summary>
        /// Skill that uses the Bucket touch state without spending a booster.
        /// </summary>
        public void UseNeneSkill()
        {
            UseRoleSkill(TouchManager.TouchState.BucketBooster, BoosterType.Bucket, true);
        }
        /// <summary>
        /// Skill that uses the Rotor touch state without spending a booster.
        /// </summary>
        public void UseKazamaSkill()
        {
            UseRoleSkill(TouchManager.TouchState.RotorBooster, BoosterType.Rotor, true);
        }
        /// <summary>
        /// Places the dialog 50 units inside half the screen height below centre. For example, a
        /// height of 1920 gives y = -910. It then animates from 100 units lower over 0.6 seconds;
        /// once finished, the orientation manager lays out the panel.
        /// </summary>
        public void ShowPaintbrushDialog(GameObject paintBrushDialog)
        {
            paintBrushDialog.SetActive(true);
            Vector3 initialPosition = new Vector3();
            initialPosition.y = -(UIHelper.GetHeight() / 2f - 50f);
            RectTransform rt = paintBrushDialog.GetComponent<RectTransform>();
            if (rt)
            {
                rt.localPosition = initialPosition;
            }
            Task task = new Task(Auto.MoveFrom(paintBrushDialog.transform,
                new Vector3(0f, initialPosition.y - 100f, 0),
                0.6f, EaseType.CubeOut), true, LifeTime.Scene);
            task.Finished += (manual, t) =>
            {
                CurrentLevelManager.CurrentOrientationManager.ArrangePaintBrushPanel();
            };

        }

        public void VacuumBoosterButtonTapped()
        {
            BoosterButtonTapped(TouchManager.TouchState.VacuumBooster, BoosterType.Vacuum);
        }
        /// <summary>
        /// Set only by EnterBoosterUseState and exposed through IsSkill.
        /// </summary>
        private bool _isSkill;
        /// <summary>
        /// Anchored y given to a button while it sits on the highlight canvas.
        /// </summary>
        private float _boosterBgPosY = 76;
        /// <summary>
        /// Button objects moved to the highlight canvas while highlighted and back under
        /// BottomPanel afterwards.
        /// </summary>
        public GameObject Drill, Bucket, Paintbrush, Rotor, Vacuum;
        /// <summary>
        /// Highlighting moves effects and the highlight canvas to the "VeryFront" sorting layer and
        /// turns off taps on the bar canvas; un-highlighting restores "UI" and bar taps. For
        /// skills, only the canvases change and no button is moved.
        /// </summary>
        public void HighlightBoosterButton(BoosterType boosterType, bool highlight = true, bool isSkill = false)
        {
            var sortingLayerName = highlight ? "VeryFront" : "UI";
            CanvasManager.Instance.TopPanelCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            SetBoostCanvas(!highlight);
            if (!isSkill)
            {
                switch (boosterType)
                {
                    case BoosterType.Vacuum:
                        {
                            VacuumBoosterButtonParticle.GetComponent<Renderer>().sortingLayerName =
                                sortingLayerName;
                            // On highlight, the particle is shown and played and the button object
                            // is lifted onto the highlight canvas. Otherwise the object is
                            // returned to the bottom panel, keeping its world position, if it is
                            // not already there.
                            if (highlight)
                            {
                                VacuumBoosterButtonParticle.GetComponent<Renderer>().enabled = true;
                                VacuumBoosterButtonParticle.Play();
                                HighlightBoosterButton(Vacuum);
                            }
                            else if (VacuumBoosterButton.transform.parent != BottomPanel.transform)
                            {
                                Vacuum.gameObject.transform.SetParent(BottomPanel.transform, true);
                            }
                        }
                        break;
                    case BoosterType.Rotor:
                        {
                            RotorBoosterButtonParticle.GetComponent<Renderer>().sortingLayerName =
                                sortingLayerName;
                            if (highlight)
                            {
                                RotorBoosterButtonParticle.GetComponent<Renderer>().enabled = true;
                                RotorBoosterButtonParticle.Play();
                                HighlightBoosterButton(Rotor);
                            }
                            else if (RotorBoosterButton.transform.parent != BottomPanel.transform)
                            {
                                Rotor.gameObject.transform.SetParent(BottomPanel.transform, true);
                            }
                        }
                        break;
                    case BoosterType.Bucket:
                        {
                            BucketBoosterButtonParticle.GetComponent<Renderer>().sortingLayerName =
                                sortingLayerName;
                            if (highlight)
                            {
                                BucketBoosterButtonParticle.GetComponent<Renderer>().enabled = true;
                                BucketBoosterButtonParticle.Play();
                                HighlightBoosterButton(Bucket);

                            }
                            else if (BucketBoosterButton.transform.parent != BottomPanel.transform)
                            {
                                Bucket.gameObject.transform.SetParent(BottomPanel.transform, true);
                            }
                        }
                        break;
                    case BoosterType.Drill:
                        {
                            // Stops a pending Drill fade only if it started in an earlier frame,
                            // so a count-increase effect started this frame keeps running.
                            if (_drillDisplayer != null && _drillDisplayerEnabledAt < Time.frameCount)
                            {
                                if (_drillDisplayer.Running)
                                {
                                    _drillDisplayer.Stop();
                                    _drillDisplayer = null;
                                }
                            }

                            DrillBoosterButtonParticle.GetComponent<Renderer>().sortingLayerName =
                                sortingLayerName;
                            if (highlight)
                            {
                                DrillBoosterButtonParticle.GetComponent<Renderer>().enabled = true;
                                DrillBoosterButtonParticle.Play();
                                HighlightBoosterButton(Drill);
                            }
                            else if (DrillBoosterButton.transform.parent != BottomPanel.transform)
                            {
                                Drill.gameObject.transform.SetParent(BottomPanel.transform, true);
                            }
                        }
                        break;
                    case BoosterType.Paintbrush:
                        {
                            PaintbrushBoosterButtonParticle.GetComponent<Renderer>().sortingLayerName =
                                sortingLayerName;
                            if (highlight)
                            {
                                PaintbrushBoosterButtonParticle.GetComponent<Renderer>().enabled = true;
                                PaintbrushBoosterButtonParticle.Play();
                                HighlightBoosterButton(Paintbrush);
                            }
                            else if (PaintbrushBoosterButton.transform.parent != BottomPanel.transform)

                            {
                                Paintbrush.gameObject.transform.SetParent(BottomPanel.transform, true);
                            }
                        }
                        break;
                }
            }

            HighlightBoostersCanvas.sortingLayerName = sortingLayerName;
        }
        /// <summary>
        /// Reparents while keeping the world position, then sets only the anchored y to
        /// _boosterBgPosY, keeping x.
        /// </summary>
        private void HighlightBoosterButton(GameObject boosterBtn)
        {
            boosterBtn.transform.SetParent(HighlightBoostersCanvas.transform, true);
            var rt = boosterBtn.GetComponent<RectTransform>();
            var anchoredPosition = rt.anchoredPosition;
            anchoredPosition.y = _boosterBgPosY;
            rt.anchoredPosition = anchoredPosition;
        }

        /// <summary>
        /// Returns the booster types of the novice pack for a level: only level 3 has one; every
        /// other level gives null.
        /// </summary>
        public static BoosterType[] NovicePacksAtLevel(int level)
        {
            switch (level)
            {
                case 3:
                    {
                        return new[] { BoosterType.Drill, BoosterType.Rotor, BoosterType.MidLives };
                    }
                default:
                    return null;
            }
        }
    }
}
