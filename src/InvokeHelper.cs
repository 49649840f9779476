/*
 * Runs actions or coroutines later by starting coroutines on a shared singleton component, which
 * is created on first use. Each public static entry point makes sure the instance exists, then
 * starts the matching protected coroutine. That coroutine waits either a number of seconds or a
 * given YieldInstruction. It then passes the action, and its argument if there is one, to
 * EventHelper.SafeCall.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// MonoBehaviour for delayed action execution
/// </summary>
public class InvokeHelper : MonoSingleton<InvokeHelper>
{
    public static void Invoke(System.Action action, float time)
    {
        if (!HasInstance)
            CreateInstance(true);

        // The wait runs on the singleton's coroutines, so it stops if that component's object is
        // deactivated or destroyed.
        Instance.StartCoroutine(Instance.InvokeCoroutine(action, time));
    }

    public static void Invoke<T>(System.Action<T> action, T arg, float time)
    {
        if (!HasInstance)
            CreateInstance(true);

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, arg, time));
    }

	public static void Invoke(System.Action action, YieldInstruction time)
	{
		if (!HasInstance)
			CreateInstance(true);

		Instance.StartCoroutine(Instance.InvokeCoroutine(action, time));
	}

	public static void Invoke<T>(System.Action<T> action, T arg, YieldInstruction time)
	{
		if (!HasInstance)
			CreateInstance(true);

		Instance.StartCoroutine(Instance.InvokeCoroutine(action, arg, time));
	}

	public static void InvokeCoroutine(IEnumerator coroutine)
	{
		if (!HasInstance)
			CreateInstance(true);

		// The caller's coroutine is started as given, with no delay or wrapper.
		Instance.StartCoroutine(coroutine);
	}

    protected IEnumerator InvokeCoroutine(System.Action action, float time)
    {
        yield return new WaitForSeconds(time);

        EventHelper.SafeCall(action);
    }

	protected IEnumerator InvokeCoroutine(System.Action action, YieldInstruction time)
	{
		// Yielding the caller's instruction allows waits such as WaitForEndOfFrame or
		// WaitForFixedUpdate, and null waits one frame.
		yield return time;

		EventHelper.SafeCall(action);
	}

	protected IEnumerator InvokeCoroutine<T>(System.Action<T> action, T arg, float time)
    {
        yield return new WaitForSeconds(time);

        EventHelper.SafeCall(action, arg);
    }

	protected IEnumerator InvokeCoroutine<T>(System.Action<T> action, T arg, YieldInstruction time)
	{
		yield return time;

		EventHelper.SafeCall(action, arg);
	}
}
