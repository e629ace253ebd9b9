namespace Assets.Scripts.net
{
    /// <summary>
    /// Where a download stands.
    /// </summary>
    public enum NetState
    {
        UnStart,
        DownLoading,
        DownLoaded,
        Break
    }
}
