namespace WelleVo.Utils
{
    /// <summary>
    /// Writes tagged log lines to the Unity log. The message is formatted with its arguments, so
    /// "{0}" in the format takes the first argument.
    /// </summary>
    public static class LogManager
    {
        public static void Debug(string tag, string format, params object[] args)
        {
            UnityEngine.Debug.Log(Line(tag, format, args));
        }

        public static void Warning(string tag, string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(Line(tag, format, args));
        }

        public static void Error(string tag, string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Line(tag, format, args));
        }

        private static string Line(string tag, string format, object[] args)
        {
            return "[" + tag + "] " + (args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
