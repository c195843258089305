/*
 * Wraps a dictionary behind an indexer and a key check. The getter throws for a missing key, so
 * callers check ContainsKey first.
 */
using System.Collections.Generic;

namespace GalraLin.Common
{
    /// <summary>
    /// Serializable key-value object over a dictionary, the base of the SDK's settings objects.
    /// </summary>
    [System.Serializable]
    public class NZObject<TKey, TValue>
    {
        protected Dictionary<TKey, TValue> _dictionary;

        public NZObject()
        {
            this._dictionary = new Dictionary<TKey, TValue>();
        }

        public NZObject(Dictionary<TKey, TValue> dictionary)
        {
            // Keeps the given dictionary itself, so changes made through either one are shared.
            this._dictionary = dictionary;
        }

        public TValue this[TKey key]
        {
            get { return this._dictionary[key]; }
            set { this._dictionary[key] = value; }
        }

        public bool ContainsKey(TKey key)
        {
            return this._dictionary.ContainsKey(key);
        }
    }
}
