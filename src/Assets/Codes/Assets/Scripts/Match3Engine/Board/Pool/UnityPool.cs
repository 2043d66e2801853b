/*
 * A pool of components made by a factory: free items wait inactive on a stack under the container,
 * and GetObject pops one, creating one through Cache when none is free, then activates it and
 * calls OnPoolExit. Each item it creates gets a DespawnAction that returns it to this pool, where
 * OnPoolEnter runs before the item is deactivated. The HashSet mirrors the stack so that a return
 * of an item already free is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class UnityPool<T> where T : Component, IUnityPoolable
    {
        private readonly Func<T> _factory;
        private readonly Transform _container;
        private readonly string _name;
        private readonly bool _resetTransform;
        private readonly Stack<T> _free = new Stack<T>();
        private readonly HashSet<T> _freeSet = new HashSet<T>();

        public UnityPool(Func<T> factory, Transform container, string name = null, bool resetTransform = false)
        {
            _factory = factory;
            _container = container;
            _name = name;
            _resetTransform = resetTransform;
        }

        public void Cache(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Return(Create());
            }
        }

        public T GetObject()
        {
            T item = null;
            // A popped item that Unity has destroyed while free compares equal to null, so it is
            // dropped and the loop draws again.
            while (item == null)
            {
                // a new object enters the pool first, as Cache does, so that it leaves it like any other
                if (_free.Count == 0)
                {
                    Cache(1);
                }
                item = _free.Pop();
                _freeSet.Remove(item);
            }
            if (_resetTransform)
            {
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
            }
            item.gameObject.SetActive(true);
            item.OnPoolExit();
            return item;
        }

        private T Create()
        {
            var item = _factory();
            if (!string.IsNullOrEmpty(_name))
            {
                item.name = _name;
            }
            item.transform.SetParent(_container, false);
            item.DespawnAction = () => Return(item);
            return item;
        }

        private void Return(T item)
        {
            // Ignoring items already free means that calling Despawn twice does not push the same
            // item onto the stack twice.
            if (item == null || _freeSet.Contains(item))
            {
                return;
            }
            item.OnPoolEnter();
            if (_container != null)
            {
                item.transform.SetParent(_container, false);
            }
            item.gameObject.SetActive(false);
            _free.Push(item);
            _freeSet.Add(item);
        }
    }
}
