    /*
     * Serializable ad-use state: whether it can be used, a count and a timer.
     */
    using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    [Serializable]
    public struct UseAdTimeData
    {
        public bool CanUse;
        public int Count;
        public DateTime Timer;
    }
}
