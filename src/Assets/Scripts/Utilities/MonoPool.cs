/*
 * Recycles instances of a component template: clones are created inactive under the template's
 * parent, Spawn activates one and moves it from the pooled list to the spawned list, and Release
 * deactivates it and restores the template's local transform. Pooled objects are taken last in,
 * first out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class MonoPool<T> where T : Component
{
    private readonly T _template;
    private readonly Transform _root;

    private readonly List<T> _pooledObjects = new List<T>();
    private readonly List<T> _spawnedObjects = new List<T>();


    public MonoPool(T template, int prewarmCount = 0)
    {
        template.gameObject.SetActive(false);
        _template = template;
        _root = template.transform.parent;

        for (int i = 0; i < prewarmCount; i++)
        {
            WarmPool();
        }
    }

    public ReadOnlyCollection<T> SpawnedObjects
    {
        // Each call returns a fresh read-only view of the live list.
        get { return _spawnedObjects.AsReadOnly(); }
    }

    public T WarmPool()
    {
        var obj = Object.Instantiate(_template, _root);
        _pooledObjects.Add(obj);

        obj.gameObject.SetActive(false);

        return obj;
    }

    public T Spawn()
    {
        // An empty pool warms one clone and retries, and the retry then succeeds.
        var obj = _pooledObjects.LastOrDefault();
        if (obj == null)
        {
            WarmPool();
            return Spawn();
        }

        obj.gameObject.SetActive(true);
        _pooledObjects.Remove(obj);
        _spawnedObjects.Add(obj);
        return obj;
    }

    public List<T> Spawn(int count)
    {
        var objs = new List<T>();

        for (int i = 0; i < count; i++)
        {
            objs.Add(Spawn());
        }

        return objs;
    }

    public void Release(T obj)
    {
        obj.gameObject.SetActive(false);
        obj.transform.SetParent(_root);

        obj.transform.localPosition = _template.transform.localPosition;
        obj.transform.localRotation = _template.transform.localRotation;
        obj.transform.localScale = _template.transform.localScale;

        _spawnedObjects.Remove(obj);
        _pooledObjects.Add(obj);
    }

    public void ReleaseAll()
    {
        // Objects are released in spawn order, so later Spawn calls, which take the last pooled
        // object first, reuse them in reverse order.
        while (_spawnedObjects.Count > 0)
        {
            Release(_spawnedObjects.First());
        }
    }
}
