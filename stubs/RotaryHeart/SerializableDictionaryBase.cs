// Stand-in for the RotaryHeart Serializable Dictionary asset's SerializableDictionaryBase: a dictionary that Unity's
// serialization (Instantiate, JsonUtility) copies through two serialized lists of its keys and values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        [SerializeField] private List<TKey> keys = new List<TKey>();
        [SerializeField] private List<TValue> values = new List<TValue>();

        public void OnBeforeSerialize()
        {
            keys = new List<TKey>(Keys);
            values = new List<TValue>(Values);
        }

        public void OnAfterDeserialize()
        {
            Clear();
            if (keys == null || values == null) return;
            for (int i = 0; i < keys.Count && i < values.Count; i++)
                if (keys[i] != null) this[keys[i]] = values[i];
        }
    }
}
