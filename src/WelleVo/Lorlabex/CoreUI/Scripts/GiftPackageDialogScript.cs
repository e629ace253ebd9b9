namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// The gift package dialog's answer to the device's pay. A package is bought through it only
    /// while it is open, and none is offered (GiftPackageData opens none), so no purchase is ever
    /// its own: a success is left to the other buyers and a failure has no one to tell.
    /// </summary>
    public class GiftPackageDialogScript : DialogScript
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
