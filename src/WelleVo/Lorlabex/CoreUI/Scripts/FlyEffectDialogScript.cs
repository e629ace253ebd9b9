namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// A dialog that flies in without dimming the screen: it is not counted among the open
    /// dialogs.
    /// </summary>
    public class FlyEffectDialogScript : DialogScript
    {
    }
}
