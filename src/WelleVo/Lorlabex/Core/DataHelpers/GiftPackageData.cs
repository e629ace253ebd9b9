using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    /// <summary>
    /// Gift packages offered in place of a dialog (out of lives, a level failed). The server
    /// configures them; with none configured, no package takes the dialog's place.
    /// </summary>
    public class GiftPackageData
    {
        private static GiftPackageData _instance;

        public static GiftPackageData Instance
        {
            get { return _instance ?? (_instance = new GiftPackageData()); }
        }

        /// <summary>
        /// True when a package was opened instead; it runs onClosed when it closes.
        /// </summary>
        public bool CheckOpenGiftPackageByLives(Action onClosed)
        {
            return false;
        }

        public bool CheckOpenGiftPackageByLevelFailure(Level level, Action onClosed)
        {
            return false;
        }
    }
}
