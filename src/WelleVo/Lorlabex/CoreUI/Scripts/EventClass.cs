namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// On focus delegate.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public delegate void onHandleFocus(bool value);
}
