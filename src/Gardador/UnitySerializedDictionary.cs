/*
 * A Dictionary that Unity can serialize: its entries are copied into parallel key and value lists
 * before serialization and rebuilt from those lists afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador
{
    public abstract class UnitySerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>,
        ISerializationCallbackReceiver
    {
        [SerializeField, HideInInspector] List<TKey> keyData = new List<TKey>();
        [SerializeField, HideInInspector] List<TValue> valueData = new List<TValue>();

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            Clear();

            // The loop stops at the shorter list, and the indexer lets a repeated key overwrite
            // the earlier value instead of throwing.
            for (int i = 0; i < keyData.Count && i < valueData.Count; i++)
            {
                this[keyData[i]] = valueData[i];
            }
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            keyData.Clear();
            valueData.Clear();

            foreach (KeyValuePair<TKey, TValue> item in this)
            {
                keyData.Add(item.Key);
                valueData.Add(item.Value);
            }
        }
    }
}
