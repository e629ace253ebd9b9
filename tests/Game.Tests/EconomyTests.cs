/*
 * Tests the local economy helpers. Each test begins with Fresh, which starts the game and returns
 * the shared data service, so no state carries over from other tests. Restart reloads the store
 * singleton from its file, so any value asserted after it must have been saved. Time-based cases
 * build their inputs from DateTime.Now and accept a few seconds of slack for the time the test
 * itself takes to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using UnityEngine;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;
using Constants = WelleVo.Lorlabex.Core.Helpers.Constants;

namespace Game.Tests
{
    /// <summary>
    /// Lives, boosters, timed boosters, currencies, reminders and level progress, each against a
    /// fresh store; a "restart" reads the store back from its file.
    /// </summary>
    public class EconomyTests
    {
        /// <summary>
        /// T is the number of seconds one life takes to refill.
        /// </summary>
        private const int T = Constants.TimeInSecondsForLive;

        private static IDataService Fresh()
        {
            TestGame.Start();
            return Services.GetDataService();
        }

        private static void Restart()
        {
            DataService.GetInstance().Load();
        }

        /// <summary>
        /// Milliseconds since the Unix epoch, counted in UTC after converting a local time, so the
        /// epoch itself gives 0. AddBooster takes its expiry in this form.
        /// </summary>
        private static long Millis(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        private static int Lives()
        {
            return LivesHelper.GetLives().NumberOfLives;
        }

        [Fact]
        public void LivesComeBackOneEachRefillTimeUpToTheMaximum()
        {
            Fresh();
            Assert.Equal(5, Lives());
            // One life with a timer 2T+100 seconds ago: two full refills give 3 lives. The next
            // life is then 100 seconds into its wait, so T−100 seconds remain, with ±1 second
            // allowed.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 1, Timer = DateTime.Now.AddSeconds(-2 * T - 100) }, true);
            UserLivesData lives = LivesHelper.GetLives();
            Assert.Equal(3, lives.NumberOfLives);
            Assert.InRange(LivesHelper.TimeLeftInSecondsForNextLive(lives), T - 101, T - 99);

            // The server's refill start counts as the local one.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 1, ConnetTimer = DateTime.Now.AddSeconds(-10 * T) }, true);
            Assert.Equal(5, Lives());
            Assert.Equal(0, LivesHelper.TimeLeftInSecondsForNextLive(LivesHelper.GetLives()));
            // IncreaseOne(true) at the maximum keeps 5. IncreaseNum with false goes past it,
            // giving 5 + 2 = 7.
            LivesHelper.IncreaseOne(true);
            Assert.Equal(5, Lives());
            LivesHelper.IncreaseNum(false, 2);
            Assert.Equal(7, Lives());
        }

        [Fact]
        public void ALostLevelUsesALifeAndWithNoneLeftNoneIsUsed()
        {
            Fresh();
            Assert.True(LivesHelper.DecreaseOne());
            Assert.Equal(4, Lives());
            // Using a life starts the refill timer, so the next life is at most T seconds away.
            Assert.InRange(LivesHelper.TimeLeftInSecondsForNextLive(LivesHelper.GetLives()), T - 2, T);
            // Four more uses bring the count to 0. The next use returns false, and the 0 is saved.
            for (int i = 0; i < 4; i++) Assert.True(LivesHelper.DecreaseOne());

            Assert.False(LivesHelper.DecreaseOne());
            Restart();
            Assert.Equal(0, Lives());
        }

        [Fact]
        public void UnlimitedLivesLastUntilTheirEndTime()
        {
            IDataService store = Fresh();
            // A BigLives booster grants unlimited lives, and while they last a use succeeds
            // without lowering the count.
            BoosterManager.AddBooster(BoosterType.BigLives, 1);
            Assert.True(LivesHelper.HasUnlimitedLives());
            Assert.True(LivesHelper.DecreaseOne());
            Assert.Equal(5, Lives());

            // Storing an end time in the past ends unlimited lives straight away.
            store.SetValue(DataStoreKey.UnlimitedLives, new UserUnlimitedLivesData { EndTime = DateTime.Now.AddSeconds(-1) });
            Assert.False(LivesHelper.HasUnlimitedLives());
            Assert.True(LivesHelper.DecreaseOne());
            Assert.Equal(4, Lives());
        }

        [Fact]
        public void BoostersAreAddedBoughtAndUsedAndTheirCountsKept()
        {
            Fresh();
            // The sum adds the plain and the timed Drill items.
            Assert.Equal(0, BoosterManager.GetAllBoosterItem(BoosterType.Drill).Sum(item => item.Value.BoosterCount));
            Assert.False(BoosterManager.UseBooster(BoosterType.Drill));

            BoosterManager.AddBooster(BoosterType.Vacuum, 1);
            BoosterManager.AddBooster(BoosterType.Swap, 1);
            ShopOfferData offer = ShopDataHelper.GetInstance().GetShopOfferData(BoosterType.Drill, ShopOfferData.ShopDataType.InGame);
            // Buying the offer with 2 as the count leaves six Drills in all. One is then used,
            // which is why five are read back after the restart.
            BoosterManager.BoosterBought(offer, 2);
            Assert.Equal(6, BoosterManager.GetAllBoosterItem(BoosterType.Drill).Sum(item => item.Value.BoosterCount));
            Assert.True(BoosterManager.UseBooster(BoosterType.Drill));
            // Swap has no timed kind: its use takes a Swap, not another booster.
            Assert.True(BoosterManager.UseBooster(BoosterType.Swap));

            Restart();
            Assert.Equal(5, BoosterManager.GetBoosterStoreItem(BoosterType.Drill).BoosterCount);
            Assert.Equal(1, BoosterManager.GetBoosterStoreItem(BoosterType.Vacuum).BoosterCount);
            Assert.Equal(0, BoosterManager.GetBoosterStoreItem(BoosterType.Swap).BoosterCount);

            // Lives packs go to the lives.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 2, Timer = DateTime.Now }, true);
            BoosterManager.AddBooster(BoosterType.TinyLives, 1);
            Assert.Equal(3, Lives());
            BoosterManager.AddBooster(BoosterType.MidLives, 1);
            Assert.Equal(5, Lives());
        }

        [Fact]
        public void TimedBoostersAreUsedFirstAndExpiredOnesAreFoundAndRemoved()
        {
            Fresh();
            BoosterTimeManagerStore.InitializeBoosterCounts();
            // −1 while no timed booster is held. 1 once an expired one is present. 0 after
            // RefreshAllTimeItem has removed it while a valid one remains.
            Assert.Equal(-1, BoosterTimeManagerStore.GetTimeOutBoosterStatus());
            BoosterManager.AddBooster(BoosterType.Drill, 2);
            // A timed Drill ending in an hour and a timed Rotor that ended an hour ago.
            BoosterManager.AddBooster(BoosterType.Drill, 1, Millis(DateTime.Now.AddHours(1)));
            BoosterManager.AddBooster(BoosterType.Rotor, 1, Millis(DateTime.Now.AddHours(-1)));

            Assert.Equal(1, BoosterTimeManagerStore.GetTimeOutBoosterStatus());
            BoosterTimeManagerStore.RefreshAllTimeItem();
            Assert.Equal(0, BoosterTimeManagerStore.GetTimeOutBoosterStatus());
            Assert.Equal(0, BoosterTimeManagerStore.GetBoosterLimitItem(BoosterType.Rotor).BoosterCount);
            Assert.False(BoosterManager.UseBooster(BoosterType.Rotor));
            // An expiry that cannot be read adds nothing to Tnt's timed count.
            BoosterTimeManagerStore.AddTimeBooster(BoosterType.TimeTnt, new BoosterTimeItem { ExpiredTime = "unreadable" }, 1);
            Assert.Equal(0, BoosterTimeManagerStore.GetBoosterLimitItem(BoosterType.Tnt).BoosterCount);

            // While a timed Drill is held, the limit type is TimeDrill, and the total is 2 plain
            // plus 1 timed, which is 3.
            Assert.Equal(BoosterType.TimeDrill, BoosterManager.GetBoosterLimitItemType(BoosterType.Drill));
            Assert.Equal(3, BoosterManager.GetAllBoosterItem(BoosterType.Drill).Sum(item => item.Value.BoosterCount));
            // A use takes the timed Drill first: the timed count drops to 0, the plain count stays
            // at 2, the limit type goes back to Drill and the status returns to −1.
            Assert.True(BoosterManager.UseBooster(BoosterType.Drill));
            Assert.Equal(0, BoosterTimeManagerStore.GetBoosterLimitItem(BoosterType.Drill).BoosterCount);
            Assert.Equal(2, BoosterManager.GetBoosterStoreItem(BoosterType.Drill).BoosterCount);
            Assert.Equal(BoosterType.Drill, BoosterManager.GetBoosterLimitItemType(BoosterType.Drill));
            Assert.Equal(-1, BoosterTimeManagerStore.GetTimeOutBoosterStatus());
        }

        [Fact]
        public void TimedBoostersAreTakenByTheCountAsked()
        {
            Fresh();
            // Both overloads take the count asked for: 5 − 2 − 2 leaves 1.
            BoosterTimeManagerStore.AddTimeBooster(BoosterType.TimeDrill, DateTime.Now.AddHours(1), 5);
            BoosterTimeManagerStore.SubTimeBooster(BoosterType.TimeDrill, 2);
            Assert.Equal(3, BoosterManager.GetBoosterStoreItem(BoosterType.TimeDrill).BoosterCount);
            BoosterTimeManagerStore.SubTimeBooster(BoosterManager.GetBoosterStoreItem(BoosterType.TimeDrill), 2);
            Assert.Equal(1, BoosterManager.GetBoosterStoreItem(BoosterType.TimeDrill).BoosterCount);
        }

        [Fact]
        public void CoinsAndDiamondsChangeAndPersist()
        {
            IDataService store = Fresh();
            // Gold: 40 − 15 = 25. Balance: 5 + 100 − 30 = 75. Both survive the restart.
            CoinService.AddGold(40);
            CoinService.AddBalance(5);
            BalanceHelper.EditBalance(100);
            GoldHelper.EditGold(-15);
            BalanceHelper.EditBalance(-30);

            Restart();
            Assert.Equal(75, BalanceHelper.GetBalance());
            Assert.Equal(25, (int)store.GetValue(DataStoreKey.NewGold));
            // Taking more than the balance holds stops at 0 instead of going negative.
            BalanceHelper.EditBalance(-500);
            Assert.Equal(0, BalanceHelper.GetBalance());
            BalanceHelper.SetBalance(12, true);
            Restart();
            Assert.Equal(12, CoinService.GetCurrencyBalance());
        }

        /// <summary>
        /// Sends a message to a script as Unity does when the application's focus changes or it
        /// quits.
        /// </summary>
        private static void Send(MonoBehaviour script, string message, params object[] args)
        {
            // Only non-public instance methods are searched, by their exact name, and the
            // arguments are passed to them as given.
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, args);
        }

        /// <summary>
        /// Moves the time forward an hour at a time until it is 9:00 or later and returns the
        /// seconds from now. For example, 02:30 becomes 09:30, while 14:00 stays as it is.
        /// </summary>
        private static double SecondsUntilDaytime(DateTime time)
        {
            while (time.Hour < 9) time = time.AddHours(1);
            return (time - DateTime.Now).TotalSeconds;
        }

        [Fact]
        public void RemindersAreScheduledOnFocusLossAndQuitAndCancelledOnFocus()
        {
            IDataService store = Fresh();
            // One frame runs the context's startup before any focus message is sent.
            var context = new GameObject("ApplicationContext").AddComponent<SolvonorApplicationContext>();
            Host.RunFrame();
            // No lives with a timer 600 seconds ago, plus a sale ending in two days at 18:00, so
            // that the life and sale reminders get scheduled.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 0, Timer = DateTime.Now.AddSeconds(-600) }, true);
            DateTime saleEnd = DateTime.Today.AddDays(2).AddHours(18);
            store.SetValue(DataStoreKey.HasBundleSale1AB, true);
            store.SetValue(DataStoreKey.BundleSale1ABData, new BundleSaleData { EndTime = saleEnd });

            // Losing focus schedules id 1 a day ahead, id 2 five refill times ahead with the
            // strNot1 text, ids 6 and 7 at 24 hours and 1 hour before the sale ends, and id 8 a
            // week ahead. Ids 1, 2 and 8 are moved to daytime, and each delay may be 2 seconds
            // early or 1 second late.
            Send(context, "OnApplicationFocus", false);
            Dictionary<int, LocalNotification.Scheduled> pending = LocalNotification.Pending.ToDictionary(n => n.Id);
            Assert.InRange(pending[1].DelaySeconds, SecondsUntilDaytime(DateTime.Now.AddDays(1)) - 2, SecondsUntilDaytime(DateTime.Now.AddDays(1)) + 1);
            Assert.InRange(pending[2].DelaySeconds, SecondsUntilDaytime(DateTime.Now.AddSeconds(5 * T)) - 2, SecondsUntilDaytime(DateTime.Now.AddSeconds(5 * T)) + 1);
            Assert.Equal(TranslationHelper.Instance.GetTextValue("strNot1"), pending[2].Message);
            Assert.InRange(pending[6].DelaySeconds, (saleEnd.AddHours(-24) - DateTime.Now).TotalSeconds - 2, (saleEnd.AddHours(-24) - DateTime.Now).TotalSeconds + 1);
            Assert.InRange(pending[7].DelaySeconds, (saleEnd.AddHours(-1) - DateTime.Now).TotalSeconds - 2, (saleEnd.AddHours(-1) - DateTime.Now).TotalSeconds + 1);
            Assert.InRange(pending[8].DelaySeconds, SecondsUntilDaytime(DateTime.Now.AddDays(7)) - 2, SecondsUntilDaytime(DateTime.Now.AddDays(7)) + 1);
            // The first life back is announced only when it comes back in the daytime.
            bool daytime = DateTime.Now.AddSeconds(T - 600).Hour >= 9;
            Assert.Equal(daytime, pending.ContainsKey(5));
            // When id 5 is scheduled, it comes 3 to 6 seconds after the life's own refill time.
            if (daytime) Assert.InRange(pending[5].DelaySeconds, T - 600 + 3, T - 600 + 6);

            // Regaining focus cancels everything, and quitting schedules the reminders again, id 8
            // among them.
            Send(context, "OnApplicationFocus", true);
            Assert.Empty(LocalNotification.Pending);
            Send(context, "OnApplicationQuit");
            Assert.Contains(LocalNotification.Pending, n => n.Id == 8);

            store.SetValue(DataStoreKey.EnableNotifications, false);
            // With notifications disabled, losing focus schedules nothing and also clears what the
            // quit scheduled.
            Send(context, "OnApplicationFocus", false);
            Assert.Empty(LocalNotification.Pending);
        }

        [Fact]
        public void LevelProgressKeepsStarsScoreAndTheHighestLevelReached()
        {
            Fresh();
            Assert.Equal(1, UserLevelDataHelper.GetMaxReachedCoreLevel());
            Assert.False(UserLevelDataHelper.GetDataOfLevel(1).IsPassed);
            // Level 1 with 2 stars and a score of 1500, as the later reads show.
            UserLevelDataHelper.SetDataOfLevel(1, new UserLevelData(1, 2, 1500, true, true), false);
            // Unlocking 3 and then 2 keeps the maximum reached at 3: it tracks the highest level
            // unlocked, not the latest one.
            UserLevelDataHelper.UnlockLevel(3, true);
            UserLevelDataHelper.UnlockLevel(2, true);

            Restart();
            UserLevelData first = UserLevelDataHelper.GetDataOfLevel(1);
            Assert.Equal(2, first.StarsWon);
            Assert.Equal(1500, first.Score);
            Assert.Equal(3, UserLevelDataHelper.GetMaxReachedCoreLevel());
            Assert.True(UserLevelDataHelper.GetDataOfLevel(2).IsUnlocked);
            // Unlocking a level does not mark it as passed.
            Assert.False(UserLevelDataHelper.GetDataOfLevel(2).IsPassed);
            UserLevelDataHelper.ResetMaxReached();
            Assert.Equal(1, UserLevelDataHelper.GetMaxReachedCoreLevel());
        }

        [Fact]
        public void TimedPropsOfAPullBecomeTheTimedBoostersOfTheirNames()
        {
            Fresh();
            long end = Millis(DateTime.Now.AddHours(1));
            // As the assertions trace it, prop 5 with no time limit adds 2 plain Drills, prop 15
            // with a limit becomes one TimeDrill, and prop 19 with a limit makes Vacuum's limit
            // type TimeVacuum.
            NPlayer.Instance.DeserializeAllData(SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(
                "{\"propDatas\": {\"5\": {\"id\": 5, \"number\": 2}, \"15\": {\"id\": 15, \"number\": 1}, \"19\": {\"id\": 19, \"number\": 1}}, " +
                "\"propTimeLimits\": {\"15\": [" + end + "], \"19\": [" + end + "]}, \"levelDatas\": {}, \"starAwards\": {}}"));
            Assert.Equal(2, BoosterManager.GetBoosterStoreItem(BoosterType.Drill).BoosterCount);
            Assert.Equal(1, BoosterManager.GetBoosterStoreItem(BoosterType.TimeDrill).BoosterCount);
            Assert.Equal(BoosterType.TimeVacuum, BoosterManager.GetBoosterLimitItemType(BoosterType.Vacuum));
        }
    }
}
