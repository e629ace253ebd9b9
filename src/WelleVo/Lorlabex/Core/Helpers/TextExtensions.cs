using System.Collections.Generic;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.Core.Helpers
{
    public static class TextExtensions
    {
        /// <summary>
        /// Shows the translated text of the key.
        /// </summary>
        public static void SetWithExpanding(this Text text, string key, int extraSize, bool expand)
        {
            text.text = TranslationHelper.Instance.GetTextValue(key);
        }

        /// <summary>
        /// A copy of the list, or null for none.
        /// </summary>
        public static List<T> SoftClone<T>(this List<T> list)
        {
            return list == null ? null : new List<T>(list);
        }
    }
}
