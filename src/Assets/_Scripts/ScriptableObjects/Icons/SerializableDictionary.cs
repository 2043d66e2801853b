using System;
using System.Collections.Generic;
using UnityEngine;

// Keys and values in two lists Unity can serialize, looked up by key.
[Serializable]
public class SerializableDictionary<TKey, TValue>
{
    [SerializeField] private List<TKey> _keys = new List<TKey>();
    [SerializeField] private List<TValue> _values = new List<TValue>();

    public TValue this[TKey key]
    {
        get
        {
            var index = _keys.IndexOf(key);
            if (index < 0 || index >= _values.Count)
            {
                throw new KeyNotFoundException(key.ToString());
            }
            return _values[index];
        }
    }
}
