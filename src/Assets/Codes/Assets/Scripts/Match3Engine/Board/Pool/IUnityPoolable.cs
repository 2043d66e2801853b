/*
 * What UnityPool needs of an item: its GameObject, a despawn callback, and pool enter and exit
 * hooks.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public interface IUnityPoolable
    {
        GameObject gameObject { get; }

        Action DespawnAction { get; set; }

        void OnPoolEnter();

        void OnPoolExit();

        void Despawn();
    }
}
