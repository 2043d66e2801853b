/*
 * Invokes C# and UnityEngine.Events delegates and events only when they are not null, so callers
 * can fire optional callbacks without their own checks. The Action<T> and two-argument UnityAction
 * overloads are extension methods.
 */
using UnityEngine.Events;
using System;

public static class EventHelper
{
	public static void SafeCall(Action action)
	{
		if (action != null) action();
	}

	public static void SafeCall<T>(this Action<T> action, T param)
	{
		if (action != null) action(param);
	}

	public static void SafeCall(UnityEvent action)
	{
		if (action != null) action.Invoke();
	}

	public static void SafeCall<T>(UnityEvent<T> action, T param)
	{
		if (action != null) action.Invoke(param);
	}

	public static void SafeCall(UnityAction action)
	{
		if (action != null) action();
	}

	public static void SafeCall<T>(UnityAction<T> action, T param)
	{
		if (action != null) action(param);
	}

	public static void SafeCall<T1, T2>(this UnityAction<T1, T2> action, T1 param1, T2 param2)
	{
		if (action != null) action(param1, param2);
	}
}
