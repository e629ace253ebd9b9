/*
 * Drives the dialogs of a level screen as a player would. Open loads a level through TestGame and
 * keeps its dialog manager, so every test must call it first. Requests for dialogs are queued by
 * the manager and only appear once Host.RunUntilIdle has run the frames. Buttons are found by
 * child name and their onClick is invoked directly. Dialogs are located either through
 * ActiveDialog or by name through TestGame.AllShown, and closed ones are checked with Unity's ==
 * null for destroyed objects.
 */
using System.Linq;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The dialogs of a level screen, opened as the game opens them and answered by clicking
    /// their buttons.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Both fields are null until Open runs.
        /// </summary>
        private LevelManager _manager;
        private DialogManager _dialogs;

        private void Open()
        {
            _manager = TestGame.OpenLevel();
            _dialogs = _manager.CurrentDialogManager;
        }

        /// <summary>
        /// The result is an array, so Single and the indexing can be applied to every dialog with
        /// that name that is currently shown.
        /// </summary>
        private static GameObject[] Shown(string name)
        {
            return TestGame.AllShown(name).ToArray();
        }

        private static void Click(GameObject dialog, string button)
        {
            // Find returns null for a missing child, and the GetComponent call then throws.
            // Running the host afterwards lets the dialog's close finish before anything is
            // asserted.
            dialog.transform.Find(button).GetComponent<Button>().onClick.Invoke();
            Host.RunUntilIdle(10f);
        }

        [Fact]
        public void DialogsShowOneAfterAnotherAndTheirButtonsRunWhatWasHandedIn()
        {
            Open();
            string answered = "";
            // Two requests are queued, but only the first is shown, and the hider covers the
            // screen while it is open.
            _dialogs.ShowMessageDialog(() => answered += "ok1", () => answered += "cancel1", "First", "one");
            _dialogs.ShowMessageDialog(() => answered += "ok2", () => answered += "cancel2", "Second", "two");
            Host.RunUntilIdle(10f);
            GameObject first = _dialogs.ActiveDialog.gameObject;
            Assert.Equal("First", first.GetComponent<ConfirmDialogScript>().Title.text);
            Assert.True(_dialogs.Hider.activeSelf);

            // The confirm button is invoked twice, once here and once inside Click, yet answered
            // ends as just "ok1". The dialog therefore runs its action only once.
            first.transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();
            Click(first, "ConfirmButton");
            Assert.Equal("ok1", answered);
            // This uses == rather than Assert.Null, because a destroyed object is still a live
            // reference and only UnityEngine.Object's == reports it as null.
            Assert.True(first == null);
            GameObject second = _dialogs.ActiveDialog.gameObject;
            Assert.Equal("Second", second.GetComponent<ConfirmDialogScript>().Title.text);

            // The close button runs the cancel action of the dialog that was handed in. Once
            // nothing is queued, the hider is turned off.
            Click(second, "CloseButton");
            Assert.Equal("ok1cancel2", answered);
            Assert.Null(_dialogs.ActiveDialog);
            Assert.False(_dialogs.Hider.activeSelf);
        }

        [Fact]
        public void TheNoConnectionDialogOpensOnceWithItsText()
        {
            Open();
            int closed = 0;
            // Three requests in a row produce one dialog. It carries the first text, and the
            // second close action is dropped, so closed ends at 1.
            _dialogs.ShowNoConnectionDialog(() => closed++, "offline");
            _dialogs.ShowNoConnectionDialog(() => closed++, "offline again");
            _dialogs.ShowNoConnectionDialogTips("and again");
            Host.RunUntilIdle(10f);
            GameObject[] shown = Shown("NoConnectionPrefab");
            Assert.Single(shown);
            Assert.Equal("offline", shown[0].GetComponent<NoConnection>().Text.text);

            Click(shown[0], "CloseButton");
            Assert.Equal(1, closed);
            // Once the first dialog has closed, a new request opens exactly one again.
            _dialogs.ShowNoConnectionDialog();
            Host.RunUntilIdle(10f);
            Assert.Single(Shown("NoConnectionPrefab"));
        }

        [Fact]
        public void APopDialogHiddenRunsTheStartAndTheNextAction()
        {
            Open();
            string ran = "";
            GameObject dialog = Object.Instantiate(_dialogs.MessageDialogPrefab);
            // The start action runs at once, before any frame. The next action runs only after the
            // hide completes during the frames below, and by then the dialog has been destroyed.
            _dialogs.HidePopDialog(dialog, () => ran += "next", () => ran += "start");
            Assert.Equal("start", ran);
            Host.RunUntilIdle(3f);
            Assert.Equal("startnext", ran);
            Assert.True(dialog == null);
        }

        [Fact]
        public void MusicAndSoundTogglesAreStoredAndApplied()
        {
            Open();
            // The dialog is created directly rather than through the manager, so it needs the
            // level's audio manager assigned by hand.
            var about = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/AboutVersionDialogPrefab"))
                .GetComponent<AboutVersionDialogScript>();
            about.CurrentAudioManager = _manager.CurrentAudioManager;
            // Music is toggled once, so it is muted. Sound is toggled twice, so it is back to
            // unmuted.
            about.ToggleMusic();
            about.ToggleSound();
            about.ToggleSound();
            Host.RunUntilIdle(1f);
            Assert.True(_manager.CurrentAudioManager.MusicSource.mute);
            Assert.False(_manager.CurrentAudioManager.EffectsSource.mute);

            // Reloading from the file proves the toggles were saved, not only applied to the audio
            // sources.
            Services.GetDataService().Load();
            Assert.True((bool?)Services.GetDataService().GetValue(DataStoreKey.MuteMusic));
            Assert.False((bool?)Services.GetDataService().GetValue(DataStoreKey.MuteSound));
        }

        [Fact]
        public void BoosterBarFollowsTheStoreAndBuysWithCoinsOrOpensTheShop()
        {
            Open();
            // Rotor unlocks once MaxMapLevel reaches 12. Bucket is still locked at 12.
            Assert.True(BoosterManagerUi.IsBoosterLocked(BoosterType.Rotor));
            Services.GetDataService().SetValue(DataStoreKey.MaxMapLevel, 12);
            Assert.False(BoosterManagerUi.IsBoosterLocked(BoosterType.Rotor));
            Assert.True(BoosterManagerUi.IsBoosterLocked(BoosterType.Bucket));

            BoosterManagerUi bar = _manager.CurrentBoosterManagerUi;
            ShopOfferData offer = ShopDataHelper.GetInstance().GetShopOfferData(BoosterType.Rotor, ShopOfferData.ShopDataType.InGame);
            int before = BoosterManager.GetBoosterStoreItem(BoosterType.Rotor).BoosterCount;
            // The balance is set to the price plus 10, so a successful buy leaves exactly 10.
            BalanceHelper.SetBalance(offer.CurPrice + 10, true);
            bar.BoosterDialogBuyButton(offer, 1);
            Host.RunUntilIdle(5f);
            Assert.Equal(10, BalanceHelper.GetBalance());
            Assert.True(BoosterManager.GetBoosterStoreItem(BoosterType.Rotor).BoosterCount > before);
            // Buying from the bar also arms the booster: the touch state switches to Rotor.
            Assert.Equal(TouchManager.TouchState.RotorBooster, _manager.CurrentTouchManager.CurrentTouchState);

            // With only 10 left, the second buy charges nothing and opens the shop dialog instead.
            bar.BoosterDialogBuyButton(offer, 1);
            Host.RunUntilIdle(5f);
            Assert.Equal(10, BalanceHelper.GetBalance());
            Assert.Single(Shown("ShopDialogPrefab"));
        }
    }
}
