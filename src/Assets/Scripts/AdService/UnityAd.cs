/*
 * Plays a rewarded video from the Unity Ads SDK and turns the SDK's result into the base class's
 * events. PlayAd raises the started event, then asks the SDK to show the placement. The SDK later
 * calls OnShowResult, which picks the success, skipped or failed event from the result. Each event
 * method checks its delegate for null before calling it, so an event with no listener is ignored.
 */
using UnityEngine.Advertisements;

namespace Assets.Scripts.AdService
{
    /// <summary>
    /// Unity Ads 激励视频广告; the SDK reports how the ad was watched, and a skipped ad counts as
    /// failed, since only a finished one earns the reward.
    /// </summary>
    public class UnityAd : Advert
    {
        /// <summary>
        /// The placement name passed to Advertisement.Show on every PlayAd call.
        /// </summary>
        private const string PlacementId = "rewardedVideo";

        public override void Init()
        {
        }

        public override void PlayAd(params object[] objs)
        {
            // Started is raised before Show, so listeners hear of a start even when the SDK then
            // reports a failure.
            OnAdStartedEvent();
            Advertisement.Show(PlacementId, new ShowOptions { resultCallback = OnShowResult });
        }

        /// <summary>
        /// Runs as the SDK's result callback, once per Show.
        /// </summary>
        private void OnShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    OnAdSuccessedEvent();
                    break;
                case ShowResult.Skipped:
                    OnAdSkippedEvent();
                    break;
                // Any result other than Finished or Skipped goes to the failed event.
                default:
                    OnAdFailedEvent();
                    break;
            }
        }

        protected override bool IsAdvertAvailable(params object[] objs)
        {
            // Reports the ad as always available; the placement's readiness is never asked of the
            // SDK here.
            return true;
        }

        public override void SetSoundEnabled(bool enable)
        {
        }

        protected override void OnAdStartedEvent()
        {
            if (OnAdStarted != null) OnAdStarted();
        }

        protected override void AdPlayableEvent(bool playable)
        {
            if (AdPlayable != null) AdPlayable(playable);
        }

        protected override void OnLogEvent(string content)
        {
            if (OnLog != null) OnLog(content);
        }

        protected override void OnAdSuccessedEvent()
        {
            if (OnAdSuccessed != null) OnAdSuccessed();
        }

        protected override void OnAdSkippedEvent()
        {
            if (OnAdSkipped != null) OnAdSkipped();
            // Skipped listeners run first and failed listeners after, so a listener on both events
            // is called twice for one skip.
            OnAdFailedEvent();
        }

        protected override void OnAdFailedEvent()
        {
            if (OnAdFailed != null) OnAdFailed();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
    }
}
