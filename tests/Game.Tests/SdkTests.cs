/*
 * Plays the device's side of the game's service bridges. SdkEditor's native handlers are invoked
 * by reflection, as the device's pay would send them. The game's outward calls, to analytics,
 * Android Java objects, GUI labels and sounds, are recorded and read back. Scenes come from
 * TestGame.Start or OpenLevel, and prefabs from Make. Time advances with Host.RunFrame, Frames or
 * RunUntilIdle so that coroutines and timed effects finish before asserts. Each test checks both
 * what a bridge reports to its callback and what the player actually receives: diamonds, lives,
 * moves or boosters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FendeNor.Lorlabex.Core.BoosterOperations;
using net.Domain;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The device's services as the game uses them: the native pay bridge, the Migu billing bridge,
    /// rewarded ads and their daily caps, analytics, QR codes, language art, the power bar and the
    /// small scene scripts.
    /// </summary>
    public class SdkTests
    {
        private static T Make<T>(string name) where T : Component
        {
            // Clones a Resources prefab into the scene and returns its component of type T.
            return Object.Instantiate(Resources.Load<GameObject>(name)).GetComponent<T>();
        }

        private static void Frames(int count)
        {
            // Advances exactly count frames, for checks that depend on how many frames passed
            // rather than on everything settling.
            for (int i = 0; i < count; i++) Host.RunFrame();
        }

        /// <summary>What the device's pay reports to the bridge, as UnitySendMessage calls it.</summary>
        private static void Native(SdkEditor sdk, string method, params object[] args)
        {
            // Private handlers are found too. No arguments are passed as null, which Invoke
            // accepts for a method without parameters.
            typeof(SdkEditor).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(sdk, args.Length == 0 ? null : args);
        }

        /// <summary>The products are named under the game's own prefix, the one its diamond packs have.</summary>
        private static string Prefix(SdkEditor sdk)
        {
            // ShopToIdentify(4) gives the 300-diamond pack's product id. Cutting "diamond300" off
            // its end leaves the prefix, so "p.diamond300" would give "p.".
            string diamond300 = (string)typeof(SdkEditor).GetMethod("ShopToIdentify", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(sdk, new object[] { 4 });
            return diamond300.Substring(0, diamond300.Length - "diamond300".Length);
        }

        [Fact]
        public void ADevicePurchaseIsGrantedOnlyWhenTheNativeSideReportsItPaid()
        {
            TestGame.OpenLevel();
            SdkEditor sdk = SdkEditor.Instance;
            var finished = new List<string>();
            sdk.onPurchaseFinised = (paid, product) => finished.Add(paid + " " + product);
            string prefix = Prefix(sdk);
            // Only products mapped to 1 go into the Android list: diamond62 stays, and diamond127,
            // mapped to 0, is left out.
            sdk.resetAndroidPayConfig("{\"" + prefix + "diamond62\": 1, \"" + prefix + "diamond127\": 0}");
            Assert.Equal(new[] { prefix + "diamond62" }, SdkPayConfig._listIdentifity_Android);
            Func<int> drills = () => BoosterManager.GetBoosterStoreItem(BoosterType.Drill)?.BoosterCount ?? 0;
            // One life is set before buying, so the life pack's effect shows as a rise to 5.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 1, Timer = DateTime.Now }, true);
            int diamonds = BalanceHelper.GetBalance(), drill = drills();

            // Asked for, nothing is paid: no answer and no goods.
            sdk.doBuyProdect(prefix + "diamond62", "");
            // RunUntilIdle lets the buy request play out. The failure and cancel reports that
            // follow give a single unpaid answer, which names the product.
            Host.RunUntilIdle(5f);
            Native(sdk, "callBackFunc_PurchaseFailed", prefix + "diamond62");
            Native(sdk, "callBackFunc_PurchaseCancel");
            Assert.Equal(new[] { "False " + prefix + "diamond62" }, finished);
            Assert.Equal(diamonds, BalanceHelper.GetBalance());

            // Reported paid: the product's goods.
            TalkingDataGA.Sent.Clear();
            Native(sdk, "callBackFunc_PurchaseSuccess", prefix + "diamond62");
            // A paid diamond62 adds 62 diamonds and sends one analytics record with price 6.
            Assert.Equal(diamonds + 62, BalanceHelper.GetBalance());
            Assert.Contains("price=6", TalkingDataGA.Sent.Single());
            // A bare shop number is also accepted as a product: "4" adds 800 diamonds.
            Native(sdk, "callBackFunc_PurchaseSuccess", "4");
            Assert.Equal(diamonds + 62 + 800, BalanceHelper.GetBalance());
            Native(sdk, "callBackFunc_PurchaseSuccess", prefix + "middlelifeth");
            Assert.Equal(5, LivesHelper.GetLives().NumberOfLives);
            // The life pack also counts its purchase in PlayerPrefs under its product id.
            Assert.Equal(1, PlayerPrefs.GetInt(prefix + "middlelifeth"));
            Native(sdk, "callBackFunc_PurchaseSuccess", prefix + "drill");
            // The drill arrives only after frames run, so the count is read after RunUntilIdle.
            Host.RunUntilIdle(5f);
            Assert.Equal(drill + 1, drills());
            Native(sdk, "callBackFunc_PurchaseSuccess", prefix + "unknown");
            // An unknown product grants nothing, so the balance stays at 862 above the start.
            Assert.Equal(diamonds + 862, BalanceHelper.GetBalance());
            // Six answers: the unpaid one plus one for each of the five success reports, the
            // unknown product's included.
            Assert.Equal(6, finished.Count);

            // The pay's final answer goes to the waiting dialog.
            finished.Clear();
            // The final answer is parsed from text: "1,product" is paid with that product, and "0"
            // is unpaid with an empty product.
            sdk.RecieverPurchaseFinised("1," + prefix + "diamond62");
            sdk.RecieverPurchaseFinised("0");
            Assert.Equal(new[] { "True " + prefix + "diamond62", "False " }, finished);
        }

        [Fact]
        public void ExtraMovesPaidOnTheDeviceWhileTheOutOfMovesOfferWaitsAreGiven()
        {
            LevelManager manager = TestGame.OpenLevel(18);
            SdkEditor sdk = SdkEditor.Instance;
            Board board = manager.CurrentLevel.CurrentBoard;
            // Paid while no out-of-moves offer waits, the moves are not given. The purchase
            // counter read next is the base for the later check.
            Native(sdk, "callBackFunc_PurchaseSuccess", Prefix(sdk) + "extramove");
            Assert.Equal(0, board.MovesBought);
            int paid = SdkPayConfig.Buy_ProductID_extramove_Count;

            // Using every move of the level's goal brings up the out-of-moves offer.
            board.MovesPerformed = board.CurrentLevel.MoveGoal;
            TestGame.Until(() => manager.CurrentDialogManager.ActiveDialog != null);
            // A failed report leaves the offer open and gives no moves.
            Native(sdk, "callBackFunc_PurchaseFailed", Prefix(sdk) + "extramove");
            Host.RunUntilIdle(5f);
            Assert.Equal(0, board.MovesBought);
            Assert.NotNull(manager.CurrentDialogManager.ActiveDialog);

            // Paid while the offer waits: five moves are added, the purchase counter rises by one,
            // the dialog closes and the board takes a selection again.
            Native(sdk, "callBackFunc_PurchaseSuccess", Prefix(sdk) + "extramove");
            Host.RunUntilIdle(5f);
            Assert.Equal(5, board.MovesBought);
            Assert.Equal(paid + 1, SdkPayConfig.Buy_ProductID_extramove_Count);
            Assert.Null(manager.CurrentDialogManager.ActiveDialog);
            Assert.True(manager.SelectBlockSpace(board.CurrentBlockSpaceGrid[0, 0]));
        }

        [Fact]
        public void ABoosterPaidOnTheDeviceWithNoLevelOpenGoesToTheStore()
        {
            TestGame.Start();
            Make<DialogManager>("Prefabs/DialogManager");
            SdkEditor sdk = SdkEditor.Instance;
            // With no level open and only a DialogManager, the paid drill goes straight into the
            // store, leaving a count of 1.
            Native(sdk, "callBackFunc_PurchaseSuccess", Prefix(sdk) + "drill");
            Assert.Equal(1, BoosterManager.GetBoosterStoreItem(BoosterType.Drill).BoosterCount);
        }

        [Fact]
        public void MiguLoginAndPayGoThroughTheJavaBridgeAndStayUnpaidWithoutTheOperatorsService()
        {
            TestGame.Start();
            // Cleared so that the list compared below holds only this test's Java calls.
            AndroidJavaObject.Calls.Clear();
            int diamonds = BalanceHelper.GetBalance();
            var migu = new MiguSDK();

            // Login, username and logout are forwarded as Java calls. With no operator service
            // answering, the username is null and logout reports false.
            migu.Login("1", false);
            Assert.Null(migu.GetLoginUsername("info"));
            Assert.False(migu.Logout());

            // The shop id picks the operator's trade code; an unknown id pays as "006".
            Assert.Null(migu.PreparePay("30", "Diamonds", "60 diamonds", 6, 6, 1, "data"));
            Assert.Null(migu.PreparePay("99", "Diamonds", "60 diamonds", 6, 6, 1, "data"));
            // PayOrderInfo turns shop id 51 into trade code "001" and passes its other fields on
            // in order.
            migu.PayOrderInfo("order1", "info", "51", "Pack", "a pack", 12, 10, 2, "data");

            Assert.Equal(new[]
            {
                "login 1,False", "getLoginUsername info", "logout ",
                "preparePay 002,Diamonds,60 diamonds,6,1,1", "preparePay 006,Diamonds,60 diamonds,6,1,1",
                "payOrderInfo order1,info,001,Pack,a pack,12,10,2,data"
            }, AndroidJavaObject.Calls);
            // No payment ever succeeded, so no diamonds were granted.
            Assert.Equal(diamonds, BalanceHelper.GetBalance());
        }

        [Fact]
        public void AnAdReportsWhetherItWasWatchedAndTheDailyCapStopsFurtherAds()
        {
            TestGame.Start();
            var ads = new GameObject("AdService").AddComponent<AdService>();
            // Adding the component makes it AdService.Instance.
            Assert.Same(ads, AdService.Instance);
            var answers = new List<string>();

            // No ad network answers here: an ad asked for is not watched.
            ads.ShowAd(() => answers.Add("watched"), () => answers.Add("not watched"));
            Host.RunUntilIdle(5f);
            // An ad whose next result is Skipped still counts as not watched.
            Advertisement.WatchNext(ShowResult.Skipped);
            ads.ShowAd(() => answers.Add("watched"), () => answers.Add("not watched"));
            Host.RunUntilIdle(5f);
            Assert.Equal(new[] { "not watched", "not watched" }, answers);

            // Each watched ad is counted; the fourth is refused for the day.
            answers.Clear();
            // Loops while ADLessFinger ads are allowed, and each watched ad is recorded through
            // SetAdStatus. The inner assert fails the test if a fourth ad would be watched instead
            // of the cap ending the loop.
            while (NPlayer.Instance.GetAdStatus(ADType.ADLessFinger))
            {
                Advertisement.WatchNext(ShowResult.Finished);
                ads.ShowAd(() => { answers.Add("watched"); NPlayer.Instance.SetAdStatus(ADType.ADLessFinger); },
                    () => answers.Add("not watched"));
                Host.RunUntilIdle(5f);
                Assert.True(answers.Count <= 3);
            }
            Assert.Equal(new[] { "watched", "watched", "watched" }, answers);
            Assert.Equal(3, NPlayer.Instance.GetAdLeftNumber(ADType.ADLessFinger));
            // AdBless is still allowed after ADLessFinger hit its cap, so the cap is kept per ad
            // type.
            Assert.True(NPlayer.Instance.GetAdStatus(ADType.AdBless));
        }

        [Fact]
        public void AnalyticsGetsEachEventWithItsParameters()
        {
            LevelManager manager = TestGame.OpenLevel();
            TalkingDataGA.Sent.Clear();

            // Entering a booster's use state sends one event 100 carrying the booster type.
            manager.CurrentBoosterManagerUi.EnterBoosterUseState(BoosterType.Rotor);
            Assert.StartsWith("event 100", TalkingDataGA.Sent.Single());
            Assert.Contains("type=Rotor", TalkingDataGA.Sent.Single());

            TalkingDataGA.Sent.Clear();
            // Six reports give eight records. A tutorial start gives a begin and a completed, and
            // a purchase gives a charge request and a charge success. Game start, win and loss are
            // tagged with their rank.
            StatisticalData.SendData(Data(StatisticalDataInterface.GAME, "GameRank", 3));
            StatisticalData.SendData(Data(StatisticalDataInterface.GAME_Tutorial_start, "TutorialIndex", 2));
            StatisticalData.SendData(Data(StatisticalDataInterface.GAME_WIN, "GAME_WIN", 3));
            StatisticalData.SendData(Data(StatisticalDataInterface.GAME_LOSE, "GAME_LOSE", 4));
            StatisticalData.SendData(Data(StatisticalDataInterface.BILLING_SDK_BUY, "orderId", "o1", "name", "pack",
                "price", "6", "Count", "60"));
            StatisticalData.SendData(Data(StatisticalDataInterface.GAME_UI_SHOP, "from", "map"));
            Assert.Equal(new[]
            {
                "begin StartGame_rank3", "begin 2", "completed 2", "completed WIN_rank3", "failed LOSE_rank4: lose",
                "charge request o1 pack 6 CNY for 60 by MONEY", "charge success o1", "event 311 {from=map}"
            }, TalkingDataGA.Sent);
        }

        /// <summary>
        /// Builds SDData from alternating key and value arguments. The pairs need an even count,
        /// since a trailing key would index past the end.
        /// </summary>
        private static StatisticalDataInterface.SDData Data(int id, params object[] pairs)
        {
            var data = new StatisticalDataInterface.SDData { dataID = id, va = new Dictionary<string, object>() };
            for (int i = 0; i < pairs.Length; i += 2) data.va[(string)pairs[i]] = pairs[i + 1];
            return data;
        }

        [Fact]
        public void AQrCodeMadeFromTextIsShownAndTheCameraStopsOnceItReadsOne()
        {
            TestGame.Start();
            // On start the picture draws a 256-pixel QR code of its Content. Decoding those pixels
            // with ZXing must give the Content back.
            var picture = Make<MyOwnPicture>("MyOwnPicture");
            Host.RunUntilIdle(1f);
            Texture2D shown = picture.DrawImage.sprite.texture;
            Assert.Equal(256, shown.width);
            Color32[] code = shown.GetPixels32();
            Assert.Equal(picture.Content, new ZXing.BarcodeReader().Decode(code, 256, 256).Text);

            // A blank view: the camera keeps looking.
            WebCamTexture.Show(new Color32[200 * 200], 200, 200);
            // After ten frames of a blank 200×200 view, the camera view stays open and the content
            // view hidden.
            picture.Scan();
            Frames(10);
            Assert.True(picture.CameraTexture.gameObject.activeSelf);
            Assert.False(picture.ContentTransform.gameObject.activeSelf);

            // The code held before the camera for two seconds is read, and the camera closes.
            WebCamTexture.Show(code, 256, 256);
            // RunUntilIdle covers the two seconds the code must be held before it is read.
            Host.RunUntilIdle(5f);
            Assert.False(picture.CameraTexture.gameObject.activeSelf);
            Assert.True(picture.ContentTransform.gameObject.activeSelf);
            // The camera texture itself stops playing, not just its view.
            Assert.False(((WebCamTexture)picture.CameraTexture.texture).isPlaying);

            // Another code read is kept as the content, and drawn.
            WebCamTexture.Show(new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 256, Height = 256 } }.Write("hello"), 256, 256);
            picture.Scan();
            Host.RunUntilIdle(5f);
            // Scanning again replaces Content with "hello" and redraws it, so decoding the drawn
            // sprite also gives "hello".
            Assert.Equal("hello", picture.Content);
            Assert.Equal("hello", new ZXing.BarcodeReader().Decode(picture.DrawImage.sprite.texture.GetPixels32(), 256, 256).Text);
        }

        [Fact]
        public void TheStoredLanguageSwapsTheArtAndTheLabels()
        {
            TestGame.Start();
            // Builds a Resources folder under the host's data path. It holds English copied from
            // the game's sources, a two-entry Chinese file and an empty btn_play image under
            // Atlas_zh/ui_main, and resources then load from there.
            string resources = Path.Combine(Host.DataPath, "Resources");
            Directory.CreateDirectory(Path.Combine(resources, "Localization"));
            Directory.CreateDirectory(Path.Combine(resources, "Atlas_zh", "ui_main"));
            File.Copy(Path.Combine(TestGame.Root, "src", "Resources", "Localization", "en.txt"),
                Path.Combine(resources, "Localization", "en.txt"));
            File.WriteAllText(Path.Combine(resources, "Localization", "zh.txt"), "strMoves=步数\nstrGoal=目标\n");
            File.WriteAllBytes(Path.Combine(resources, "Atlas_zh", "ui_main", "btn_play.png"), new byte[0]);
            Host.ResourcesPath = resources;

            // Each call builds a fresh screen of two images, btn_play and btn_quit, cut from a 1×1
            // texture named ui_main. It then adds AtlasManager, activates the screen and returns
            // only the images whose sprite changed.
            Func<Image[]> screen = () =>
            {
                var root = new GameObject("Screen");
                // Kept inactive until the sprites exist, because Unity runs a component's Awake on
                // an inactive object only once the object is activated.
                root.SetActive(false);
                var atlas = new Texture2D(1, 1) { name = "ui_main" };
                foreach (string name in new[] { "btn_play", "btn_quit" })
                {
                    var image = new GameObject(name).AddComponent<Image>();
                    image.sprite = Sprite.Create(atlas, new Rect(0, 0, 1, 1), Vector2.zero);
                    image.sprite.name = name;
                    image.transform.SetParent(root.transform);
                }
                root.AddComponent<AtlasManager>();
                Image[] images = root.GetComponentsInChildren<Image>(true);
                Sprite[] before = images.Select(i => i.sprite).ToArray();
                root.SetActive(true);
                return images.Where((image, i) => image.sprite != before[i]).ToArray();
            };

            // English is the default: nothing is swapped and the labels are English.
            Assert.Empty(screen());
            Func<GamePlayUiTranslations> labels = () =>
            {
                var ui = new GameObject("GamePlayUi");
                // The same inactive start, so both label fields are set before
                // GamePlayUiTranslations first runs.
                ui.SetActive(false);
                var translations = ui.AddComponent<GamePlayUiTranslations>();
                translations.MovesText = new GameObject("Moves").AddComponent<TextMeshProUGUI>();
                translations.GoalText = new GameObject("Goal").AddComponent<TextMeshProUGUI>();
                ui.SetActive(true);
                return translations;
            };
            Assert.Equal("Moves", labels().MovesText.text);

            // With zh stored as the language, only btn_play, the one image with a Chinese file, is
            // swapped. The new sprite keeps the old sprite name and atlas name.
            Services.GetDataService().SetValue(DataStoreKey.Language, "zh");
            Image swapped = screen().Single();
            Assert.Equal("btn_play", swapped.sprite.name);
            Assert.Equal("ui_main", swapped.sprite.texture.name);
            GamePlayUiTranslations chinese = labels();
            // The labels come from zh.txt's strMoves and strGoal entries.
            Assert.Equal("步数", chinese.MovesText.text);
            Assert.Equal("目标", chinese.GoalText.text);
        }

        [Fact]
        public void ThePowerBarFillsOnlyForABoughtRoleAndItsTapFiresTheRolesSkill()
        {
            LevelManager manager = TestGame.OpenLevel();
            var bar = new GameObject("PowerBar");
            // Built inactive with a process image and a BoosterIcon child, then activated so that
            // PowerBarScript first runs with its children in place.
            bar.SetActive(false);
            bar.AddComponent<Button>();
            Image process = new GameObject("process").AddComponent<Image>();
            process.transform.SetParent(bar.transform);
            new GameObject("BoosterIcon").AddComponent<Image>().transform.SetParent(bar.transform);
            var power = bar.AddComponent<PowerBarScript>();
            bar.SetActive(true);
            // Role 1 is chosen in both the prefs and the bar but not bought, and after StartGame
            // the fill is 0.
            GamePrefs.SetRole(1);
            power.SetRole(1);
            power.StartGame();
            Host.RunUntilIdle(5f);
            Assert.Equal(0f, process.fillAmount);

            // Not bought: no power.
            power.AddRatio(0.5f);
            Assert.Equal(0f, process.fillAmount);

            // Once role 1 is bought, 0.5 fills half, and a tap on a half-full bar starts no skill.
            GamePrefs.SetBoughtRoles(1);
            power.AddRatio(0.5f);
            bar.GetComponent<Button>().onClick.Invoke();
            Assert.False(manager.CurrentBoosterManagerUi.IsSkill);
            // Another 0.7 brings the total to 1.2, past full.
            power.AddRatio(0.7f);
            Assert.True(power.IsPowerFull());

            // Role 1's skill paints like the paintbrush, spending none.
            int paintbrushes = BoosterManager.GetBoosterStoreItem(BoosterType.Paintbrush)?.BoosterCount ?? 0;
            // A tap on a full bar starts the skill once its frames have run, and the paintbrush
            // count is unchanged.
            bar.GetComponent<Button>().onClick.Invoke();
            Host.RunUntilIdle(5f);
            Assert.True(manager.CurrentBoosterManagerUi.IsSkill);
            Assert.Equal(paintbrushes, BoosterManager.GetBoosterStoreItem(BoosterType.Paintbrush)?.BoosterCount ?? 0);
            // RecoveryRatio empties the bar again.
            power.RecoveryRatio();
            Host.RunUntilIdle(5f);
            Assert.Equal(0f, process.fillAmount);
        }

        [Fact]
        public void TheSceneHelpersShowWhatTheyAreGiven()
        {
            LevelManager manager = TestGame.OpenLevel();

            // The frame rate of the fixed frames.
            new GameObject("Fps").AddComponent<YoFps>();
            Frames(40);
            Assert.Contains(" 30.00", GUILayout.Labels);

            // A heart flies to its target, then calls back with a sound.
            var heart = Make<MoveHeard>("Heart");
            // The heart flies from a start at the origin to a target 20 units along x.
            heart.startTrans = new GameObject("Start").transform;
            heart.target = new GameObject("Target");
            heart.target.transform.position = new Vector3(20, 0, 0);
            int called = 0, sounds = AudioManager.Instance.EffectsSource.Played.Count;
            heart.MoveFinished = () => called++;
            heart.Play();
            // After ten frames the heart is still moving. By twenty it has arrived, called
            // MoveFinished once, started its particle and played one effect sound.
            Frames(10);
            Assert.Equal(0, called);
            Frames(10);
            Assert.Equal(1, called);
            Assert.Equal(heart.target.transform.position, heart.transform.position);
            Assert.True(heart.liveParticle.isPlaying);
            Assert.Equal(sounds + 1, AudioManager.Instance.EffectsSource.Played.Count);

            // A reward tile, and a JPEG shown as a sprite.
            var award = Make<AwardImage>("Award");
            // Twelve sprites are named by index, and the sprite is picked by award type: the drill
            // gets award2 and gold gets award0, with the amount shown after an X.
            award.ImageSprites = Enumerable.Range(0, 12).Select(i => new Sprite { name = "award" + i }).ToArray();
            award.SetAward(new AwardItem { PropId = (int)FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages.SaleItemType.Drill, PropNum = 3 });
            Assert.Equal(new[] { "award2", "X3", "Drill" }, new[] { award.AwardSprite.sprite.name, award.AwardNumText.text, award.NameText.text });
            award.SetGold(100);
            Assert.Equal(new[] { "award0", "X100", "Gold" }, new[] { award.AwardSprite.sprite.name, award.AwardNumText.text, award.NameText.text });

            var jpeg = Object.Instantiate(Resources.Load<GameObject>("Photo"));
            // Inactive until the asset and size are set. Even an empty TextAsset then yields a
            // sprite of the given 64×32 rect.
            jpeg.SetActive(false);
            var loader = jpeg.GetComponent<JpegImageLoader>();
            loader.imageAsset = new TextAsset();
            loader.Width = 64;
            loader.Height = 32;
            jpeg.SetActive(true);
            Frames(1);
            Assert.Equal(new Rect(0, 0, 64, 32), jpeg.GetComponent<Image>().sprite.rect);

            // A cube's skeleton plays each animation once in turn, then the flat cube is back.
            var spine = Make<BlockSpineUi>("BlockSpine");
            spine.CurrentBlockUi = Make<BlockUi>("Block");
            spine.InitBlueSkeletonAnimation();
            var names = new List<string> { "blink", "jump" };
            // The names list is used up while playing. Within three frames one name is taken and
            // the flat sprite hidden. Once idle, both are used, the skeleton is dropped and the
            // sprite is shown again.
            spine.PlayRandomSkeletonAnimation(names);
            Frames(3);
            Assert.False(spine.CurrentBlockUi.BlockSprite.enabled);
            Assert.Single(names);
            Host.RunUntilIdle(5f);
            Assert.Empty(names);
            Assert.True(spine.RandomSkeletonAnimationComplete);
            Assert.True(spine.CurrentBlockUi.BlockSprite.enabled);
            Assert.Null(spine.BlockSkeletonAnimation);

            // A pinwheel shows its filled leaves and spins.
            var wind = Make<WindController>("Wind");
            wind.Leaves = Enumerable.Range(0, 4).Select(i => new GameObject("leaf" + i).AddComponent<SpriteRenderer>()).ToArray();
            wind.ParticleColors = new[] { Color.red, Color.green, Color.yellow, Color.white };
            var pinwheel = new PinWheelBlock(BlockType.PinWheelBlock4);
            // Only the second of four leaves is filled, so only leaf1 is shown.
            pinwheel.FilledData[1] = true;
            // StopRotate comes before painting, yet the Animator ends enabled, so painting the
            // pinwheel restarts the spin.
            wind.StopRotate();
            wind.PaintPinWheel(pinwheel, false);
            Assert.Equal(new[] { false, true, false, false }, wind.Leaves.Select(l => l.gameObject.activeSelf));
            Assert.Equal(Color.white, wind.StarParticles.startColor);
            Assert.True(wind.GetComponent<Animator>().enabled);
        }
    }
}
