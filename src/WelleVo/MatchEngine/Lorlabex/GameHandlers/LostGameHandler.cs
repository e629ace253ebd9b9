namespace WelleVo.MatchEngine.Lorlabex.GameHandlers
{
    /// <summary>
    /// A lost level's answer to the device's pay. No lost-level offer asks the device's pay for
    /// anything, so no device purchase is ever a lost level's: a success is left to the other
    /// buyers and a failure has no one to tell.
    /// </summary>
    public static class LostGameHandler
    {
        public static bool PurchaseSuccessEvent()
        {
            return false;
        }

        public static void PurchaseFailedEvent()
        {
        }
    }
}
