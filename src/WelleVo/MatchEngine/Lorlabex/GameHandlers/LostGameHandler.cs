using WelleVo.Lorlabex.CoreUI.Scripts;

namespace WelleVo.MatchEngine.Lorlabex.GameHandlers
{
    /// <summary>
    /// A lost level's answer to the device's pay. While a level's out-of-moves offer waits, a paid
    /// product that is none of the coin and lives packs is its extra moves: the level gets them and
    /// plays on. A pay that fails brings the offer back.
    /// </summary>
    public static class LostGameHandler
    {
        public static bool PurchaseSuccessEvent()
        {
            return LevelManager.Instance != null && LevelManager.Instance.MovesPaid();
        }

        public static void PurchaseFailedEvent()
        {
            if (LevelManager.Instance != null)
            {
                LevelManager.Instance.MovesNotPaid();
            }
        }
    }
}
