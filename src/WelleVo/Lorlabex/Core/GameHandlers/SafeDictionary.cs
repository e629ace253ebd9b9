/*
 * Wraps a non-generic ListDictionary with a typed indexer. Its getter returns default(TO) for a
 * missing key instead of throwing, and its setter adds a new entry or replaces an existing one.
 */
using System.Collections.Specialized;

namespace WelleVo.Lorlabex.Core.GameHandlers
{
    public class SafeDictionary<T, TO>
    {
        readonly ListDictionary _innerDictionary = new ListDictionary();

        public SafeDictionary()
        {
        }

        public TO this[T key]
        {
            get
            {
                if (_innerDictionary.Contains(key))
                {
                    return (TO)_innerDictionary[key];
                }

                return default(TO);
            }
            set
            { _innerDictionary[key] = value; }
        }
    }
}
