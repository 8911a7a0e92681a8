/*
 * Lets a Dictionary pass through Unity serialization. Before serializing, its entries are copied
 * into a serializable pair array. After deserializing, that array is rebuilt into a new dictionary
 * and then cleared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class JsonDictionary<TKey, TValue> : ISerializationCallbackReceiver
    {
        /// <summary> Unity用の配列構造体 </summary>
        [System.Serializable]
        private struct KeyValuePair
        {
            [SerializeField]
            private TKey key;

            [SerializeField]
            private TValue value;

            public TKey Key => key;
            public TValue Value => value;

            public KeyValuePair(TKey key, TValue value)
            {
                this.key = key;
                this.value = value;
            }
        }

        /// <summary> Unityは辞書を表示出来ないので、keyValuePairsで表示 </summary>
        [SerializeField]
        private KeyValuePair[] keyValuePairs;
        private Dictionary<TKey, TValue> dictionary;
        public Dictionary<TKey, TValue> Dictionary => dictionary;

        public JsonDictionary(Dictionary<TKey, TValue> dictionary)
        {
            // The dictionary is stored by reference, so later changes made through the caller's
            // reference are what gets serialized.
            this.dictionary = dictionary;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            keyValuePairs = dictionary.Select(x => new KeyValuePair(x.Key, x.Value)).ToArray();
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // ToDictionary throws on duplicate keys, so serialized data must hold each key only
            // once.
            dictionary = keyValuePairs.ToDictionary(x => x.Key, x => x.Value);
            keyValuePairs = null;
        }
    }
}
