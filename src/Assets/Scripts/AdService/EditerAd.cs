/*
 * Advert used for every configured type other than Unity Ads. Each override only writes a message
 * to the Unity log, so no ad is shown and no real ad system is called.
 */
using UnityEngine;

namespace Assets.Scripts.AdService
{
    /// <summary>
    /// 编辑模式广告
    /// </summary>
    public class EditerAd : Advert
    {
        public EditerAd()
        {
        }

        public override void Init()
        {
            Debug.Log("EditerAd.Init");
        }

        /// <summary>
        /// Only logs, and never invokes OnAdSuccessed or OnAdFailed, so callbacks attached through
        /// AdvertFactory are not run with this advert.
        /// </summary>
        public override void PlayAd(params object[] objs)
        {
            Debug.Log("EditerAd.Init");
        }

        /// <summary>
        /// Always reports an ad as available, whatever arguments are passed.
        /// </summary>
        protected override bool IsAdvertAvailable(params object[] objs)
        {
            Debug.Log("EditerAd.Init");
            return true;
        }

        public override void SetSoundEnabled(bool enable)
        {
            Debug.Log("EditerAd.SetSoundEnabled" + enable);
        }

        protected override void OnAdStartedEvent()
        {
            Debug.Log("EditerAd.OnAdStartedEvent");
        }

        protected override void AdPlayableEvent(bool playable)
        {
            Debug.Log("EditerAd.AdPlayableEvent");
        }

        protected override void OnLogEvent(string content)
        {
            Debug.Log("EditerAd.content");
        }

        /// <summary>
        /// The event overrides below also only log and do not call the matching Action fields such
        /// as OnAdSuccessed or OnAdFailed.
        /// </summary>
        protected override void OnAdSuccessedEvent()
        {
            Debug.Log("EditerAd.OnAdSuccessedEvent");
        }

        protected override void OnAdSkippedEvent()
        {
            Debug.Log("EditerAd.OnAdSkippedEvent");
        }

        protected override void OnAdFailedEvent()
        {
            Debug.Log("EditerAd.OnAdFailedEvent");
        }

        /// <summary>
        /// Reached through AdService.OnEnable and then AdvertFactory.OnEnable when the owning
        /// component is enabled.
        /// </summary>
        public override void OnEnable()
        {
            Debug.Log("EditerAd.OnEnable");
        }

        public override void OnDisable()
        {
            Debug.Log("EditerAd.OnDisable");
        }
    }
}
