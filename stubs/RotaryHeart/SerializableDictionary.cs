// Stand-in for the global SerializableDictionary asset (not RotaryHeart's): the same serializable dictionary, under the
// name its callers use.
using System;

[Serializable]
public class SerializableDictionary<TKey, TValue> : RotaryHeart.Lib.SerializableDictionary.SerializableDictionaryBase<TKey, TValue>
{
}
