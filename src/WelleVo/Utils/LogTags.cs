namespace WelleVo.Utils
{
    /// <summary>
    /// Tags that group log lines by area. They are strings, so a tag can also be passed where a
    /// format is expected.
    /// </summary>
    public static class LogTags
    {
        public const string APP_FOCUS = "APP_FOCUS";
        public const string BOARD = "BOARD";
        public const string BOOSTER = "BOOSTER";
        public const string COINS = "COINS";
        public const string DIALOG = "DIALOG";
        public const string FACEBOOK = "FACEBOOK";
        public const string IO = "IO";
        public const string LEVEL = "LEVEL";
        public const string NETWORK = "NETWORK";
    }
}
