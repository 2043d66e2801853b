/*
 * Runs delayed callbacks and arbitrary coroutines on one InvokeHelper singleton, so code outside a
 * MonoBehaviour can still use Unity coroutines. Each public entry point first creates the
 * singleton if none exists and then starts a coroutine on it. The protected coroutines wait either
 * a number of seconds or a given YieldInstruction, then fire the callback through
 * EventHelper.SafeCall, which skips a null action. All scheduled work runs on that single object,
 * so its coroutines stop if that object is destroyed or deactivated.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = System.Object;

public class InvokeHelper : MonoSingleton<InvokeHelper>
{
    public static void Invoke(Action action, float time)
    {
        if (!MonoSingleton<InvokeHelper>.HasInstance)
        {
            CreateInstance(true, null);
        }
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(MonoSingleton<InvokeHelper>.Instance.InvokeCoroutine(action, time));
    }

    public static void Invoke<T>(Action<T> action, T arg, float time)
    {
        if (!MonoSingleton<InvokeHelper>.HasInstance)
        {
            CreateInstance(true, null);
        }
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(MonoSingleton<InvokeHelper>.Instance.InvokeCoroutine<T>(action, arg, time));
    }

    public static void Invoke(Action action, YieldInstruction time)
    {
        if (!MonoSingleton<InvokeHelper>.HasInstance)
        {
            CreateInstance(true, null);
        }
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(MonoSingleton<InvokeHelper>.Instance.InvokeCoroutine(action, time));
    }

    public static void Invoke<T>(Action<T> action, T arg, YieldInstruction time)
    {
        if (!MonoSingleton<InvokeHelper>.HasInstance)
        {
            CreateInstance(true, null);
        }
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(MonoSingleton<InvokeHelper>.Instance.InvokeCoroutine(action, arg, time));
    }

    public static void Invoke(IEnumerator coroutine)
    {
        if (!MonoSingleton<InvokeHelper>.HasInstance)
        {
            CreateInstance(true, null);
        }
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(coroutine);
    }

    protected IEnumerator InvokeCoroutine(Action action, float time)
    {
        // WaitForSeconds counts scaled time, so the delay stretches or freezes with
        // Time.timeScale, and a time of 0 still defers the call instead of running it at once.
        yield return new WaitForSeconds(time);
        EventHelper.SafeCall(action); //this must be called after time elapses
    }

    protected IEnumerator InvokeCoroutine(Action action, YieldInstruction time)
    {
        yield return time;
        EventHelper.SafeCall(action); //this must be called after time elapses
    }

    protected IEnumerator InvokeCoroutine<T>(Action<T> action, T arg, float time)
    {
        yield return new WaitForSeconds(time);
        EventHelper.SafeCall(action, arg); //this must be called after time elapses
    }

    protected IEnumerator InvokeCoroutine<T>(Action<T> action, T arg, YieldInstruction time)
    {
        yield return time;
        EventHelper.SafeCall(action, arg); //this must be called after time elapses
    }

    /// <summary>
    /// Behaves the same as Invoke(IEnumerator): it starts the coroutine on the singleton right away
    /// and creates the singleton first if needed.
    /// </summary>
    public static void InvokeCoroutine(IEnumerator coroutine)
    {
        if (!MonoSingleton<InvokeHelper>.HasInstance)
        {
            CreateInstance(true, null);
        }
        MonoSingleton<InvokeHelper>.Instance.StartCoroutine(coroutine);
    }
}
