using System.Collections;
using UnityEngine;

/// <summary>
/// Calls a method after a delay in real time, so it runs while the game is paused too.
/// </summary>
public static class Invoker
{
    static InvokerAgent agent;

    public static void InvokeDelayed(Invokable method, float seconds)
    {
        if (agent == null)
        {
            GameObject go = new GameObject("Invoker");
            Object.DontDestroyOnLoad(go);
            agent = go.AddComponent<InvokerAgent>();
        }
        agent.StartCoroutine(InvokingDelayed(method, seconds));
    }

    static IEnumerator InvokingDelayed(Invokable method, float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        method();
    }
}

