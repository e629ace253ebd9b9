namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// Calls to the backend; the loader is the busy mask shown while one is pending.
    /// </summary>
    public static class BackendCaller
    {
        public static void ShowLoader()
        {
            if (LoadingMask.Instance != null)
            {
                LoadingMask.Instance.StartPlay();
            }
        }

        public static void HideLoader()
        {
            if (LoadingMask.Instance != null)
            {
                LoadingMask.Instance.PausePlay();
            }
        }
    }
}
