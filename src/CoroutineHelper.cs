/*
 * Lets any code start coroutines on the singleton CoroutineHelper instance. NextFrameDelayed waits
 * one frame through yield return null, then runs the callback unless it is null.
 */
using System;
using System.Collections;

using UnityEngine;

public class CoroutineHelper : MonoSingleton<CoroutineHelper>
{
    public static Coroutine NextFrameDelayed(Action callback)
    {
        return Run(IENextFrameDelayed(callback));
    }

    public static Coroutine Run(IEnumerator coroutine)
    {
        return MonoSingleton<CoroutineHelper>.Instance.StartCoroutine(coroutine);
    }

    private static IEnumerator IENextFrameDelayed(Action callback)
    {
        yield return null;

        if (callback != null)
        {
            callback();
        }
    }
}
