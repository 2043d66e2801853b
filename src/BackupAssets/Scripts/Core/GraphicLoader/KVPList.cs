/*
 * Stores pairs in insertion order and finds keys by linear search with default equality; the
 * indexer, ContainsKey and TryGetValue all use that search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A list of key/value pairs that Unity can serialize, read like a dictionary.
[Serializable]
public class KVPList<TKey, TValue> : IEnumerable<KVPList<TKey, TValue>.Pair>
{
    [Serializable]
    public class Pair
    {
        public TKey Key;
        public TValue Value;
    }

    [SerializeField] private List<Pair> _pairs = new List<Pair>();

    public TValue this[TKey key]
    {
        get
        {
            TValue value;
            if (!TryGetValue(key, out value))
            {
                // A missing key throws KeyNotFoundException; TryGetValue avoids the throw.
                throw new KeyNotFoundException(key.ToString());
            }
            return value;
        }
    }

    public bool ContainsKey(TKey key)
    {
        return IndexOf(key) >= 0;
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        var index = IndexOf(key);
        // On a miss the value becomes default(TValue), for example 0 for int.
        value = index < 0 ? default(TValue) : _pairs[index].Value;
        return index >= 0;
    }

    public void Add(TKey key, TValue value)
    {
        // Duplicates are not checked: after Add("a", 1) and Add("a", 2), lookups of "a" return 1,
        // while enumeration yields both pairs.
        _pairs.Add(new Pair { Key = key, Value = value });
    }

    public IEnumerator<Pair> GetEnumerator()
    {
        return _pairs.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private int IndexOf(TKey key)
    {
        return _pairs.FindIndex(p => EqualityComparer<TKey>.Default.Equals(p.Key, key));
    }
}
