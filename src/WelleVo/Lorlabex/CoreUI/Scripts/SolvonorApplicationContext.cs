/*
 * Ties the app's focus and quit events to the CalvitecApiFactory service and to local
 * notifications. Gaining focus starts the service and clears pending notifications. Losing focus
 * stops it, clears them and, when notifications are enabled, schedules a fresh set; quitting does
 * the same stop, clear and reschedule. Each scheduler works out a delay in seconds from the
 * current local time, shifts or skips fire times that fall before 09:00, and passes the delay with
 * a translated text to CreateLocalNotification. The enable flag and the bundle sale data come from
 * the data service.
 */
using System;
using net.calvitec.calvitecapi;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Utils;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class SolvonorApplicationContext : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroy.AddDontDestroyOnLoad(transform.gameObject);
        }

        /// <summary>
        /// Unity calls this with true when the app gains focus and with false when it loses focus;
        /// both cases go through HandleFocus.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            HandleFocus(focusStatus);
        }

        /// <summary>
        /// Public hook that runs the focus-gain path on demand: it starts the service and cancels
        /// pending notifications without scheduling new ones.
        /// </summary>
        public void CallHandleFocus()
        {
            LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Handle focus called true manually. ");
            HandleFocus(true);
        }

        private void HandleFocus(bool focusStatus)
        {
            LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Game focused: {0}", focusStatus ? 1 : 0);
            // Start and Stop failures are caught and only logged, so CancelNotifications below
            // still runs on every focus change.
            try
            {
                if (focusStatus)
                {
                    CalvitecApiFactory.Instance.Start();
                    LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Requested Kontagent START (FocusGain)");
                }
                else
                {
                    CalvitecApiFactory.Instance.Stop();
                    LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Requested Kontagent STOP (FocusLost)");
                }
            }
            catch (Exception exception)
            {
                LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Can not resume or pause PeakApi:" + exception);
            }
            // On focus gain this only clears notifications; on focus loss it also reschedules
            // them.
            CancelNotifications(focusStatus);
        }

        /// <summary>
        /// Unlike HandleFocus, this Stop call has no try/catch, so an exception here would skip
        /// SetNotifications.
        /// </summary>
        private void OnApplicationQuit()
        {
            CalvitecApiFactory.Instance.Stop();
            LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Requested Kontagent STOP (QUIT)");
            
            SetNotifications();
        }

        private static void Set24HourNotification()
        {
            var now = DateTime.Now;
            // Starts exactly one day ahead, then steps forward an hour at a time until the hour is
            // 9 or later. Hour never exceeds 23, so only early-morning times move. Example: at
            // 02:30 the first candidate is 02:30 tomorrow, which is stepped to 09:30 tomorrow.
            for (now = now.AddSeconds(86400); now.Hour > 23 || now.Hour < 9; now = now.AddHours(1))
            {
            }

            // The delay is measured against a fresh DateTime.Now and truncated to whole seconds,
            // so it can come out slightly under the computed gap.
            CalvitecApiFactory.Instance.CreateLocalNotification((int) now.Subtract(DateTime.Now).TotalSeconds, "Toy Blast", true, true,
                GetText("strNot2"), 1);

            LogManager.Debug(LogTags.APP_FOCUS,
                "SolvonorApplicationContext > Create 24 hour local notification: {0}", now);
        }

        /// <summary>
        /// Returns null when the translation lookup throws, and that null is passed on as the
        /// notification text.
        /// </summary>
        private static string GetText(string textKey)
        {
            try
            {
                return TranslationHelper.Instance.GetTextValue(textKey);
            }
            catch
            {
                LogManager.Error(LogTags.APP_FOCUS,
                    "SolvonorApplicationContext > Error Fetching Text: {0}", textKey);
            }
            return null;
        }

        private static void SetLivesFullNotification(UserLivesData lives)
        {
            // Skipped when lives are already at or above the maximum.
            if (lives.NumberOfLives < WelleVo.Lorlabex.Core.Helpers.Constants.MaximumLives)
            {
                // Each missing life counts for TimeInSecondsForLive seconds. For example, 3
                // missing lives at 1800 seconds each give 5400 seconds from now, before the
                // morning shift below.
                var nextTimeLives = DateTime.Now.AddSeconds((WelleVo.Lorlabex.Core.Helpers.Constants.MaximumLives - lives.NumberOfLives) * WelleVo.Lorlabex.Core.Helpers.Constants.TimeInSecondsForLive);
                for (; nextTimeLives.Hour > 23 || nextTimeLives.Hour < 9; nextTimeLives = nextTimeLives.AddHours(1))
                {
                }
                CalvitecApiFactory.Instance.CreateLocalNotification((int)nextTimeLives.Subtract(DateTime.Now).TotalSeconds, "Toy Blast", true, true,
                GetText("strNot1"), 2);
                LogManager.Debug(LogTags.APP_FOCUS,
                    "SolvonorApplicationContext > Create Full Life Notification: {0}", nextTimeLives);
            }
        }

        private static void SetFirstLiveNotification(UserLivesData lives)
        {
            // Only applies to a player with limited lives and none left; every other case takes
            // the logging branch.
            if (!LivesHelper.HasUnlimitedLives() && lives.NumberOfLives == 0)
            {
                var remainingTime = LivesHelper.TimeLeftInSecondsForNextLive(lives);
                // A wait of zero or less schedules nothing.
                if (remainingTime > 0)
                {
                    var firstLiveRecovered = DateTime.Now.AddSeconds(remainingTime);
                    // Unlike the one-day, lives-full and one-week schedulers, this drops a time
                    // before 09:00 instead of shifting it; the upper bound always holds.
                    if (firstLiveRecovered.Hour <= 23 && firstLiveRecovered.Hour >= 9)
                    {
                        // The scheduled delay is the remaining wait plus five seconds, while the
                        // logged time leaves those five seconds out.
                        CalvitecApiFactory.Instance.CreateLocalNotification(remainingTime + 5, "Toy Blast", true, true,
                            GetText("strNot3"), 5);
                        LogManager.Debug(LogTags.APP_FOCUS,
                            "SolvonorApplicationContext > Create first level notification: {0}",
                            firstLiveRecovered);
                    }
                }
            }
            else
            {
                LogManager.Debug(LogTags.APP_FOCUS,
                    "SolvonorApplicationContext > Skipping first life recovered message since there are lives. Unlimited:{0} Number:{1}",
                    LivesHelper.HasUnlimitedLives() ? 1 : 0, lives.NumberOfLives);
            }
        }

        private static void SetConversationNotification()
        {
            if (CalvitecABDialogHelper.Instance.ShouldSetDisplayConversionOfferNotification())
            {
                var timeDelay = 36000;
                var nextTime = DateTime.Now;
                nextTime = nextTime.AddSeconds(timeDelay);
                for (; nextTime.Hour > 23 || nextTime.Hour < 9; nextTime = nextTime.AddHours(1))
                {
                }

                CalvitecApiFactory.Instance.CreateLocalNotification((int) nextTime.Subtract(DateTime.Now).TotalSeconds,
                    "Toy Blast", true, true, "Super sale is about to start!", 9);

                LogManager.Debug(LogTags.APP_FOCUS,
                    "SolvonorApplicationContext > Create Conversation Notification: {0}",
                    nextTime);
            }
        }

        private static void SetSaleBundleNotifications()
        {
            // Unboxing to bool? gives null when the key holds no value, which counts as no bundle;
            // a stored value of another type would make the cast throw.
            var hasBundle = (bool?)Services.GetDataService().GetValue(DataStoreKey.HasBundleSale1AB);
            if (hasBundle.HasValue && hasBundle.Value)
            {
                LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Has Bundle AB"); 
                var data = (BundleSaleData?)Services.GetDataService().GetValue(DataStoreKey.BundleSale1ABData);
                if (data.HasValue)
                {
                    var endTime = data.Value.EndTime;
                    LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Has Bundle AB Data, EndDate: {0} ", endTime);
                    // The first reminder targets one day before the offer ends.
                    var offerEndDateZeroDelay = endTime.Subtract(new TimeSpan(24, 0, 0));
                    // The window here is 09:00 to 22:59, and a time outside it is skipped, not
                    // shifted. Example: an end at 20:00 gives 20:00 the day before, which is
                    // scheduled; an end at 23:30 gives 23:30 and is skipped.
                    if (offerEndDateZeroDelay.Hour < 23 && offerEndDateZeroDelay.Hour >= 9)
                    {
                        var delay = offerEndDateZeroDelay.Subtract(DateTime.Now);
                        var seconds = (int) delay.TotalSeconds;
                        
                        // A reminder time that has already passed yields zero or negative seconds
                        // and is not scheduled.
                        if (seconds > 0)
                        {
                            CalvitecApiFactory.Instance.CreateLocalNotification(seconds, "Toy Blast", true,
                                true, GetText("strNot5"), 6);
                            LogManager.Debug(LogTags.APP_FOCUS,
                                "SolvonorApplicationContext > Create 24 Hours to BundleNotification: {0}",
                                offerEndDateZeroDelay);
                        }
                    }
                    else
                    {
                        LogManager.Debug(LogTags.APP_FOCUS,
                            "SolvonorApplicationContext > Skipping Create 24 Hours, too late!: {0}", offerEndDateZeroDelay);
                    }

                    // The second reminder falls one hour before the end and uses the same window
                    // and past-time checks, independently of the first.
                    var offerEndDateOneDelay = endTime.Subtract(new TimeSpan(1, 0, 0));
                    if (offerEndDateOneDelay.Hour < 23 && offerEndDateOneDelay.Hour >= 9)
                    {
                        var delay = offerEndDateOneDelay.Subtract(DateTime.Now);
                        var seconds = (int) delay.TotalSeconds;
                        
                        if (seconds > 0)
                        {
                            CalvitecApiFactory.Instance.CreateLocalNotification(seconds, "Toy Blast", true,
                                true, GetText("strNot6"), 7);
                            LogManager.Debug(LogTags.APP_FOCUS,
                                "SolvonorApplicationContext > Create 1 Hour to BundleNotification: {0}", offerEndDateOneDelay);
                        }
                    }
                    else
                    {
                        LogManager.Debug(LogTags.APP_FOCUS,
                            "SolvonorApplicationContext > Skipping Create 1 Hour, too late!: {0}", offerEndDateOneDelay);
                    }
                }
            }
            else
            {
                LogManager.Debug(LogTags.APP_FOCUS,
                        "SolvonorApplicationContext > Skipping bundle offer notification");
            }
            

        }

        private static void SetAfterWeekNotification()
        {
            var afterOneWeek = DateTime.Now;
            // 604800 seconds is seven days; the loop then moves a pre-09:00 time forward hour by
            // hour, as in Set24HourNotification.
            afterOneWeek = afterOneWeek.AddSeconds(604800);
            for (; afterOneWeek.Hour > 23 || afterOneWeek.Hour < 9; afterOneWeek = afterOneWeek.AddHours(1))
            {
            }
            CalvitecApiFactory.Instance.CreateLocalNotification((int) afterOneWeek.Subtract(DateTime.Now).TotalSeconds, "Toy Blast", true, true, 
                GetText("strNot4"), 8);

            LogManager.Debug(LogTags.APP_FOCUS,
                "SolvonorApplicationContext > Create one week notification notification: {0}",
                afterOneWeek);
        }

        /// <summary>
        /// Reads lives once and shares them with both lives-based schedulers, then calls each
        /// scheduler in turn; each one decides for itself whether to add its notification.
        /// </summary>
        private void CreateLocalNotification()
        {
            var lives = LivesHelper.GetLives();

            Set24HourNotification();
            SetLivesFullNotification(lives);
            SetFirstLiveNotification(lives);
            SetSaleBundleNotifications();
            SetAfterWeekNotification();
        }

        private void CancelNotifications(bool focusStatus)
        {
            LogManager.Debug(LogTags.APP_FOCUS, "SolvonorApplicationContext > Cancel Local Notifications");
            // Pending notifications are cancelled before any are scheduled, so the reschedule
            // below starts from an empty set.
            CalvitecApiFactory.Instance.CancelNotifications();
            if (!focusStatus && IsNotificationsEnabled())
            {
                CreateLocalNotification();
            }
        }

        /// <summary>
        /// Quit path: it uses the same cancel-then-schedule order as a focus loss.
        /// </summary>
        private void SetNotifications()
        {
            CalvitecApiFactory.Instance.CancelNotifications();
        
            if (IsNotificationsEnabled())
            {
                CreateLocalNotification();
            }
        }
    
        /// <summary>
        /// A missing flag is treated as enabled, and that default is written and saved. The first
        /// call therefore has a storage side effect; later calls return the stored value.
        /// </summary>
        public static bool IsNotificationsEnabled()
        {
            var value = (bool?)Services.GetDataService().GetValue(DataStoreKey.EnableNotifications);
            if (!value.HasValue)
            {
                value = true;
                Services.GetDataService().SetValue(DataStoreKey.EnableNotifications, true);
                Services.GetDataService().Save();
            }
            return value.Value;
        }
    }
}
