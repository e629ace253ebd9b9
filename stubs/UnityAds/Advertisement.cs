// Stand-in for the Unity Ads SDK (engine-integrated, so it needs no start call). No ad network is
// reached: an ad shown reports Failed (not watched) on the next frame, unless a test's own call to
// WatchNext says how the player watches the next one.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static ShowResult? _next;
        private static Action _pending;

        static Advertisement()
        {
            Host.OnFrame += () =>
            {
                Action report = _pending;
                _pending = null;
                if (report != null) report();
            };
            Host.FrameWorkPending.Add(() => _pending != null);
        }

        /// <summary>Not the SDK's: a test says how the player watches the next ad shown.</summary>
        public static void WatchNext(ShowResult result)
        {
            _next = result;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = _next ?? ShowResult.Failed;
            _next = null;
            _pending = () =>
            {
                if (options != null && options.resultCallback != null) options.resultCallback(result);
            };
        }
    }
}
