/*
 * Reuses instances of a UI template instead of destroying them. Free items wait inactive under a
 * container, and Get moves one under the root and records it as used. Destroy resets an item and
 * pushes it back onto the free stack. New instances are made only when the free stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPool<T> where T : MonoBehaviour, IPoolableObject
{
    private readonly T _template;

    private readonly Transform _root;

    private readonly Transform _poolContainer;

    private readonly Stack<T> _free = new Stack<T>();

    private readonly List<T> _used = new List<T>();

    public UIPool(T template, Transform root, int initialSize, GameObject poolContainer)
    {
        _template = template;
        _root = root;
        // Without a container, free items stay inactive under the root itself.
        _poolContainer = poolContainer != null ? poolContainer.transform : root;
        for (int i = 0; i < initialSize; i++)
        {
            _free.Push(Create());
        }
    }

    public T Get(bool active)
    {
        // An empty free stack means a fresh instance, so Get never fails for lack of items.
        T item = _free.Count > 0 ? _free.Pop() : Create();
        item.transform.SetParent(_root, false);
        item.gameObject.SetActive(active);
        _used.Add(item);
        return item;
    }

    public void Destroy(T item)
    {
        // Items this pool did not hand out, or has already taken back, are ignored, so no item is
        // pushed twice.
        if (_used.Remove(item))
        {
            item.Reset();
            item.gameObject.SetActive(false);
            item.transform.SetParent(_poolContainer, false);
            _free.Push(item);
        }
    }

    public void DestroyAll()
    {
        // Iterates a copy because Destroy removes each item from _used.
        foreach (T item in _used.ToArray())
        {
            Destroy(item);
        }
    }

    private T Create()
    {
        T item = Object.Instantiate(_template, _poolContainer, false);
        item.gameObject.SetActive(false);
        item.InitPool();
        return item;
    }
}
