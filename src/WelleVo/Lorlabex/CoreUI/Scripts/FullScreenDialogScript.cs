namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// A dialog that covers the whole screen; it is shown and hidden as a full-screen dialog.
    /// </summary>
    public class FullScreenDialogScript : DialogScript
    {
        public virtual void Start()
        {
        }
    }
}
