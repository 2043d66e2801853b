/*
 * Static shortcuts that hand an action to the shared singleton instance, to run after the update
 * or after a delay in seconds, and return its coroutine.
 */
using System;
using Assets.Scripts.Utilities;
using UnityEngine;

public class DelayController : SimpleMonoSingleton<DelayController>
{
    public static Coroutine AfterUpdate(Action action)
    {
        return SimpleMonoSingleton<DelayController>.Instance.AfterUpdate(action);
    }
    
    public static Coroutine After(Single seconds, Action action)
    {
        return SimpleMonoSingleton<DelayController>.Instance.After(seconds, action);
    }
}
