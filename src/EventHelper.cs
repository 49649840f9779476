/*
 * Invokes System delegates, UnityEvents and UnityActions only when they are not null, so callers
 * can fire optional callbacks without writing their own null checks. The overloads cover up to two
 * arguments for System actions and up to one for the Unity types.
 */
using System;
using UnityEngine.Events;

public static class EventHelper
{
    public static void SafeCall(Action action)
    {
        action?.Invoke();
    }

    public static void SafeCall<T>(Action<T> action, T param)
    {
        action?.Invoke(param);
    }

    public static void SafeCall<T1, T2>(Action<T1, T2> action, T1 param1, T2 param2)
    {
        action?.Invoke(param1, param2);
    }
    
    public static void SafeCall(UnityEvent action)
    {
        action?.Invoke();
    }

    public static void SafeCall<T>(UnityEvent<T> action, T param)
    {
        action?.Invoke(param);
    }
    
    public static void SafeCall(UnityAction action)
    {
        action?.Invoke();
    }

    public static void SafeCall<T>(UnityAction<T> action, T param)
    {
        action?.Invoke(param);
    }
}
